/*
 * Counts down a boss bonus time and splits the whole seconds into tens and units digits. Setting
 * TimeCount resets all state and loads the new time, but the countdown only moves after Run. Each
 * Update subtracts the frame time while the switch is on. When the time reaches zero, Update
 * clears the digits, sets Finished and hides the two digit widgets on the fight stage.
 */
using UnityEngine;

//==============================================================
public class CUITimeCount
{
    //------------------------------------------
	private float	m_TimeCount;			//计数
	private int		m_TimeCount_0;			//计数十位
	private int		m_TimeCount_1;			//计数个位
	private bool	m_Switch;				//开关
	private bool	m_Finish;				//是否完成

    //------------------------------------------
	public bool Finished
	{ get{ return m_Finish; } }

    //------------------------------------------
	public float TimeCount
	{
		get{ return m_TimeCount; }
		// Init runs before the assignment, so the new time survives while Finished and the switch
		// are both cleared.
		set{ Init();
			m_TimeCount = value; }
	}

    //------------------------------------------
	public int	TimeCount_0
	{
		get{ return m_TimeCount_0; }
		set{ m_TimeCount_0 = value; }
	}

    //------------------------------------------
	public int  TimeCount_1
	{
		get{ return m_TimeCount_1; }
		set{ m_TimeCount_1 = value; }
	}

    //------------------------------------------
	public void Init()
	{
		m_TimeCount		= 0.0f;
		m_TimeCount_0	= 0;
		m_TimeCount_1	= 0;
		m_Switch		= false;
   		m_Finish        = false;
	}

    //------------------------------------------
	public void Show()
	{
		if (CGameStage.Inst.uifightstage.Comp != null)
		{
			CGameStage.Inst.uifightstage.Comp.BossBonusTimeCount_0.enabled = true;
			CGameStage.Inst.uifightstage.Comp.BossBonusTimeCount_1.enabled = true;
		}

		else
		{
			Debug.LogError("CGameStage.Inst.uifightstage.Comp not found!");
		}

	}

    //------------------------------------------
	public void Hide()
	{
		if (CGameStage.Inst.uifightstage.Comp != null)
		{
			CGameStage.Inst.uifightstage.Comp.BossBonusTimeCount_0.enabled = false;
			CGameStage.Inst.uifightstage.Comp.BossBonusTimeCount_1.enabled = false;
		}

		else
		{
			Debug.LogError("CGameStage.Inst.uifightstage.Comp not found!");
		}
	}

    //------------------------------------------
	public void Run()
	{
		this.m_Switch = true;
	}

    //------------------------------------------
	public void Pause()
	{
		this.m_Switch = false;
	}
	
    //------------------------------------------
	public void Update()
	{
		if( m_Switch ){
			// If Run is called with TimeCount at zero, the very next Update finishes and hides the
			// digits.
			if( m_TimeCount > 0.0f ){
				m_TimeCount -= Time.deltaTime;

				// The cast binds before the division: 37.6 becomes 37, which gives 3 and 7. A
				// small negative remainder casts to 0 here and is clamped on the next frame.
				m_TimeCount_0 = (int)m_TimeCount / 10;
				m_TimeCount_1 = (int)m_TimeCount % 10;
			}
			else{
				m_TimeCount = 0.0f;
				m_TimeCount_0 = 0;
				m_TimeCount_1 = 0;
				m_Switch = false;
                m_Finish = true;
				// Only Hide is called here; showing the digits is left to the caller through Show.
				Hide();
			}
		}
	}
}
