using UnityEngine;

// time count down that only refer to a timer component,
// to show remaining time of time-limited invincible
public class CInvincibleTime
{
	// Use this for initialization
	public CInvincibleTime()
	{
	}
	
    public GameObject m_timeObj     = null;
    public GameObject m_timeFollowObj   = null;
    public UILabel m_timeLable      = null;

    private bool m_isOn     = false;

    // can only init while the game started!
    public void Init()
    {
        m_timeObj   = GameObject.Find("HUDFight/AnchorHPBar/Panel/InvincibleTime");
        if(m_timeObj == null)
        {
            Debug.LogError("Don't find HUDFight/AnchorHPBar/Panel/InvincibleTime");
            return;
        }

        // find from AnchorHPBar
        m_timeFollowObj   = GameObject.Find("HUDFight/AnchorHPBar/Panel/ActorHealthBar(Clone)");
        if(m_timeFollowObj == null)
        {
            Debug.LogError("Don't find HUDFight/AnchorHPBar/Panel/ActorHealthBar(Clone)");
            return;
        }

        m_timeLable = m_timeObj.GetComponent<UILabel>();

        
        // set time.parent dir and size and pos
        m_timeObj.transform.parent      = m_timeFollowObj.transform;

        Vector3 objSize                 = new Vector3(23f, 23f, 1f);
        m_timeObj.transform.localScale  = objSize;
        objSize.Set(0f, 18f, 0f);
        m_timeObj.transform.localPosition   = objSize;

        // set enabled for false
        m_timeLable.enabled = false;
    }

    public void Update()
    {
	    // Note: placement of UI.Update in gamestage should update after hero update!
		if(m_isOn)
		{
			// update value int second
            int second = (int)CGameStage.Inst.MainPlayer.m_InvincibleDuration;
            m_timeLable.text = second.ToString("d");
            
            // check for color
            if(CGameStage.Inst.MainPlayer.m_InvincibleDuration <= 5.9)
            {
                m_timeLable.color = Color.red;
            }
            
            if(CGameStage.Inst.MainPlayer.m_InvincibleDuration <= 0)
            {
                CGameStage.Inst.MainPlayer.m_InvincibleDuration = 0f;
                Disable();
            }
		}
	}

    public void Enable()
    {
        if(m_timeLable)
        {
            m_timeLable.enabled     = true;
            m_timeLable.color       = Color.white;
            
            m_isOn      = true;
        }
        else
        {
            Debug.LogWarning("InvincibleTime Not Init()!");
        }
    }
    
    public void Disable()
    {
        if(m_timeLable)
        {
            m_timeLable.enabled     = false;

            m_isOn      = false;
        }
        else
        {
            Debug.LogWarning("InvincibleTime Not Init()!");
        }
    }
}
