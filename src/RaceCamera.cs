/*
 * Drives a Unity camera from attributes supplied each frame. proc eases the requested position and
 * target through two HomingVector followers into m_attr, and disp then places the camera and aims
 * it, so disp shows the result of the latest proc. The setPerspective calls replace the camera's
 * projection with a hand-built off-center frustum.
 */
using UnityEngine;

public class RaceCamera : MonoBehaviour
{
	public struct CAM_ATTR
	{
		public Vector3 pos;
		public Vector3 tgt;

		public float pos_k;
		public float tgt_k;

		public float pos_i;
		public float tgt_i;
		
		public Vector3 vec;
		public Vector3 up;
		public bool smooth_on;

		/// <summary>
		/// The camera sits at the origin looking along +Z, pos_k and tgt_k are 1, pos_i and tgt_i
		/// are 0, vec and up are +Y, and smoothing is off.
		/// </summary>
		public void reset()
		{
			pos = new Vector3(   0.0f,   0.0f,    0.0f);
			tgt = new Vector3(   0.0f,   0.0f,    1.0f);

			pos_k = tgt_k = 1.0f;
			pos_i = tgt_i = 0.0f;

			vec = new Vector3( 0.0f,   1.0f,     0.0f );
			up  = new Vector3( 0.0f,   1.0f,     0.0f );
			smooth_on = false;
		}
	}
	
	public const float FOV_BASE			   =  30.0f;
	public const float FOV_WIDE			   =  40.0f;

	public const float CLIPPING_NEAR_BASE  =	5.0f;
	public const float CLIPPING_FAR_BASE   = 70000.0f;
	
	public const float CLIPPING_NEAR_COURSE=   10.0f;
	public const float CLIPPING_FAR_COURSE = 70000.0f;
	
	Camera m_camera_comp;
	
	CAM_ATTR      m_attr;
	HomingVector  m_homing_pos  = new HomingVector();
	HomingVector  m_homing_tgt  = new HomingVector();

	struct DATA
	{
		public float	fov;
		public bool		ortho_flg;
		public bool		centerofs_flg;
		public float	ofsx;
		public float	ofsy;
		public float	aspect;
		
		public void reset()
		{
			fov = 0.0f;
			ortho_flg = centerofs_flg = false;
			ofsx = ofsy = 0.0f;
			aspect = 1.3333334f;
		}
	}

	
	DATA m_data;
	int	 m_cnt;
	
	struct InitParam
	{
		float aspect;
	}
	InitParam m_init_param;

	float				viewHeight_	= 1.0f;
 	float				viewOffsetY_;

	public GameObject m_rain;
	
	public GameObject m_anchor;
	
	// Use this for initialization
	void Start ()
	{
		m_camera_comp = GetComponent<Camera>();
		
		viewHeight_	= 1.0f;
		viewOffsetY_ = 0.0f;
		m_camera_comp.rect = new Rect( 0.0f, viewOffsetY_, 1.0f, viewHeight_ );
	}
	
	public void init( )
	{
		m_camera_comp = GetComponent<Camera>();
		
		m_data.reset();
		m_data.aspect = (float)Screen.width / (float)Screen.height;
		setAspect( 0.0f );
		
		m_homing_pos.setRate( 0.1f, 0.0f );
		m_homing_tgt.setRate( 0.1f, 0.0f );
		
		m_camera_comp.nearClipPlane = CLIPPING_NEAR_BASE;
		m_camera_comp.farClipPlane  = CLIPPING_FAR_BASE;

		// With m_cnt at zero, the next proc snaps to its input instead of easing.
		m_cnt = 0;        
	}
	
	public void setPerspective( float fov )
	{
		setPerspectiveOffsetCenter(fov, 0.0f, 0.0f);	
	}
	

	public void proc( ref CAM_ATTR attr )
	{
		smoothCameraAttr( ref m_attr, attr );

		m_cnt++;
	}

	public void disp()
	{
		m_camera_comp.transform.position = m_attr.pos;
		m_camera_comp.transform.LookAt( m_attr.tgt );
	}

	public void setPerspectiveOffsetCenter( float _fFovy, float _fOffsetX, float _fOffsetY )
	{
		// Until Start or init has fetched the Camera component, these calls do nothing.
		if( !m_camera_comp )
		{
			return;
		}
		
		setPerspectiveOffsetCenter( _fFovy, _fOffsetX, _fOffsetY, CLIPPING_NEAR_BASE, CLIPPING_FAR_BASE );
	}

