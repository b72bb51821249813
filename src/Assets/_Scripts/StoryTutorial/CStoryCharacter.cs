/*
 * A story character that sits on the player's Z layer, or one line further back, runs the player's
 * dash handling when it dashes, and hides that dash effect on leaving the dash pose.
 */
using UnityEngine;

public class CStoryCharacter : CCharacter
{
	protected override float _GetZLayerSetting(bool bFirstLine)
	{
		if(bFirstLine){
			return CGlobal.m_PCZ;
		}
		else{
			return CGlobal.m_PCZ + CGlobal.m_SecondLineOffset;
		}
	}

	/// <summary>
	/// Starts at -1; passed by ref so HandleDashTask can store the effect ID that is hidden later.
	/// </summary>
	int m_DashSfxID = -1;
	public void Dash(float dist, CFight.eJOB job)
	{

		base.Dash(dist);
		CPlayer.HandleDashTask(this, job, ref m_DashSfxID);
	}

	protected override void OnChangeStatePost(ePoseState origin_state , ePoseState target_state)
	{
	
		if (	origin_state == ePoseState.DASH
		   && target_state != ePoseState.DASH) 
		{
			ShowSfx( m_DashSfxID, false);
		}



	}


}
