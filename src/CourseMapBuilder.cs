/*
 * Builds strip meshes whose vertex colours mark stretches of a race course by the fraction of
 * distance run, and answers whether a given fraction lies inside such a stretch. Build uses the
 * course spline from PluginImport, and RaceBeforeBuild lays out a flat strip in front of the main
 * camera. Both hand their vertices, plus one fraction per vertex, to drawColorMesh.
 * getColorSetting turns a line type and leg type into band edges through getDistPer, and
 * drawColorMesh walks those edges in course order to pick each vertex colour. A mesh built on this
 * object's own MeshFilter is kept in m_mesh and destroyed on rebuild and in OnDestroy.
 */
using UnityEngine;

public class CourseMapBuilder : MonoBehaviour {

	/// <summary>
	/// Chooses which bands getColorSetting fills and which colours it uses.
	/// </summary>
	public enum BUILD_LINE_TYPE{
		LINE_MANUAL_ACTIVE,
		LINE_MANUAL_NEGATIVE,
		LINE_AUTO_ACTIVE_LEG,
		LINE_AUTO_ACTIVE_FINAL_STRAIGHT,
		LINE_RACEBEFORE_AUTO,
	}

	/// <summary>
	/// Band edges as distance fractions. An edge of -1 is switched off in drawColorMesh, and
	/// off_color is always on_color with alpha 0.
	/// </summary>
	private struct COLOR_SETTING{
		public float begin_from;
		public float begin_twrd;
		public float end_from;
		public float end_twrd;
		public float straight_from;
		public float straight_twrd;
		public Color off_color;
		public Color on_color;
	}

	/// <summary>
	/// Chooses which band edge getDistPer returns.
	/// </summary>
	public enum DIST_ENUM{
		BEGIN_FROM,
		BEGIN_TWRD,
		END_FROM,
		END_TWRD,
		STRAIGHT_FROM,
		STRAIGHT_TWRD, 
	}

	public	float	m_lowest_height = 0f;				

	public	GameObject	m_race_before_plane_prefab;	

	/// <summary>
	/// Mesh this component created for its own MeshFilter; it is owned here and destroyed on
	/// rebuild or destroy.
	/// </summary>
	private	Mesh	m_mesh = null;


	public GameObject RaceBeforeBuild(DOCMParam.LEG_TYPE leg)
	{
		Vector3[] splinePoints = null;
		float[] 	distPer 	= null;
		float		startPer	= 0f;

		PluginImport.instance.GetSplinePoint( ref splinePoints, ref distPer, ref startPer );
		// The plugin's start fraction is replaced by RaceUtil's last-straight fraction, which
		// becomes straight_per for the colour bands.
		startPer = RaceUtil.getToLastStraightAssistPer();
	


		// 98 vertices forming 49 columns of two, one on the near edge and one on the far edge.
		int vertex_width = 98;
		Vector3[] pnts = new Vector3[vertex_width];
		float[] distPerMesh = new float[vertex_width];
		float	quad_length_x = 8.8f;//畳一枚分の縦
		float	quad_length_z = 49f;//畳一枚分の横
		float	start_x = -100;
		float	start_z = Camera.main.transform.position.z - 60f;

		for (int i = 0; i < vertex_width; i+=2)
		{
			// x grows by i * 8.8 with i even, so columns lie 17.6 apart: i 0 sits at -100 and i 96
			// at 744.8.
			pnts[i].x = start_x + i * quad_length_x;
			pnts[i].z = start_z;
			pnts[i].y = 0;
			
			pnts[i+1].x = start_x + i * quad_length_x;
			// The second vertex of each column lies quad_length_z further back in z.
			pnts[i+1].z = start_z - quad_length_z;
			pnts[i+1].y = 0;
			

			// Both vertices of a column share the fraction i / 98, running from 0 to 96 / 98 ≈
			// 0.98, so the strip stands for the course from start almost to finish.
			distPerMesh[i] = (float)i/(float)vertex_width;
			distPerMesh[i+1] = (float)i/(float)vertex_width;
		}
		


		GameObject obj = Instantiate(m_race_before_plane_prefab);
		MeshFilter meshFil = obj.GetComponent<MeshFilter>();
		
		// drawColorMesh returns this builder's gameObject, so the new instance obj is returned
		// here instead.
		drawColorMesh(BUILD_LINE_TYPE.LINE_RACEBEFORE_AUTO, leg, ref pnts, ref distPerMesh, ref startPer, ref meshFil);


		return obj;
	}


