/*
 * Stateless race helpers: damped convergence steps used by HomingFloat and HomingVector,
 * interpolation and clamping, angle, unit and time conversion, periodic curves, and lookups from
 * course, ground, distance and category values to enums and string ids. Methods reading
 * PluginImport.instance.GetRaceInitOut() or GameContext.instance only give meaningful results once
 * a race is set up; the rest depend only on their arguments.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class RaceUtil
{
		// レースの難易度（レース選択のモード一覧の並び）
		public enum Mode
		{
				Easy,
				Normal,
				Hard,
		}

		/// <summary>
		/// One step of a damped follow: ad keeps fraction i of itself plus s times the remaining
		/// gap, then now moves by ad. With now 0, tgt 10, ad 0, s 0.1, i 0.5: ad 1, now 1; next
		/// step ad 0.5 + 0.9 = 1.4, now 2.4. Values of i nearer 1 keep more momentum and can carry
		/// now past tgt.
		/// </summary>
		public static void convergeVector (Vector3 tgt, ref Vector3 now, ref Vector3 ad, float s, float i)
		{
				Vector3 scl1 = tgt - now;
				ad = ad * i + scl1 * s;
				now = now + ad;
		}
	
		/// <summary>
		/// Scalar form of convergeVector; callers keep ad between calls so momentum carries over.
		/// </summary>
		public static void convergeFloat (float tgt, ref float now, ref float ad, float s, float i)
		{
				float scl1 = tgt - now;
		
				ad = ad * i + scl1 * s;
				now = now + ad;
		}
		
		/// <summary>
		/// With limit set, Vector3.Lerp clamps v to 0..1; without it the formula extrapolates, so v
		/// 1.5 between 0 and 10 gives 15.
		/// </summary>
		public static Vector3 combineVector (Vector3 t1, Vector3 t2, float v, bool limit)
		{
				if (limit) {
						return Vector3.Lerp (t1, t2, v);
				}

				Vector3 vec = t1 * (1.0f - v) + t2 * v;
		
				return vec;
		}

		public static float combineFloat (float t1, float t2, float v, bool limit)
		{
				if (limit) {
						return Mathf.Lerp (t1, t2, v);
				}
		
				float vec = t1 * (1.0f - v) + t2 * v;
		
				return vec;
		}
	
		public static float RAD2DEG (float _fRad)
		{
				return _fRad * 57.29578f;
		}

		public static float DEG2RAD (float _fDeg)
		{
				return _fDeg * 0.017453292f;
		}

		/// <summary>
		/// Evaluates the line through p1 and p2 at px; equal x values return p2.y instead of
		/// dividing by zero. Limited clamps between the two y values whichever is larger: p1 (0,0),
		/// p2 (10,100), px 15 gives 150, clamped to 100.
		/// </summary>
		public static float getPointFromLinearP (float px, Vector2 p1, Vector2 p2, bool limited)
		{
				if (p1.x == p2.x) {
						return p2.y;
				}
		
				float method = (p2.y - p1.y) / (p2.x - p1.x) * (px - p1.x) + p1.y;
		
				if (limited) {
						if (p1.y > p2.y) {
								method = Mathf.Clamp (method, p2.y, p1.y);	
						} else {
								method = Mathf.Clamp (method, p1.y, p2.y);
						}
				}
		
				return method;
		}

		/// <summary>
		/// flg true leaves the blend unclamped; flg false clamps it between val1 and val2 in either
		/// order: 10, 20, rate 1.5 gives 25, then 20.
		/// </summary>
		public static float getDividingPoint (float val1, float val2, float rate, bool flg)
		{
				float mat = val1 * (1.0f - rate) + val2 * rate;
		
				if (flg) {
				} else {
						float min;
						float max;
		
						if (val1 < val2) {
								min = val1;
								max = val2;
						} else {
								min = val2;
								max = val1;
						}
		
						if (mat < min) {
								mat = min;
						}
					
						if (mat > max) {
								mat = max;
						}
				}
		
				return mat;
		}

		/// <summary>
		/// getGameDis multiplies by the same 10, so the two are inverses.
		/// </summary>
		public static float getRialDis (float game_distance)
		{
				float dis = game_distance / 10.0f;
		
				return dis;	
		}
	
		public static float getGameDis (float real_distance)
		{
				float dis = real_distance * 10.0f;
			
				return dis;
		}

		/// <summary>
		/// The limit helpers clamp src in place through ref and also return the new value.
		/// </summary>
		public static float limitMinFloat (ref float src, float min)
		{
				if (src < min) {
						src = min;
				}
		
				return src;
		}
	
		public static float limitMaxFloat (ref float src, float max)
		{
				if (src > max) {
						src = max;
				}
		
				return src;
		}
		
		public static int limitMaxInt (ref int src, int max)
		{
				if (src > max) {
						src = max;
				}

				return src;
		}

		/// <summary>
		/// Min is applied before max, so if min exceeds max the result is max.
		/// </summary>
		public static float limitMinMaxFloat (ref float src, float min, float max)
		{
				if (src < min) {
						src = min;
				}

				if (src > max) {
						src = max;
				}
	
				return src;
		}


		public static float limitMinMaxInt (ref int src, int min, int max)
		{
				if (src < min) {
						src = min;
				}

				if (src > max) {
						src = max;
				}
	
				return src;
		}



		/// <summary>
		/// Position of cnt in a repeating cycle of cycle+1 steps, divided by cycle: with cycle 10,
		/// cnt 5 gives 0.5, cnt 10 gives 1.0, cnt 11 wraps to 0. Limited turns negative cnt into 0
		/// and cnt beyond cycle into 1 instead of wrapping.
		/// </summary>
		public static float getRate1 (int cnt, int cycle, bool limited)
		{
				float rate;
	
				int scl1 = cnt % (cycle + 1);
				rate = (float)(scl1) / (float)(cycle);
	
				if (limited) {
					
						if (cnt < 0) {
								rate = 0.0f;
						}
	
						if (cnt > (cycle)) {
								rate = 1.0f;
						}
				}
	
				return rate;
		}

		/// <summary>
		/// Ease-in-out curve: sine shifted a quarter turn and mapped from -1..1 to 0..1, so rate 0,
		/// 0.5 and 1 give 0, 0.5 and 1, changing slowest at the ends.
		/// </summary>
		public static float getTrignometry (float rate, float power)
		{
				float ofs = -Mathf.PI / 2.0f;
				float scl1 = Mathf.PI * rate;
				float scl2 = scl1 + ofs;
				float scl3 = Mathf.Sin (scl2);
				scl3 = (scl3 + 1.0f) / 2.0f;	
				return scl3;
	
		}

		/// <summary>
		/// One full wave per cycle, shifted by ofs_phase radians: 0 at the cycle start, 1 halfway,
		/// 0 again at the end. Example: cnt 5, cycle 10 gives angle π/2, sine 1, result 1. cycle 0
		/// returns 0 before getRate1 would divide by it.
		/// </summary>
		public static float getTrignometry (int cnt, int cycle, float ofs_phase, float power)
		{
				if (cycle == 0) {
						return 0.0f;
				}
		
				float ofs = -Mathf.PI / 2.0f + ofs_phase;
				float val = getRate1 (cnt, cycle, false);
				float stp = 2.0f * Mathf.PI * val;
	
				float ang = stp + ofs;
				float scl3 = Mathf.Sin (ang);
				scl3 = (scl3 + 1.0f) / 2.0f;	
		
				return scl3;
		}
	
		/// <summary>
		/// y becomes z and height is 0; getXYFromVector does the reverse.
		/// </summary>
		public static Vector3 getXZFromFloat2 (Vector2 flo2)
		{
				Vector3 vec3 = new Vector3 (flo2.x, 0.0f, flo2.y);
		
				return vec3;
		}
		
		/// <summary>
		/// Scales by 1000 and the game distance factor 10, then divides by 216000: 60 kph gives
		/// about 2.78.
		/// </summary>
		public static float getSpdOnKPH (float kph)
		{
				float spd = kph * 1000.0f * 10.0f / (60.0f * 60.0f * 60.0f);
		
				return spd;	
		}

		/// <summary>
		/// Short races split further: very short below 1400 on turf or 1300 on dirt, so turf 1200
		/// is very short and turf 1500 short. Middle and long pass through; other grounds stay
		/// short.
		/// </summary>
		public static DISTANCE_DETAIL_TYPE getDistanceRangeTypeDetail (int dis, DOCMParam.GROUND_TYPE ground)
		{
				DISTANCE_DETAIL_TYPE toReturn = DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_SHORT;
		
				switch (getDistanceRangeType(dis, ground)) {
				case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT:
						switch (ground) {
						case DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
								if (dis < 1400) {
										toReturn = DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_VERY_SHORT;
								} else {
										toReturn = DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_SHORT;
								}
								break;
							
						case DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
								if (dis < 1300) {
										toReturn = DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_VERY_SHORT;
								} else {
										toReturn = DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_SHORT;
								}
								break;
						}
					
						break;
				case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_MIDDLE:
						toReturn = DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_MIDDLE;
						break;
						
				case DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG:
						toReturn = DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_LONG;
						break;
				}
		
				return toReturn;
		}
		
		/// <summary>
		/// Grounds other than turf and dirt keep the default short.
		/// </summary>
		public static DOCMParam.DISTANCE_TYPE getDistanceRangeType (int dis, DOCMParam.GROUND_TYPE ground)
		{
				DOCMParam.DISTANCE_TYPE type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT;
			
				switch (ground) {
				case DOCMParam.GROUND_TYPE.GROUND_TYPE_TURF:
						if (dis < 1700) {
								type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT;
						} else if (dis < 2500) {
								type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_MIDDLE;
						} else {
								type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG;
						}	
					
						break;
					
				case DOCMParam.GROUND_TYPE.GROUND_TYPE_DIRT:
						if (dis < 1600) {
								type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT;
						} else if (dis < 2100) {
								type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_MIDDLE;
						} else {
								type = DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG;
						}
						break;
				}
		
				return type;
		}
		
		/// <summary>
		/// Maps rate 0..1 to -3..3 unclamped and divides the standard normal density by 0.4, so
		/// rate 0.5 peaks near 0.997.
		/// </summary>
		public static float getNormalDistribution (float rate)
		{
				float scp = 1.0f;

				float val = RaceUtil.getDividingPoint (-3.0f, 3.0f, rate, true);
				float mtx = Mathf.Exp (-val * val / 2.0f) / Mathf.Sqrt (2.0f * Mathf.PI);
				mtx *= scp / 0.4f;

				float ct = 0.05f;
				float of = 0.01108f;

				// Tail values under 0.05 are rescaled so the density at ±3, about 0.01108 and
				// equal to of, lands on 0 while 0.05 stays 0.05; anything below is floored at 0.
				if (mtx < ct) {
						mtx = (mtx - of) / (ct - of) * ct;
						RaceUtil.limitMinFloat (ref mtx, 0.0f);
				}

				return mtx;
		}
		
		/// <summary>
		/// The low two digits stay; ctime / 100 is split by 60 into the top digits and the middle
		/// two. Example 12345: 45 stays, 123 becomes 2 and 3, giving 20345.
		/// </summary>
		public static int usec2time (int ctime)
		{
				int SEC = 0;
				int MIN = 0;
				int CSEC = 0;
		
				CSEC = ctime % 100;
				MIN = ctime / 100;
				SEC = MIN / 60;
				MIN %= 60;
		
				int token = SEC * 10000 + MIN * 100 + CSEC;
		
				return token;
		}

		/// <summary>
		/// Formats the packed value: 12345 gives 2'03"45, 4500 gives 45"00 with the zero minute
		/// part omitted, and -4500 gives -45"00.
		/// </summary>
		public static string getTimeString (int timeusec)
		{
				bool isMinus = timeusec < 0;
				if (isMinus) {
						timeusec = -timeusec;
				}
				int min;
				int sec;
				int msec;
				int time = usec2time (timeusec);
				min = time / 10000;
				sec = (time / 100) % 100;
				msec = time % 100;
		
				StringBuilder sb = GameStatic.getTempStrBuilder ();
		
				if (isMinus) {
						sb.Append ("-");
				}
				if (min != 0) {
						sb.AppendFormat ("{0}'", min);
				}
		
				sb.AppendFormat ("{0:00}\"{1:00}", sec, msec);
		
				return sb.ToString ();
		}
	
		/// <summary>
		/// Seven types count as a user; any other value, including NPC_CPI_GHOST, returns false.
		/// </summary>
		public static bool isUserTypeUser (int type)
		{
				if (type == (int)_AssetsDef.eXmlUserType.USER || type == (int)_AssetsDef.eXmlUserType.CPUG || type == (int)_AssetsDef.eXmlUserType.CPUG_NO_STAMINA
						|| type == (int)_AssetsDef.eXmlUserType.CP_NO_STAMINA || type == (int)_AssetsDef.eXmlUserType.BOSS || type == (int)_AssetsDef.eXmlUserType.BOSS_NO_STAMINA || type == (int)_AssetsDef.eXmlUserType.FLEG_IN_NIGAETUGE) {
						return true;
				}
		
				return false;
		}
		
		public static bool isUserTypeCpiGhost (int type)
		{
				if (type == (int)_AssetsDef.eXmlUserType.NPC_CPI_GHOST) {
						return true;
				}
		
				return false;
		}

		/// <summary>
		/// Radians with y negated and a quarter turn added: (0,1) gives 0, (1,0) gives π/2.
		/// </summary>
		public static float getRotFromVec (Vector2 vec)
		{
				float rot = 0.0f;
				rot = Mathf.Atan2 (-vec.y, vec.x) + Mathf.PI / 2.0f;
		
				return rot;
		}
	
		public static Vector2 getXYFromVector (Vector3 inVec)
		{
				Vector2 vec = new Vector2 (inVec.x, inVec.z);
		
				return vec;
		}
		
		/// <summary>
		/// Only five courses map to a region; any other course returns CR_NONE.
		/// </summary>
		public static DOCMParam.CORUSE_REGIONAL getCourseRegional (DOCMParam.COURSE course_id)
		{
				DOCMParam.CORUSE_REGIONAL rg = DOCMParam.CORUSE_REGIONAL.CR_NONE;
			
				switch (course_id) {
				case DOCMParam.COURSE.COURSE_TOKYO:
				case DOCMParam.COURSE.COURSE_NAKAYAMA:
						rg = DOCMParam.CORUSE_REGIONAL.CR_KANTO;
						break;
					
				case DOCMParam.COURSE.COURSE_NIGATA:
						rg = DOCMParam.CORUSE_REGIONAL.CR_CYUKYO;
						break;
						
				case DOCMParam.COURSE.COURSE_KYOTO:
				case DOCMParam.COURSE.COURSE_HANSHIN:
						rg = DOCMParam.CORUSE_REGIONAL.CR_KANSAI;
						break;
				}
		
				return rg;
		}
		
		public static int getRoundVal (DOCMParam.ROUND_TYPE type)
		{
				int ret = 0;
			
				switch (type) {
				case DOCMParam.ROUND_TYPE.ROUND_TYPE_LEFT:
						ret = -1;
						break;
						
				case DOCMParam.ROUND_TYPE.ROUND_TYPE_RIGHT:
						ret = 1;
						break;
						
				default:
						break;
				}
				return ret;
		}

		/// <summary>
		/// Tests the TUTORIAL_00_2 bit in a BitArray built from the achievement flags; a clear bit
		/// returns that id halved minus one, a set bit returns -1.
		/// </summary>
		public static int getRaceAutoTutorialNo ()
		{
				int toReturn = -1;
				_NetTask.ACHIEVEMENT_ID[] fList = new _NetTask.ACHIEVEMENT_ID[] {
						_NetTask.ACHIEVEMENT_ID.TUTORIAL_00_2
			
				};
				for (int i = 0; i < 1; i++) {
						System.Collections.BitArray scl0 = new System.Collections.BitArray (GameContext.instance.mUserData.mPlayData.mAchievementFlag);
						int scl1 = (int)(fList [i]);
						bool scl2 = scl0.Get (scl1);

						if (scl2 == false) {
								toReturn = ((int)fList [i] / 2) - 1;
						
								break;
						}
				}
		
		
				return toReturn;
		}
	
		/// <summary>
		/// Compares the player's horse level with the highest other entry in the plugin's race
		/// init: -1 if more than 2 below, 1 if more than 2 above, else 0. Own 5 with max 8 gives
		/// -1; with max 7 gives 0. No plugin logs a warning and returns 0.
		/// </summary>
		public static int levelCheck (float horsepow, DOCMParam.GRADE grade, int raceID, int rating)
		{
				PluginImport native = PluginImport.instance;
				if (native != null) {
						int level = 0;
						int maxLevel = 0;
						for (int i = 0; i < RaceParam.RACE_HORSE_NUM; i++) {
								if (native.m_init.entries [i].owner.ownerID == GameContext.instance.mUserData.mUserID) {
										level = native.m_init.entries [i].horse.horseLevel;
								} else {
										if (maxLevel < native.m_init.entries [i].horse.horseLevel) {
												maxLevel = native.m_init.entries [i].horse.horseLevel;
										}
								}
						}
				
						Debug.Log ("my horse level:" + level + "  max horse level" + maxLevel);
			
						if ((level + 2) < maxLevel) {
								return -1;
						}
						if ((maxLevel + 2) < level) {
								return 1;
						}
				
				
				} else {
						Debug.LogWarning ("plugin is null");
				}
		
				return 0;
		}
	
		/// <summary>
		/// Rank 0 or below returns true; rank 1 and above return false.
		/// </summary>
		public static bool isWinnerAction (int rank)
		{
				bool toReturn = false;
				if (rank < 1) {
						toReturn = true;
				}
		
				return toReturn;
		}
	
		/// <summary>
		/// Front runners suit short, start dash, last spurt and almighty suit middle, stretch
		/// runners suit long; other legs return false.
		/// </summary>
		public static bool isLegJustdist (DOCMParam.LEG_TYPE leg, DOCMParam.DISTANCE_TYPE dist)
		{
				bool isJust = false;
			
				switch (leg) {
				case DOCMParam.LEG_TYPE.LEG_TYPE_FRONT_RUNNER:
						if (dist == DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_SHORT) {
								isJust = true;
						}
						break;
						
				case DOCMParam.LEG_TYPE.LEG_TYPE_START_DASH:
				case DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT:
				case DOCMParam.LEG_TYPE.LEG_TYPE_ALMIGHTY:
						if (dist == DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_MIDDLE) {
								isJust = true;
						}
						break;
						
				case DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER:
						if (dist == DOCMParam.DISTANCE_TYPE.DISTANCE_TYPE_LONG) {
								isJust = true;
						}
						break;
				}
			
				return isJust;
		}

		/// <summary>
		/// Tokyo returns 0 rather than a table id, and Nakayama uses the Arima string for
		/// ARIMA_KINEN. Unknown ids log an error and fall back to the Kyoto string.
		/// </summary>
		public static int getCourseStringId (uint courseID, uint programid)
		{
				int ret = 0;
			
				switch (courseID) {
				case (uint)DOCMParam.COURSE.COURSE_TOKYO:
						ret = 0;
						break;
				case (uint)DOCMParam.COURSE.COURSE_NAKAYAMA:
						if (programid != (uint)DOCMParam.FIX_PROGRAM_ID.ARIMA_KINEN) {
								ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_NAKAYAMA;
						} else {
								ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_ARIMA;
						}
						break;
				case (uint)DOCMParam.COURSE.COURSE_NIGATA:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_NIIGATA;
						break;
				case (uint)DOCMParam.COURSE.COURSE_KYOTO:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_KYOTO;
						break;
				case (uint)DOCMParam.COURSE.COURSE_HANSHIN:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_HANSIN;
						break;
				case (uint)DOCMParam.COURSE.COURSE_OIKAWA:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_OIKAWA;
						break;
				case (uint)DOCMParam.COURSE.COURSE_TENNO:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_TENNO;
						break;
				case (uint)DOCMParam.COURSE.COURSE_SAPPORO:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_SAPPORO;
						break;
				case (uint)DOCMParam.COURSE.COURSE_FUKUSHIMA:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_FUKUSHIMA;
						break;
				case (uint)DOCMParam.COURSE.COURSE_KOKURA:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_KOKURA;
						break;
				case (uint)DOCMParam.COURSE.COURSE_QUEST:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_QUEST;
						break;
				case (uint)DOCMParam.COURSE.COURSE_NISEKO:
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_NISEKO;
						break;
				default:
						UnityEngine.Debug.LogError ("getCourseStringId error" + courseID);
						ret = (int)_AssetsDef.eTableId.ID_STR_COURSE_KYOTO;
						break;
				}

				return ret;
		}
		
		public static bool isSpecialRace (_NetTask.RaceCategory cate)
		{
				switch (cate) {
				case _NetTask.RaceCategory.RACE_CATEGORY_FRIEND_MATCH:
						return true;
							
				case _NetTask.RaceCategory.RACE_CATEGORY_CARNIVAL_MATCH:
						return true;
							
				case _NetTask.RaceCategory.RACE_CATEGORY_OWNER_CLASS_MATCH:
						return true;
							
				case _NetTask.RaceCategory.RACE_CATEGORY_HIGH_ROLLER:
						return true;
							
				case _NetTask.RaceCategory.RACE_CATEGORY_GATHERING:
						return true;
				}
				return false;
		}
		
		/// <summary>
		/// Normalizes race distance between 1000 and 3600: 2300 gives 0.5; distances outside give
		/// values below 0 or above 1.
		/// </summary>
		public static float getDistPer ()
		{
				int CourseDistance = PluginImport.instance.GetRaceInitOut ().distance;

				float max = 3600.0f;
				float min = 1000.0f;
		
				return (CourseDistance - min) / (max - min);
		}

		public static bool isTokyoZelkova ()
		{
				DOCMParam.RaceProgram race_prog;
				GameContext.instance.mRaceParam.TryGetRaceProgram (GameContext.instance.mCurrRaceProgram.mRaceID, out race_prog);
				DOCMParam.GRADE grade = race_prog.mRaceGrade;
				bool isZelkova = false;
		
				if (PluginImport.instance.GetRaceInitOut ().course == (uint)DOCMParam.COURSE.COURSE_TOKYO) {
						if (grade == DOCMParam.GRADE.RACE_GRADE_G1) {
								isZelkova = true;
						}
				}
		
				return isZelkova;
		}
	
		/// <summary>
		/// fstraight_dis plus 200, then +110 for a Tokyo G1 or -50 for other Tokyo races:
		/// fstraight_dis 500 gives 700, 810 or 650.
		/// </summary>
		public static float getToLastStraightDist ()
		{
				float dis = PluginImport.instance.GetRaceInitOut ().fstraight_dis + 200.0f;
				bool isTokyo = PluginImport.instance.GetRaceInitOut ().course == (uint)DOCMParam.COURSE.COURSE_TOKYO;
				bool isZelkova = isTokyoZelkova ();
		
				if (isZelkova) {
						dis += 110;
				} else {
						if (isTokyo) {
								dis -= 50;
						}
				}
		
				return dis;
		}
	
		/// <summary>
		/// Fraction of the race before that point: race 2000 with 700 gives 0.65.
		/// </summary>
		public static float getToLastStraightPer ()
		{
				float getPer = 0.0f;
				float dis = getToLastStraightDist ();
				float remDis = PluginImport.instance.GetRaceInitOut ().distance - dis;
				getPer = remDis / PluginImport.instance.GetRaceInitOut ().distance;
		
				return getPer;
		}

		public static float getToLastStraightAssistDist ()
		{
				float dis = 600.0f;
	
				return dis;
		}

		/// <summary>
		/// Same fraction with the fixed 600: race 2000 gives 0.7.
		/// </summary>
		public static float getToLastStraightAssistPer ()
		{
				float getPer = 0.0f;
				float dis = getToLastStraightAssistDist ();
				float remDis = PluginImport.instance.GetRaceInitOut ().distance - dis;
				getPer = remDis / PluginImport.instance.GetRaceInitOut ().distance;
		
				return getPer;
		}
}
