/*
 * Stand-in for the native race engine plug-in (libDOC2009Plugin) that PluginImport.cs loads with
 * DllImport("DOC2009Plugin"): every function it imports, with its struct layouts. The race init
 * data blob starts with the entries in DOCMINIT_CS_RESULT's layout (DOCMINIT_CS_RESULT.cs); the
 * course is a straight of the race's distance. Each frame (1/60 s) the horses run at speeds from
 * their parameters (speed, stamina, sharpness, gut, start, agility) and the player's whip, push and
 * hold; finishing times and order come from that run, and the race ends when all have finished.
 * The output blobs are written byte by byte in the layouts of DOCMINIT_CS_RESULT and
 * DOCMCALC_CS_RESULT.
 */
#include <math.h>
#include <stdint.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

#define HORSE_NUM	16
#define OUT_HORSE_NUM	22
#define FPS		60.0f
#define DEFAULT_DIS	2000
#define SPLINE_STEP	10.0f	/* metres between spline points */
#define LANE_WIDTH	1.5f
#define CANTER_KPH	40.5f
#define STAMINA_MAX	100.0f
#define SPURT_DIS	400.0f	/* last stretch where sharpness counts */
#define LAST_DIS	600.0f	/* the final 3 furlongs of lastTime */

/* DOCMINIT_CS_RESULT layout */
#define INIT_SIZE	3803
#define ENTRY_OFS	22
#define ENTRY_SIZE	232
#define EH_UNIQUE	0
#define EH_LEGTYPE	64
#define EH_SPEED	65
#define EH_STAMINA	66
#define EH_SHARP	67
#define EH_GUT		68
#define EH_START	69
#define EH_CORNER	70
#define EH_BOX		71
#define EH_COMPE	72
#define EH_TENAC	73
#define EH_AGILITY	74
#define EH_USERTYPE	75
#define EH_FAVORITE	76
#define EH_UNUM		77
#define EH_RELIANCE	81
#define EO_OWNERID	168
#define E_GATENUM	220
#define E_FAVORITE	221
#define I_COURSE	3739
#define I_DISTANCE	3743
#define I_START_NUM	3747
#define I_GOAL_NUM	3751
#define I_CORNER_1ST	3755
#define I_GOALBOARD	3791

/* DOCMCALC_CS_RESULT layout */
#define RES_HORSE_SIZE	304

typedef struct { uint16_t whip, push, hold; } RaceProcIn;

typedef struct {
	float x, y, z, vecx, vecy, vecz, ry, slope, slant, stamina, run_dis, now_dis, rem_dis;
	int32_t start_flg, goal_flg, rnk, unum, fav, rocket_start, motion, run_cnt, tactics_area, now_num, now_line;
	float base_kph, legtype_merit_now_front_runner, legtype_merit_now_start_dash,
		legtype_merit_now_last_spurt, legtype_merit_now_stretch_runner, legtype_merit_now_almighty;
	float kph, opr_value;
	int32_t parameter_condition, whip_warning_total_frm;
	int32_t reliance, cnt, starter_timing, opr;
} Horse;

typedef struct {
	int32_t end;
	Horse horse[OUT_HORSE_NUM];
} RaceProcOut;

typedef struct { int32_t num, line; } PointDataIn;
typedef struct { float posx, posy, posz; int32_t bias_lv; } PointDataOut;
typedef struct {
	float posx, posy, posz, vecx, vecy, vec90x, vec90y;
	int32_t flag;
	float nxt_dis, rem_dis, curvature;
	int32_t run_on;
} PointInDataOut;
typedef struct { float posx, posy, posz, vecx, vecy, vecz; } PosVecOut;

typedef struct {
	unsigned char entry[ENTRY_SIZE];
	float drainPerM;	/* stamina spent per metre */
	float prevDis;
	int goalFrame;		/* frame count of the finish, in 1/100 s after interpolation */
	uint32_t time, startTime, lastTime, lastMarkTime;
	unsigned char order[4];
	int result;
	int whipEffective;
	int nopr;
} Runner;

static struct {
	int inited;
	int autoFlag;
	int rocket[HORSE_NUM];	/* set before the race is initialised */
	int distance;
	int frame;
	int goalCount;
	int passCount[4];
	uint32_t seed;
	uint32_t randCount;
	unsigned char init[INIT_SIZE];
	Runner run[HORSE_NUM];
	Horse horse[HORSE_NUM];
} g;