	public void setPerspectiveOffsetCenter( float _fFovy, float _fOffsetX, float _fOffsetY, float near, float far )
	{
		if( !m_camera_comp )
		{
			return;
		}
		
		m_camera_comp.nearClipPlane = near;
		m_camera_comp.farClipPlane  = far;
		
		float f = m_camera_comp.nearClipPlane;
		float b = m_camera_comp.farClipPlane;
		
		// For fov 30 and near 5, tan 15° is about 0.268, so the unshifted top is 1.34 and the
		// bottom -1.34.
		float			tan_fovy = Mathf.Tan( RaceUtil.DEG2RAD(_fFovy)/2.0f );
		
		// プロジェクションマトリックス作成
		float			t  = f * tan_fovy;
		float			w  = 1.0f * m_data.aspect * tan_fovy;
		float			b0 = - f  * tan_fovy;
		float			l  = - f  * w;
		float			r  = f  * w;
		
		// Top scales by 1+offY and bottom by 1-offY, which shifts the window without changing its
		// height. With offY 0.5, top becomes 2.01 and bottom -0.67, and d1 comes out to exactly
		// 0.5; c1 likewise equals offX.
		t += t * _fOffsetY;
		b0 += -b0 * _fOffsetY;
		l += -l * _fOffsetX;
		r += r * _fOffsetX;
		
		// This follows the OpenGL convention Unity's projectionMatrix uses. a1 and b1 reduce to
		// 1/(aspect·tan) and 1/tan, e1 and f1 map depth from near to far onto -1..1, and g1 puts
		// -z into w.
		float			a1 = 2.0f * f / ( r-l );
		float			b1 = 2.0f * f / ( t-b0 );
		float			c1 = (  r+l ) / ( r-l );
		float			d1 = ( t+b0 ) / ( t-b0 );
		float			e1 = -( b+f ) / ( b-f );
		float			f1 = -( 2.0f*b*f ) / ( b-f );
		float			g1 = -1.0f;
		
		Matrix4x4	m;
		m = new Matrix4x4();
		m[0,0] = a1;	m[0,1] = 0.0f;	m[0,2] = c1;	m[0,3] = 0.0f;
		m[1,0] = 0.0f;	m[1,1] = b1;	m[1,2] = d1;	m[1,3] = 0.0f;
		m[2,0] = 0.0f;	m[2,1] = 0.0f;	m[2,2] = e1;	m[2,3] = f1;
		m[3,0] = 0.0f;	m[3,1] = 0.0f;	m[3,2] = g1;	m[3,3] = 0.0f;
		
		// After this assignment the camera no longer derives its projection from fieldOfView, so
		// m_data.fov records the fov actually in use.
		m_camera_comp.projectionMatrix = m;

		m_data.ortho_flg = false;
		m_data.centerofs_flg = false;
		m_data.fov = _fFovy;
		
	}

	public void setOrtho( float width )
	{
	}

	
	public void setAspect( float aspect)
	{
		m_camera_comp.aspect = aspect;
	}
	
	public Vector3 getPos()
	{
		return m_attr.pos;
	}
	
	public Vector3 getTgt()
	{
		return m_attr.tgt;
	}
	
	public CAM_ATTR getAttr()
	{
		return m_attr;
	}
	
	public void smoothCameraAttr( ref CAM_ATTR dst, CAM_ATTR src )
	{
		bool	check_flag = true;
		
		if( m_cnt == 0 )
		{
			check_flag = false;
		}
		
		bool	setatr_flag = !src.smooth_on || !check_flag;
		
		if( setatr_flag )
		{
			m_homing_pos.reset( src.pos );
			m_homing_tgt.reset( src.tgt );		
		}
		else
		{
			// Rates are read from the incoming attribute on every call, so the caller can change
			// easing speed from frame to frame.
			m_homing_pos.setRate( src.pos_k, src.pos_i );
			m_homing_tgt.setRate( src.tgt_k, src.tgt_i );
			
			m_homing_pos.proc( src.pos );
			m_homing_tgt.proc( src.tgt );
		}
		
		dst.pos = m_homing_pos.getData().now;
		dst.tgt = m_homing_tgt.getData().now;
	}

	// Update is called once per frame
	void LateUpdate () {
		Vector3	anchorpos;
		anchorpos = new Vector3();
		anchorpos = this.transform.position;
		// The rain object faces a point 100 units below the camera. This runs in LateUpdate, after
		// the frame's Update calls.
		anchorpos.y = anchorpos.y - 100;
		m_rain.transform.LookAt( anchorpos );
		
	}
}
