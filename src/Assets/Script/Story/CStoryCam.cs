/*
 * Moves a story camera along x, either following a character or easing toward a fixed point, and
 * shakes it on request. SetFollowObj and MoveTo choose the mode, and Teleport cancels both. Update
 * must run every frame: it steps whichever mode is active, with following taking priority, then
 * passes the camera root and the target speed to the scene and ticks the shake.
 */
using UnityEngine;

//故事劇情相關控制封裝
public class CStoryCam {
	CGameLevelCamera	m_StoryCamRoot		= null;
	tk2dCamera			m_StoryCam			= null;

	CScene				m_Scene				= null;
	CStoryShakeObj		m_StoryShake		= null;

	bool				m_MoveToEnable		= false;
	bool				m_MoveToFinish		= false;
	bool				m_FollowEnable		= false;
	float				m_ScreenWidthHalf	= 0;
	int					m_CameraPositionOffset;

	CCharacter			m_FollowTarget		= null;
	float				m_FollowPosX 		= 0;
	bool				m_FollowFaceRight	= false;

	float				m_TargetSpeed		= 150.0f;
	float				m_FollowSpeed		= 3.0f;

	public CStoryCam(CScene scene, CGameLevelCamera cam)
	{
		m_StoryCamRoot	= cam;
		m_StoryCam		= m_StoryCamRoot.tk2dCamera;
		m_CameraPositionOffset = 0;
		m_Scene			= scene;
		m_StoryShake	= new CStoryShakeObj( m_StoryCamRoot.transform.gameObject, CStoryShakeObj.eShakeType.XY );
	}

	public CGameLevelCamera CameLevelCam {
		get { return m_StoryCamRoot; }
	}

	public bool MoveToFinish {
		get { return m_MoveToFinish; }
	}

	public bool FollowEnable {
		get { return m_FollowEnable; }
		set { m_FollowEnable = value; }
	}

	public float TargetSpeed {
		get { return m_TargetSpeed; }
		set { m_TargetSpeed = value; }
	}
	
	public void Init () 
	{
	}

	public void Shake(float time)
	{
		if( m_StoryShake != null )
		{
			m_StoryShake.Shake(time);
		}
	}

	public void StopShake()
	{
		if( m_StoryShake != null )
		{
			m_StoryShake.StopShake();
		}
	}
	
	public float getPosX()
	{
		return m_StoryCamRoot.transform.position.x;
	}

	public void Teleport(float x)
	{
		FollowEnable = false;
		m_MoveToEnable = false;
		m_StoryCamRoot.transform.position = new Vector3(x, 0, 0);
	}

	public void MoveTo(float posX, float speedRate = 3.0f)
	{
		FollowEnable = false;
		m_MoveToEnable = true;
		m_MoveToFinish = false;
		// Half the screen width is added here because UpdateFollowPos subtracts it again. For
		// example, posX 100 on a 960-wide screen is stored as 580, and with a zero offset the
		// camera settles at x 100.
		m_FollowPosX = posX + m_StoryCam.ScaledResolution.x/2;
		m_FollowFaceRight = true;
		m_FollowSpeed = speedRate;
	}

	public void SetFollowObj(CCharacter target, float speedRate = 3.0f)
	{
		FollowEnable = true;
		m_FollowTarget = target;
		// Speed and facing are copied once; later changes on the target are not picked up.
		m_TargetSpeed = m_FollowTarget.Speed;
		m_FollowFaceRight = m_FollowTarget.FaceRight;
		m_FollowSpeed = speedRate;
	}

	public float GetScreenWidth()
	{
		if( m_StoryCam != null )
			return m_StoryCam.ScaledResolution.x;
		return 0;
	}
	
	private void UpdateFollowPos(float posX, bool bFaceRight, float followSpeed)
	{
		float swidth = m_StoryCam.ScaledResolution.x;
		// The half width is cached on the first call, so later resolution changes keep the old
		// value.
		if( m_ScreenWidthHalf == 0 )
		{
			m_ScreenWidthHalf = swidth*0.5f;
		}
		
		float charObjPosX = posX;
		float viewX = 0;
		if( bFaceRight )
		{
			viewX = charObjPosX - m_ScreenWidthHalf + m_CameraPositionOffset;
		}
		else {
			viewX = charObjPosX - m_ScreenWidthHalf - m_CameraPositionOffset;
		}		
		// Keeps the view within [0, LevelDistance - width]; if the level is narrower than the
		// screen, the upper bound wins and can go negative.
		if( viewX < 0 )
		{
			viewX = 0;
		}
		if( viewX > m_Scene.LevelDistance - swidth )
		{
			viewX = m_Scene.LevelDistance - swidth;
		}
		
		
		// Each frame closes a fraction of the gap: a gap of 100, dt 0.02 and speed 3 give a step
		// of 6.
		float diff = (viewX - m_StoryCamRoot.transform.position.x) * Time.deltaTime * followSpeed;
		m_StoryCamRoot.transform.Translate(diff, 0, 0);
		
		// MoveTo counts as finished once a step falls below 0.1, before the camera reaches the
		// exact target.
		if( m_MoveToEnable && Mathf.Abs(diff) < 0.1f )
		{
			m_MoveToEnable = false;
			m_MoveToFinish = true;
		}
	}

	void Start () {
	}

	public void Update () 
	{
		if( m_FollowEnable )
		{
			UpdateFollowPos(m_FollowTarget.transform.position.x, m_FollowFaceRight, m_FollowSpeed);
		}
		else if( m_MoveToEnable ) {
			UpdateFollowPos(m_FollowPosX, m_FollowFaceRight, m_FollowSpeed);
		}

		m_Scene.Update(m_StoryCamRoot, m_TargetSpeed);
		m_StoryShake.Update();
	}
}