static int rdI32(const unsigned char *p) { return (int)(p[0] | (p[1] << 8) | (p[2] << 16) | ((uint32_t)p[3] << 24)); }
static uint32_t rdU32(const unsigned char *p) { return (uint32_t)rdI32(p); }
static void wrI32(unsigned char *p, uint32_t v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }
static void wrF32(unsigned char *p, float f) { uint32_t v; memcpy(&v, &f, 4); wrI32(p, v); }

/* counted linear congruential generator: 0..1 */
static float rnd01(void)
{
	g.seed = g.seed * 1103515245u + 12345u;
	g.randCount++;
	return ((g.seed >> 8) & 0xFFFF) / 65535.0f;
}

static float param(int i, int ofs) { return g.run[i].entry[ofs] / 127.0f; }

static float power(int i)
{
	const unsigned char *e = g.run[i].entry;
	float grow = e[EH_START] + e[EH_CORNER] + e[EH_BOX] + e[EH_COMPE] + e[EH_TENAC] + e[EH_AGILITY];
	float runv = e[EH_SPEED] + e[EH_STAMINA] + e[EH_SHARP] + e[EH_GUT];
	return grow + runv * 2.2f;
}

static int splineNum(void) { return (int)(g.distance / SPLINE_STEP) + 1; }

static void pointAt(float dis, float lane, float *out)
{
	out[0] = dis;
	out[1] = 0.0f;
	out[2] = lane * LANE_WIDTH;
}

EXPORT void DOCM_SetAutoFlag(int autoFlag)
{
	g.autoFlag = autoFlag;
}

static int distanceOf(const unsigned char *raceInitData)
{
	int dis = raceInitData ? rdI32(raceInitData + I_DISTANCE) : 0;
	return dis > 0 ? dis : DEFAULT_DIS;
}

/* one generic straight track per distance: the track ID is the distance in hectometres */
EXPORT int DOCM_GetCourseTrackID(const unsigned char *raceInitData)
{
	return distanceOf(raceInitData) / 100;
}

/* the straight has no sub-course */
EXPORT int DOCM_GetCourseSubTrackID(int trackID, const unsigned char *trackData)
{
	return trackID;
}

EXPORT void DOCM_RaceInit(const unsigned char *raceInitData, const unsigned char *appInitData,
	const unsigned char *trackData, const unsigned char *trackSub,
	const unsigned char *splineData, const unsigned char *splineSub, unsigned char *outData)
{
	int i, j, autoFlag = g.autoFlag, rocket[HORSE_NUM];

	memcpy(rocket, g.rocket, sizeof(rocket));
	memset(&g, 0, sizeof(g));
	g.autoFlag = autoFlag;
	memcpy(g.rocket, rocket, sizeof(rocket));
	if (raceInitData) {
		memcpy(g.init, raceInitData, INIT_SIZE);
	}
	g.distance = distanceOf(raceInitData);
	for (i = 0; i < INIT_SIZE; i++) {
		g.seed = g.seed * 31u + g.init[i];
	}
	wrI32(g.init + I_COURSE, DOCM_GetCourseTrackID(raceInitData));
	wrI32(g.init + I_DISTANCE, g.distance);
	wrI32(g.init + I_START_NUM, 0);
	wrI32(g.init + I_GOAL_NUM, splineNum() - 1);
	for (j = 0; j < 4; j++) {
		wrI32(g.init + I_CORNER_1ST + j * 4, (uint32_t)-1);	/* a straight has no corners */
	}
	wrF32(g.init + I_GOALBOARD, (float)g.distance);

	for (i = 0; i < HORSE_NUM; i++) {
		Runner *r = &g.run[i];
		Horse *h = &g.horse[i];
		memcpy(r->entry, g.init + ENTRY_OFS + i * ENTRY_SIZE, ENTRY_SIZE);
		r->drainPerM = STAMINA_MAX / (g.distance * (0.75f + 0.5f * param(i, EH_STAMINA)));
		r->result = -1;
		h->unum = i;
		h->now_line = i;
		h->stamina = STAMINA_MAX;
		h->base_kph = 58.0f + 10.0f * param(i, EH_SPEED);
		h->starter_timing = 6 + (127 - r->entry[EH_START]) / 8;
		h->reliance = r->entry[EH_RELIANCE];
		h->rocket_start = g.rocket[i];
		h->vecx = 1.0f;
		h->rem_dis = (float)g.distance;
		pointAt(0.0f, (float)i, &h->x);
	}
	/* favourites by parameter power, the strongest first */
	for (i = 0; i < HORSE_NUM; i++) {
		int fav = 0;
		for (j = 0; j < HORSE_NUM; j++) {
			if (power(j) > power(i) || (power(j) == power(i) && j < i)) {
				fav++;
			}
		}
		g.horse[i].fav = fav;
		g.horse[i].rnk = i;
		g.init[ENTRY_OFS + i * ENTRY_SIZE + E_FAVORITE] = (unsigned char)fav;
		g.init[ENTRY_OFS + i * ENTRY_SIZE + EH_FAVORITE] = (unsigned char)fav;
		wrI32(g.init + ENTRY_OFS + i * ENTRY_SIZE + EH_UNUM, i);
	}
	g.inited = 1;
	if (outData) {
		memcpy(outData, g.init, INIT_SIZE);
	}
}