	public GameObject Build(BUILD_LINE_TYPE blType, DOCMParam.LEG_TYPE leg)
	{
		Vector3[] splinePoints = null;
		float[] 	distPer 	= null;
		float		startPer	= 0f;
		PluginImport.instance.GetSplinePoint( ref splinePoints, ref distPer, ref startPer );
		startPer = RaceUtil.getToLastStraightAssistPer();
		
		// Vertical exaggeration of the spline: heights are multiplied by 20, or by 10 on the Tokyo
		// course, then raised by 35.
		float	paramY	= 20f;
		if (PluginImport.instance.GetRaceInitOut().course == (int)DOCMParam.COURSE.COURSE_TOKYO)
		{
			paramY = 10f;
		}
		
		for (int i = 0; i < splinePoints.Length; i++)
		{
			splinePoints[i].y = splinePoints[i].y*paramY + 35f;
		}



		// The mesh goes on this object's own filter, so drawColorMesh tracks it in m_mesh.
		MeshFilter meshFil = GetComponent<MeshFilter>();

		return drawColorMesh(blType, leg, ref splinePoints, ref distPer, ref startPer, ref meshFil);
	}
	
	private GameObject drawColorMesh( CourseMapBuilder.BUILD_LINE_TYPE blType, DOCMParam.LEG_TYPE leg, ref Vector3[] pnts, ref float[] dist_per, ref float straight_per,ref MeshFilter meshFil){
		// pnts must come in pairs, with at least two vertices. Each column i, i+1 is joined to the
		// next column i+2, i+3 by two triangles, so 98 vertices give 48 quads and 288 used
		// indices.
		int[] line_triangles = new int[(pnts.Length-2) * 6];
		int line_v_width = 0;
		for (int i = 0; i < pnts.Length -2; i+=2)
		{
			
			line_triangles[line_v_width++] = i  ;
			line_triangles[line_v_width++] = i+1;
			line_triangles[line_v_width++] = i+2;
			line_triangles[line_v_width++] = i+1;
			line_triangles[line_v_width++] = i+3;
			line_triangles[line_v_width++] = i+2;
		}
		Color[] color = new Color[pnts.Length];
		COLOR_SETTING COL_SET;
		COL_SET = new COLOR_SETTING();

		// Only mixes red toward yellow for the auto line types.
		float gradPer = RaceUtil.getDistPer();

		COL_SET = getColorSetting(blType, leg, gradPer, straight_per);
		// dist_per holds one fraction per vertex and must not be longer than pnts.
		for( int i=0; i<dist_per.Length; i++ ) {
			float p = dist_per[i];		
			
			// Bands are tested in course order, and a -1 edge falls through to the next test. With
			// begin_from 0.2 and begin_twrd 0.3, p 0.1 is off and p 0.25 is half faded in.
			if( p < COL_SET.begin_from && -1f < COL_SET.begin_from ) {
				color[i] = COL_SET.off_color;
			} else {
				if( p < COL_SET.begin_twrd && -1f < COL_SET.begin_twrd ) {
					float grad_per = (p - COL_SET.begin_from) / ( COL_SET.begin_twrd - COL_SET.begin_from );
					color[i] = Color.Lerp( COL_SET.off_color, COL_SET.on_color, grad_per );
				} else {
					if( p < COL_SET.end_from && -1f < COL_SET.end_from ) {
						color[i] = COL_SET.on_color;
					} else {
						if( p < COL_SET.end_twrd && -1f < COL_SET.end_twrd ) {
							float grad_per = (p - COL_SET.end_from) / ( COL_SET.end_twrd - COL_SET.end_from );
							color[i] = Color.Lerp( COL_SET.on_color, COL_SET.off_color, grad_per );
						} else {
							if( p < COL_SET.straight_from && -1f < COL_SET.straight_from ) {
								color[i] = COL_SET.off_color;
							} else {
								if( p < COL_SET.straight_twrd && -1f < COL_SET.straight_twrd ) {
									float grad_per_new 		= (p - COL_SET.straight_from) / ( COL_SET.straight_twrd - COL_SET.straight_from );
									float grad_per 			= grad_per_new;
									color[i] = Color.Lerp( COL_SET.off_color, COL_SET.on_color, grad_per );
								} else {
									// Past straight_twrd the colour is fully on. A vertex that
									// matches no band keeps the default Color, (0,0,0,0).
									if( COL_SET.straight_twrd <= p && COL_SET.straight_twrd > -1f ) {
										color[i] = COL_SET.on_color;
									}
								}
							}
						}
					}
				}
			}
		}

		// Only meshes built on this object's own filter are tracked; meshes on prefab instances
		// stay with those objects.
		if (meshFil.gameObject == gameObject && m_mesh != null) {
			Destroy(m_mesh);
		}
		meshFil.mesh = new Mesh();
		// sharedMesh returns the mesh just assigned, so it is filled in place.
		Mesh theMesh = meshFil.sharedMesh;
		if (meshFil.gameObject == gameObject) {
			m_mesh = theMesh;
		}
		theMesh.vertices = pnts;
		theMesh.triangles = line_triangles;
		theMesh.colors = color;
		// Bounds are recalculated after the vertices are set, so culling uses the new extent.
		theMesh.RecalculateBounds();
		theMesh.RecalculateNormals();
		meshFil.mesh = theMesh;
		
		return gameObject;
	
	}