static void stepHorse(int i, const RaceProcIn *in)
{
	Runner *r = &g.run[i];
	Horse *h = &g.horse[i];
	int bit = 1 << i;
	int whip = in && !g.autoFlag && (in->whip & bit);
	int push = in && !g.autoFlag && (in->push & bit);
	int hold = in && !g.autoFlag && (in->hold & bit);
	float target, step, drain, accel;

	h->cnt = g.frame;
	if (!h->start_flg) {
		if (g.frame < h->starter_timing && !h->rocket_start) {
			return;
		}
		h->start_flg = 1;
		h->motion = 1;
		r->startTime = (uint32_t)(g.frame * 100 / FPS);
	}
	h->run_cnt++;
	if (h->goal_flg) {
		target = CANTER_KPH;
	} else {
		target = h->base_kph * (0.99f + 0.02f * rnd01());
		if (h->stamina <= 0.0f) {
			target *= 0.88f + 0.06f * param(i, EH_GUT);
			if (whip) {
				h->whip_warning_total_frm++;
			}
		} else {
			if (g.distance - h->run_dis < SPURT_DIS) {
				target *= 1.0f + 0.05f * param(i, EH_SHARP);
			}
			if (whip) {
				target *= 1.03f;
				r->whipEffective++;
			}
		}
		if (push) {
			target *= 1.01f;
		}
		if (hold) {
			target *= 0.97f;
		}
		if (!whip && !push && !hold) {
			r->nopr++;
		}
	}
	accel = 0.3f + 0.3f * param(i, EH_AGILITY);
	h->kph = h->kph < target ? fminf(h->kph + accel, target) : fmaxf(h->kph - accel, target);
	step = h->kph / 3.6f / FPS;
	r->prevDis = h->run_dis;
	h->run_dis += step;
	if (!h->goal_flg) {
		drain = step * r->drainPerM * (whip ? 2.0f : hold ? 0.5f : 1.0f);
		h->stamina = fmaxf(0.0f, h->stamina - drain);
	}
	h->now_dis = h->run_dis;
	h->rem_dis = fmaxf(0.0f, g.distance - h->run_dis);
	h->now_num = (int)(h->run_dis / SPLINE_STEP);
	h->opr_value = whip ? 1.0f : push ? 0.5f : hold ? -0.5f : 0.0f;
	h->opr = whip ? 1 : push ? 2 : hold ? 3 : 0;
	pointAt(h->run_dis, (float)h->now_line, &h->x);
}

/* time in 1/100 s at which the horse passed the mark during the last frame */
static uint32_t passTime(int i, float mark)
{
	Runner *r = &g.run[i];
	float frac = (mark - r->prevDis) / (g.horse[i].run_dis - r->prevDis);
	return (uint32_t)lroundf((g.frame - 1 + frac) * 100.0f / FPS);
}

static void marks(void)
{
	int i, j, q;
	/* passing marks: order at each quarter, then the finish */
	for (q = 0; q < 4; q++) {
		float mark = g.distance * (q + 1) / 4.0f;
		int n = 0, idx[HORSE_NUM];
		uint32_t t[HORSE_NUM];
		for (i = 0; i < HORSE_NUM; i++) {
			if (g.run[i].prevDis < mark && g.horse[i].run_dis >= mark) {
				idx[n] = i;
				t[n++] = passTime(i, mark);
			}
		}
		/* those passing within one frame, by their interpolated time */
		for (i = 0; i < n; i++) {
			int best = i;
			for (j = i + 1; j < n; j++) {
				if (t[j] < t[best]) {
					best = j;
				}
			}
			int ti = idx[i]; uint32_t tt = t[i];
			idx[i] = idx[best]; t[i] = t[best];
			idx[best] = ti; t[best] = tt;
			Runner *r = &g.run[idx[i]];
			r->order[q] = (unsigned char)g.passCount[q]++;
			if (q == 3) {
				Horse *h = &g.horse[idx[i]];
				h->goal_flg = 1;
				h->motion = 2;
				r->time = t[i];
				r->result = r->order[3];
				r->lastTime = r->time - r->lastMarkTime;
				g.goalCount++;
			}
		}
	}
	for (i = 0; i < HORSE_NUM; i++) {
		float mark = g.distance > LAST_DIS ? g.distance - LAST_DIS : 0.0f;
		if (g.run[i].prevDis < mark && g.horse[i].run_dis >= mark) {
			g.run[i].lastMarkTime = passTime(i, mark);
		}
	}
}

static void ranks(void)
{
	int i, j;
	for (i = 0; i < HORSE_NUM; i++) {
		Runner *a = &g.run[i];
		int rnk = 0;
		for (j = 0; j < HORSE_NUM; j++) {
			Runner *b = &g.run[j];
			if (j == i) {
				continue;
			}
			if (a->result >= 0 || b->result >= 0) {
				rnk += b->result >= 0 && (a->result < 0 || b->result < a->result);
			} else if (g.horse[j].run_dis > g.horse[i].run_dis || (g.horse[j].run_dis == g.horse[i].run_dis && j < i)) {
				rnk++;
			}
		}
		g.horse[i].rnk = rnk;
	}
}

EXPORT void DOCM_RaceProc(int loopCount, const RaceProcIn *procIn, RaceProcOut *procOut)
{
	int f, i;

	if (!g.inited) {
		return;
	}
	for (f = 0; f < loopCount; f++) {
		g.frame++;
		for (i = 0; i < HORSE_NUM; i++) {
			stepHorse(i, procIn ? &procIn[f] : NULL);
		}
		marks();
	}
	ranks();
	procOut->end = g.goalCount >= HORSE_NUM;
	for (i = 0; i < HORSE_NUM; i++) {
		procOut->horse[i] = g.horse[i];
	}
}

EXPORT unsigned int Math_rand_count(void)
{
	return g.randCount;
}

EXPORT void DOCM_RaceResult(unsigned char *outData)
{
	int i;
	memset(outData, 0, HORSE_NUM * RES_HORSE_SIZE + 1);
	for (i = 0; i < HORSE_NUM; i++) {
		Runner *r = &g.run[i];
		unsigned char *p = outData + i * RES_HORSE_SIZE;
		memcpy(p, r->entry + EH_UNIQUE, 8);
		memcpy(p + 8, r->entry + EO_OWNERID, 4);
		memcpy(p + 12, r->entry + EH_START, 6);
		p[18] = r->entry[E_GATENUM];
		p[19] = (unsigned char)g.horse[i].fav;
		p[20] = r->entry[EH_USERTYPE];
		wrI32(p + 21, r->time);
		wrI32(p + 25, r->startTime);
		wrI32(p + 29, r->lastTime);
		memcpy(p + 33, r->order, 4);
		p[40] = (unsigned char)(r->result < 0 ? HORSE_NUM - 1 : r->result);
		wrI32(p + 41, r->whipEffective);
		wrI32(p + 45, g.horse[i].whip_warning_total_frm);
		wrI32(p + 49, (uint32_t)(int)g.horse[i].stamina);
		wrI32(p + 295, r->nopr);
		p[299] = r->entry[EH_RELIANCE];
	}
	outData[HORSE_NUM * RES_HORSE_SIZE] = HORSE_NUM;
}