	public static bool isOnManual( DOCMParam.LEG_TYPE leg, float curr_dist_per ) {
		bool		on_manual = false;

		// Inclusive test between BEGIN_FROM and END_TWRD. m_straight_per is passed, but these two
		// edges do not use it.
		if( getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, PluginImport.instance.m_straight_per, false ) <= curr_dist_per &&
			curr_dist_per <= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_TWRD, PluginImport.instance.m_straight_per, false ) ) {
			on_manual = true;
		}	
		
		return on_manual;
	}

	public static bool isOnAutoLeg( DOCMParam.LEG_TYPE leg, float curr_dist_per ) {
		bool		on_auto_leg = false;

		// Same test as isOnManual, but using the auto tables.
		if( getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, PluginImport.instance.m_straight_per, true ) <= curr_dist_per &&
			curr_dist_per <= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_TWRD, PluginImport.instance.m_straight_per, true ) ) {
			on_auto_leg = true;
		}	
		
		return on_auto_leg;
	}

	public static bool isOnAutoStraight( DOCMParam.LEG_TYPE leg, float curr_dist_per ) {
		bool		on_auto_straight = false;

		// leg is not used; the result is true from the last-straight assist fraction onward.
		if(curr_dist_per >= RaceUtil.getToLastStraightAssistPer()){
			on_auto_straight = true;
		}	
		
		return on_auto_straight;
	}


	/// <summary>
	/// Auto band tables, one per distance category, indexed by leg value; getDistPer multiplies
	/// each entry by 1/7.
	/// </summary>
	public	static	float[]	BeginFrom_Short    = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	BeginTwrd_Short    = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndFrom_Short      = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndTwrd_Short      = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	BeginFrom_Middle   = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	BeginTwrd_Middle   = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndFrom_Middle     = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndTwrd_Middle     = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	BeginFrom_Long     = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	BeginTwrd_Long     = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndFrom_Long       = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndTwrd_Long       = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	BeginFrom_VeryShort     = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	BeginTwrd_VeryShort     = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndFrom_VeryShort       = { 0f, 0f, 0f, 0f, 0f };
	public	static	float[]	EndTwrd_VeryShort       = { 0f, 0f, 0f, 0f, 0f };


	/// <summary>
	/// Divides 1/7 when computing the auto STRAIGHT_TWRD edge; the result is clamped to 1.
	/// </summary>
	public	static	float	StraightRate = 0f;	//何周1直線とするか(直線の座標から/直線の割合)

	public static float getDistPer( DOCMParam.LEG_TYPE leg, CourseMapBuilder.DIST_ENUM dist_enum, float straight_per, bool isAuto ) {
		// Last spurt uses the stretch runner's entries. After this, (int)leg must be 0..4 to index
		// the five-entry tables.
		if( leg == DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT ) {
			leg = DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER;
		}

		int courseDesignatedLength = PluginImport.instance.GetRaceInitOut().distance;
		float gradPer = 0f;
		if (isAuto == true)
		{
			gradPer = 1f/7f;
		}
		else
		{
			// Manual edges are shifted by 80 / distance: a 1600 course gives 0.05.
			float distNoGrad = 80f/(float)courseDesignatedLength;//坂のない距離/距離の長さ
			gradPer = 1f/7f;
			float epsilon = 0.01f;//切れ目のスキマ
			float retVal = 0f;
			
			switch( dist_enum ) {
			case DIST_ENUM.BEGIN_FROM:
			{
				int[] listArray = new int[5]{ 0, 1, 2, 3, 2 };
				// Edges are multiples of 1/7, widened outward by epsilon. Leg value 1 on a 1600
				// course gives BEGIN_FROM 1/7 - 0.01 + 0.05 ≈ 0.183, and leg value 2 gives
				// END_TWRD 6/7 + 0.01 + 0.05 ≈ 0.917.
				retVal = listArray[(int)leg ] * gradPer - epsilon;
			}
				break;
			case DIST_ENUM.BEGIN_TWRD:
			{
				int[] listArray = new int[5]{ 0, 1, 2, 3, 2 };
				retVal = listArray[(int)leg ] * gradPer + epsilon;
			}	
				break;
			case DIST_ENUM.END_FROM:
			{
				int[] listArray = new int[5]{ 2, 3, 6, 6, 6 };
				retVal = listArray[(int)leg ] * gradPer - epsilon;
			}
				break;
			case DIST_ENUM.END_TWRD:
			{
				int[] listArray = new int[5]{ 2, 3, 6, 6, 6 };
				retVal = listArray[(int)leg ] * gradPer + epsilon;
			}
				break;
			case DIST_ENUM.STRAIGHT_FROM:
			{
				int[] listArray = new int[5]{ 5, 5, 5, 5, 5 };
				retVal = listArray[(int)leg ] * gradPer - epsilon;
			}
				break;
			case DIST_ENUM.STRAIGHT_TWRD:
				// 1 plus distNoGrad is always above 1, so the clamp below returns 1.
				retVal = 1f;
				break;
			}
			
			retVal += distNoGrad;
			if (1<retVal)//大外周回りのとき
			{
				retVal =1f;
			}
			return retVal;
		}
		float retVal2 = 0f;

		// The distance category comes from course length and turf; a category not handled below
		// leaves 0.
		DISTANCE_DETAIL_TYPE distDetailType = RaceUtil.getDistanceRangeTypeDetail(
			courseDesignatedLength, (DOCMParam.GROUND_TYPE)PluginImport.instance.GetRaceInitOut().turf);
		switch( dist_enum ) {
		case DIST_ENUM.BEGIN_FROM:
			switch (distDetailType)
			{
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_VERY_SHORT:
				retVal2 = gradPer * BeginFrom_VeryShort[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_SHORT:
				retVal2 = gradPer * BeginFrom_Short[(int)leg];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_MIDDLE:
				retVal2 = gradPer * BeginFrom_Middle[(int)leg];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_LONG:
				retVal2 = gradPer * BeginFrom_Long[ (int)leg ];
				break;
			}
			break;
		case DIST_ENUM.BEGIN_TWRD:
			switch (distDetailType)
			{
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_VERY_SHORT:
				retVal2 = gradPer * BeginTwrd_VeryShort[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_SHORT:
				retVal2 = gradPer * BeginTwrd_Short[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_MIDDLE:
				retVal2 = gradPer * BeginTwrd_Middle[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_LONG:
				retVal2 = gradPer * BeginTwrd_Long[ (int)leg ];
				break;
			}
			break;
		case DIST_ENUM.END_FROM:
			switch (distDetailType)
			{
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_VERY_SHORT:
				retVal2 = gradPer * EndFrom_VeryShort[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_SHORT:
				retVal2 = gradPer * EndFrom_Short[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_MIDDLE:
				retVal2 = gradPer * EndFrom_Middle[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_LONG:
				retVal2 = gradPer * EndFrom_Long[ (int)leg ];
				break;
			}
			break;
		case DIST_ENUM.END_TWRD:
			switch (distDetailType)
			{
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_VERY_SHORT:
				retVal2 = gradPer * EndTwrd_VeryShort[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_SHORT:
				retVal2 = gradPer * EndTwrd_Short[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_MIDDLE:
				retVal2 = gradPer * EndTwrd_Middle[ (int)leg ];
				break;
			case DISTANCE_DETAIL_TYPE.DISTANCE_DETAIL_TYPE_LONG:
				retVal2 = gradPer * EndTwrd_Long[ (int)leg ];
				break;
			}
			break;
		case DIST_ENUM.STRAIGHT_FROM:
			// The auto straight band starts exactly at straight_per.
			retVal2 = straight_per;
			break;
		case DIST_ENUM.STRAIGHT_TWRD:
			// Caps the band end at the finish.
			retVal2 = straight_per + gradPer/StraightRate;
			if( 1f <= retVal2 ) {
				retVal2 = 1f;
			}
			break;
		}
		
		return retVal2;
	}
	
	private COLOR_SETTING getColorSetting( CourseMapBuilder.BUILD_LINE_TYPE type, DOCMParam.LEG_TYPE leg, float gradPer, float straight_per ) {
		COLOR_SETTING col_set;
		col_set = new COLOR_SETTING();

		switch( type ) {
		case BUILD_LINE_TYPE.LINE_MANUAL_ACTIVE:
			// Manual types pass straight_per 1, which the edges they request do not use.
			col_set.begin_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, 1f, false );
			col_set.begin_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_TWRD, 1f, false );
			col_set.end_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_FROM, 1f, false );
			col_set.end_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_TWRD, 1f, false );
			col_set.straight_from 	= -1f;
			col_set.straight_twrd 	= -1f;
			col_set.on_color 		= Color.white;
			Color set_col = col_set.on_color;
			set_col.a = 0f;
			col_set.off_color 		= set_col;
			break;
		case BUILD_LINE_TYPE.LINE_MANUAL_NEGATIVE:
			col_set.begin_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, 1f, false );
			col_set.begin_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_TWRD, 1f, false );
			col_set.end_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_FROM, 1f, false );
			col_set.end_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_TWRD, 1f, false );
			col_set.straight_from 	= -1f;
			col_set.straight_twrd 	= -1f;
			// Grey: 70% of the way from white to black.
			col_set.on_color 		= Color.Lerp( Color.white, Color.black, 0.7f );
			Color set_col2 = col_set.on_color;
			set_col2.a = 0f;
			col_set.off_color 		= set_col2;
			break;
		case BUILD_LINE_TYPE.LINE_AUTO_ACTIVE_LEG:
			// Stretch runner and last spurt have no end band, so the active colour runs from
			// begin_twrd up to straight_twrd.
			if( leg == DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER || leg == DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT ) {
				col_set.begin_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, straight_per, true );
				col_set.begin_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_TWRD, straight_per, true );
				col_set.end_from 		= -1f;
				col_set.end_twrd 		= -1f;
				col_set.straight_from 	= -1f;
				col_set.straight_twrd 	= getDistPer( leg, CourseMapBuilder.DIST_ENUM.STRAIGHT_TWRD, straight_per, true );
			} else {
				col_set.begin_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, straight_per, true );
				col_set.begin_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_TWRD, straight_per, true );
				col_set.end_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_FROM, straight_per, true );
				col_set.end_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_TWRD, straight_per, true );
				col_set.straight_from 	= -1f;
				col_set.straight_twrd 	= -1f;
			}
			// Color.Lerp clamps gradPer to 0..1: red at 0, yellow at 1.
			col_set.on_color 		= Color.Lerp( Color.red, Color.yellow, gradPer );
			Color set_col3 = col_set.on_color;
			set_col3.a = 0f;
			col_set.off_color 		= set_col3;
			break;
		case BUILD_LINE_TYPE.LINE_AUTO_ACTIVE_FINAL_STRAIGHT:
			if( leg == DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER || leg == DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT ) {
				col_set.begin_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, straight_per, true );
				col_set.begin_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_TWRD, straight_per, true );
				col_set.end_from 		= -1f;
				col_set.end_twrd 		= -1f;
				col_set.straight_from 	= -1f;
				col_set.straight_twrd 	= getDistPer( leg, CourseMapBuilder.DIST_ENUM.STRAIGHT_TWRD, straight_per, true );
			} else {
				// Other legs show only the final-straight band in this line type.
				col_set.begin_from 		= -1f;
				col_set.begin_twrd 		= -1f;
				col_set.end_from 		= -1f;
				col_set.end_twrd 		= -1f;
				col_set.straight_from 	= getDistPer( leg, CourseMapBuilder.DIST_ENUM.STRAIGHT_FROM, straight_per, true );
				col_set.straight_twrd 	= getDistPer( leg, CourseMapBuilder.DIST_ENUM.STRAIGHT_TWRD, straight_per, true );
			}
			col_set.on_color 		= Color.Lerp( Color.red, Color.yellow, gradPer );
			Color set_col4 = col_set.on_color;
			set_col4.a = 0f;
			col_set.off_color 		= set_col4;
			break;
		case BUILD_LINE_TYPE.LINE_RACEBEFORE_AUTO:
			// Before the race, both the leg band and the final-straight band are shown.
			col_set.begin_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_FROM, straight_per, true );
			col_set.begin_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.BEGIN_TWRD, straight_per, true );
			if( leg == DOCMParam.LEG_TYPE.LEG_TYPE_STRETCH_RUNNER || leg == DOCMParam.LEG_TYPE.LEG_TYPE_LAST_SPURT ) {
				col_set.end_from 		= -1f;
				col_set.end_twrd 		= -1f;
				col_set.straight_from 	= -1f;
				col_set.straight_twrd 	= getDistPer( leg, CourseMapBuilder.DIST_ENUM.STRAIGHT_TWRD, straight_per, true );
			} else {
				col_set.end_from 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_FROM, straight_per, true );
				col_set.end_twrd 		= getDistPer( leg, CourseMapBuilder.DIST_ENUM.END_TWRD, straight_per, true );
				col_set.straight_from 	= getDistPer( leg, CourseMapBuilder.DIST_ENUM.STRAIGHT_FROM, straight_per, true );
				col_set.straight_twrd 	= getDistPer( leg, CourseMapBuilder.DIST_ENUM.STRAIGHT_TWRD, straight_per, true );
			}
			col_set.on_color 		= Color.Lerp( Color.red, Color.yellow, gradPer );
			Color set_col5 = col_set.on_color;
			set_col5.a = 0f;
			col_set.off_color 		= set_col5;
			break;
		}
		
		return col_set;
	}
	
	void Start () {
		

	}
	
	void Update () {

	}

	void OnDestroy() {
		// A Mesh made with new Mesh() is not freed together with its GameObject, so it is
		// destroyed here.
		if (m_mesh != null) {
			Destroy(m_mesh);
			m_mesh = null;
		}
	}
}