EXPORT void DOCM_RaceTerm(void)
{
	g.inited = 0;
	memset(g.rocket, 0, sizeof(g.rocket));
}

EXPORT void DOCM_Shutdown(void)
{
	memset(&g, 0, sizeof(g));
}

EXPORT int DOCM_GetSplinePointNum(void)
{
	return splineNum();
}

/* points of the inner and outer rails in pairs, and each pair's share of the distance */
EXPORT void DOCM_GetSpline(float *pnts_f, float *dist_per, float *straight_per)
{
	int i, num = splineNum();
	for (i = 0; i < num; i++) {
		float dis = fminf(i * SPLINE_STEP, (float)g.distance);
		pointAt(dis, 0.0f, pnts_f + i * 6);
		pointAt(dis, (float)HORSE_NUM, pnts_f + i * 6 + 3);
		dist_per[i * 2] = dist_per[i * 2 + 1] = dis / g.distance;
	}
	*straight_per = 0.0f;	/* the whole course is the final straight */
}

/* corners: a straight has none */
EXPORT int DOCM_RC_isNearCorner3(int corner_pos, float now_dis, float ofs_dis)
{
	return 0;
}

EXPORT int DOCM_RC_isNearCorner(int corner_pos, float now_dis, float ofs_dis1, float ofs_dis2)
{
	return 0;
}

EXPORT void DOCM_RC_getPointData(const PointDataIn *in, PointDataOut *out)
{
	pointAt(in->num * SPLINE_STEP, (float)in->line, &out->posx);
	out->bias_lv = 0;
}

EXPORT void DOCM_RC_getPointIn(int num, PointInDataOut *out)
{
	int last = splineNum() - 1;
	if (num < 0) num = 0;
	if (num > last) num = last;
	memset(out, 0, sizeof(*out));
	pointAt(num * SPLINE_STEP, 0.0f, &out->posx);
	out->vecx = 1.0f;
	out->vec90y = 1.0f;
	out->nxt_dis = num < last ? SPLINE_STEP : 0.0f;
	out->rem_dis = g.distance - num * SPLINE_STEP;
	out->run_on = 1;
}

EXPORT void DOCM_RC_getCornerSplNum(int corner_pos, float *num)
{
	int ofs = I_CORNER_1ST + (corner_pos & 3) * 4;
	*num = (float)rdI32(g.init + ofs);
}

EXPORT void DOCM_RC_getPointInCorner(int corner_pos, PointInDataOut *out)
{
	float num;
	DOCM_RC_getCornerSplNum(corner_pos, &num);
	DOCM_RC_getPointIn((int)num, out);
}

/* the winner cantering on past the post: its position cnt frames after the finish */
EXPORT void DOCM_RC_getWinningRunData(int cnt, int is_canter, PosVecOut *out)
{
	float kph = is_canter ? CANTER_KPH : CANTER_KPH * 0.5f;
	memset(out, 0, sizeof(*out));
	pointAt(g.distance + kph / 3.6f / FPS * cnt, 0.0f, &out->posx);
	out->vecx = 1.0f;
}

EXPORT void DOCM_RC_getOfsPosition(int unum, float ofs_dis, PosVecOut *out)
{
	int i;
	memset(out, 0, sizeof(*out));
	for (i = 0; i < HORSE_NUM; i++) {
		if (g.horse[i].unum == unum) {
			pointAt(g.horse[i].run_dis + ofs_dis, (float)g.horse[i].now_line, &out->posx);
		}
	}
	out->vecx = 1.0f;
}

EXPORT void DOCM_SetAutoRocket(int id, int flag)
{
	if (id >= 0 && id < HORSE_NUM) {
		g.rocket[id] = flag;
		g.horse[id].rocket_start = flag;
	}
}

/* gain of one growth parameter: the facility's bonus, raised by the parameter's importance, kept
 * within the cap on the parameter total that the limit level lifts; 0 or less at the cap */
EXPORT int CheckTrainingUpValue_(int total, int imp, int addParam, unsigned char limitLv)
{
	int cap = 600 + 40 * limitLv;
	int gain = addParam * (64 + imp) / 64;
	return gain < cap - total ? gain : cap - total;
}
