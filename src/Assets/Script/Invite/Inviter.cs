/*
 * Talks to the invite server for the player identified by the game info's Name and RankID. It can
 * fetch the invite ID the server already holds, register a candidate ID, redeem an ID the player
 * typed, and claim the daily diamond. Each request is a coroutine that posts a form to the same
 * update URL, told apart by its querykey field, with RankID's 16 bytes as binary data; it then
 * reads the row element of the XML reply. GetInviteID and UpdateInviteID set IsUpdateInviteID and
 * IsDBCheckDone for callers to poll, and fill the invite stage's labels when InviteStage is set.
 * Start must have run first, because every request reads m_Info.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;

public class Inviter : MonoBehaviour {
	/// <summary>
	/// Set from outside; while it is null, the get and update replies only change the flags and
	/// nothing is shown.
	/// </summary>
	CUIStageInvite		m_InviteStage = null;
	public CUIStageInvite				InviteStage { get { return m_InviteStage; } set { m_InviteStage = value; } }
	
	CGameInfo m_Info = null;
	
	/// <summary>
	/// Candidate invite ID sent by UpdateInviteID: first eight characters of RankID's string form,
	/// later a rotated hex value.
	/// </summary>
	string m_InviteID = null;

	/// <summary>
	/// True once the server reports an invite ID for this player, or once InputInviteID gets any
	/// row back.
	/// </summary>
	bool m_IsUpdateInviteID = false;
	public bool IsUpdateInviteID { get { return m_IsUpdateInviteID; } set { m_IsUpdateInviteID = value; } }

	/// <summary>
	/// Counts the server's refusals of a candidate; it is also the start index of the next
	/// eight-character window.
	/// </summary>
	int m_UpdateInviteIDCount = 0;

	/// <summary>
	/// Set on every row reply, so callers can tell a finished check from one still running; a
	/// request error leaves it as it was.
	/// </summary>
	bool m_IsDBCheckDone = false;
	public bool IsDBCheckDone { get { return m_IsDBCheckDone; } set { m_IsDBCheckDone = value; } }

	readonly bool		m_bDebug = false;
	
	WWW			m_QueryWWW = null;
	string		m_Str;	
	int			update = 0;

	// Use this for initialization
	IEnumerator Start () 
	{
		// Cached once here; the requests read Name and RankID from it when they are sent.
		m_Info = CGameApp.App.gameinfo;

		m_InviteID = GetInviteIDFromUUID(0);
		return null;
	}

	/// <summary>
	/// Takes eight characters of RankID's string form, starting at startIndex and clamping the
	/// start so the window never runs past the end. For a 36-character string, any start above 28
	/// becomes 28.
	/// </summary>
	string GetInviteIDFromUUID(int startIndex)
	{
		if( startIndex > (m_Info.RankID.ToString().Length - 8) )
		{
			startIndex = m_Info.RankID.ToString().Length - 8;
			Debug.Log(startIndex);
		}

		return m_Info.RankID.ToString().Substring(startIndex, 8);
	}

	/// <summary>
	/// Rotates the 32-bit value held as a hex string left by one bit, so the top bit comes back in
	/// at the bottom. Example: "80000001" becomes 0x00000003 and is written back as "3", because
	/// the hex output has no leading zeros.
	/// </summary>
	void ROL(ref string rolvalue)
	{
		int value = System.Convert.ToInt32(rolvalue, 16);

        // Masking with a long keeps the top bit as 0x80000000. Cast back to int and shifted right
        // 31 places, it sign-extends to -1, so the AND with 1 leaves just the carried bit.
        int tempSign = (int)(0x80000000L & value);
        tempSign >>= 31;
        tempSign &= 1;
        value <<= 1;
        value |= tempSign;

		rolvalue = System.Convert.ToString(value, 16);
		Debug.Log(m_UpdateInviteIDCount);
		Debug.Log(rolvalue);
	}
	
	/// <summary>
	/// Asks the server which invite ID it already holds. An empty inviteid means none yet, so
	/// IsUpdateInviteID goes false; otherwise the ID and its use count go to the stage. A missing
	/// inviteidtimes converts to 0.
	/// </summary>
	public IEnumerator GetInviteID() {
		WWWForm		form = new WWWForm();
        MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		
		form.AddField("querykey", "QUERY_KEY;get");
		form.AddField("name", m_Info.Name);
		bw.Write(m_Info.RankID.ToByteArray(), 0, 16);
		form.AddBinaryData( "getdata", ms.ToArray() );
		string updateurl = null;
		if( m_bDebug )
		{
			updateurl = CGlobal.ConfigTable.URL_Invite_UpdateDebug;
		}
		else {
			updateurl = CGlobal.ConfigTable.URL_Invite_Update;
		}
		WWW		UpdateWWW = new WWW( updateurl, form );
		yield return UpdateWWW;

		if( m_bDebug )
		{
			Debug.Log(String.Format("UpdateWWW.text={0}\n", UpdateWWW.text));
		}
		
		// On a network error neither flag changes and the stage is left alone.
		if ( UpdateWWW.error != null ) {
			Debug.Log(UpdateWWW.error);
		} else {
			XmlReader reader = XmlReader.Create(new StringReader(UpdateWWW.text));
			while ( reader.Read() ) {
				if ( reader.NodeType != XmlNodeType.Element ) {
					continue;
				}
				
				if ( reader.LocalName == "row" ) {
					string id = reader["inviteid"];
					int times = Convert.ToInt32(reader["inviteidtimes"]);
					if( id == string.Empty )
					{
						m_IsUpdateInviteID = false;
						m_IsDBCheckDone = true;

						if( m_InviteStage != null )
						{
							m_InviteStage.InviteComp.YourInviteID.text = string.Empty;
						}
					}
					else {

						if( m_InviteStage != null )
						{
							m_InviteStage.InviteComp.YourInviteID.text = id;
							m_InviteStage.InviteComp.InviteIDTimes = times;
						}

						m_IsUpdateInviteID = true;
						m_IsDBCheckDone = true;
					}
				} else if ( reader.LocalName == "errorcode" ) {
				}
			}
		}
	}

	/// <summary>
	/// Platform code sent to the server: 2 for the iPhone player, 1 for Android, 0 for any other
	/// platform.
	/// </summary>
	private int _GetDeviceID()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ) {
			return 2;
		} else if ( Application.platform == RuntimePlatform.Android ) {
			return 1;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Offers m_InviteID to the server as this player's invite ID. A non-empty row ID means it was
	/// taken or already set. An empty one means it was refused, and the next candidate is prepared
	/// here so the next call tries a different value.
	/// </summary>
	public IEnumerator UpdateInviteID() {
		++update;
		WWWForm		form = new WWWForm();
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);

		form.AddField("querykey", "QUERY_KEY;");
		form.AddField("name", m_Info.Name);
		form.AddField("inviteid", m_InviteID);
		form.AddField("deviceid", _GetDeviceID());
		bw.Write(m_Info.RankID.ToByteArray(), 0, 16);
		form.AddBinaryData( "invitedata", ms.ToArray() );
		string updateurl = null;
		if( m_bDebug )
		{
			updateurl = CGlobal.ConfigTable.URL_Invite_UpdateDebug;
		}
		else {
			updateurl = CGlobal.ConfigTable.URL_Invite_Update;
		}
		WWW		UpdateWWW = new WWW( updateurl, form );
		yield return UpdateWWW;

		if( m_bDebug )
		{
			Debug.Log(String.Format("UpdateWWW.text={0}\n", UpdateWWW.text));
		}
		
		if ( UpdateWWW.error != null ) {
			Debug.Log(UpdateWWW.error);
		} else {
			XmlReader reader = XmlReader.Create(new StringReader(UpdateWWW.text));
			while ( reader.Read() ) {
				if ( reader.NodeType != XmlNodeType.Element ) {
					continue;
				}
				
				if ( reader.LocalName == "row" ) 
				{
					string id = reader["inviteid"];
					int times = Convert.ToInt32(reader["inviteidtimes"]);
					if( id == string.Empty )
					{
						if( m_InviteStage != null )
						{
							m_InviteStage.InviteComp.YourInviteID.text = string.Empty;
						}

						// The first 28 refusals slide the eight-character window one step along
						// the RankID string: count 1 takes characters 1 to 8, count 2 takes 2 to
						// 9. After that, each refusal rotates the current candidate's bits
						// instead.
						if( m_UpdateInviteIDCount >= 28 )
						{
							ROL(ref m_InviteID);
						}
						else {
							++m_UpdateInviteIDCount;
							m_InviteID = GetInviteIDFromUUID( m_UpdateInviteIDCount );
						}

						m_IsUpdateInviteID = false;
						m_IsDBCheckDone = true;
					}
					else {

						if( m_InviteStage != null )
						{
							m_InviteStage.InviteComp.YourInviteID.text = id;
							m_InviteStage.InviteComp.InviteIDTimes = times;
						}

						m_IsUpdateInviteID = true;
						m_IsDBCheckDone = true;
					}
				} else if ( reader.LocalName == "errorcode" ) {
				}
			}
		}
	}
	
	/// <summary>
	/// Redeems an invite ID typed by the player, and both outcomes mark the invite step done. A
	/// non-empty row ID means success: 10 diamonds are added through the invite stage, and
	/// FirstInputInviteID is cleared and saved.
	/// </summary>
	public IEnumerator InputInviteID(string inputid) {
		WWWForm		form = new WWWForm();
        MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);

		form.AddField("querykey", "QUERY_KEY;input");
		form.AddField("name", m_Info.Name);
		form.AddField("inputinviteid", inputid);
		bw.Write(m_Info.RankID.ToByteArray(), 0, 16);
		form.AddBinaryData( "inputdata", ms.ToArray() );
		string updateurl = null;
		if( m_bDebug )
		{
			updateurl = CGlobal.ConfigTable.URL_Invite_UpdateDebug;
		}
		else {
			updateurl = CGlobal.ConfigTable.URL_Invite_Update;
		}
		WWW		UpdateWWW = new WWW( updateurl, form );
		yield return UpdateWWW;

		if( m_bDebug )
		{
			Debug.Log(String.Format("UpdateWWW.text={0}\n", UpdateWWW.text));
		}
		
		if ( UpdateWWW.error != null ) {
			Debug.Log(UpdateWWW.error);
		} else {
			XmlReader reader = XmlReader.Create(new StringReader(UpdateWWW.text));
			while ( reader.Read() ) {
				if ( reader.NodeType != XmlNodeType.Element ) {
					continue;
				}
				
				if ( reader.LocalName == "row" ) 
				{
					string id = reader["inviteid"];
					if( id == string.Empty )
					{
						m_IsUpdateInviteID = true;//already input invite id
						m_IsDBCheckDone = true;

						_ShowInfo(CGlobal.GetStringValue("invite_input_fail"));
					}
					else {

						m_IsUpdateInviteID = true;//already input invite id
						m_IsDBCheckDone = true;

						CGameApp.App.Inviter.InviteStage.UpdateDiamonValue(10);

						CGameApp.App.gameinfo.FirstInputInviteID = false;
						CGameApp.App.gameinfo.Save();

						_ShowInfo(string.Format(CGlobal.GetStringValue("invite_input_success"), 10));
					}
				} else if ( reader.LocalName == "errorcode" ) {
				}
			}
		}
	}

	/// <summary>
	/// Opens an OK-only dialog with the given text; its OK handler does nothing.
	/// </summary>
	public void _ShowInfo( string infoString )
	{
		CDialogSet set = new CDialogSet( CDialogSet.eType.OK );
		set.OnOK = _OnOK;
		set.Text = infoString;
		CGameApp.App.OpenDialog( set );
	}
	
	private void _OnOK(CDialogHandler handler) {
		// do nothing
	}

	/// <summary>
	/// Claims the daily diamond. A dailyreward of 1 grants it; any other value shows the
	/// daily_received message. A network error or an errorcode element goes to _DailyRewardFail
	/// instead.
	/// </summary>
	public IEnumerator DailyReward()
	{
		WWWForm		form = new WWWForm();
        MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);

		form.AddField("querykey", "QUERY_KEY;daily");
		form.AddField("name", m_Info.Name);
		form.AddField("deviceid", _GetDeviceID());
		bw.Write(m_Info.RankID.ToByteArray(), 0, 16);
		form.AddBinaryData( "dailydata", ms.ToArray() );
		string updateurl = null;
		if( m_bDebug )
		{
			updateurl = CGlobal.ConfigTable.URL_Invite_UpdateDebug;
		}
		else {
			updateurl = CGlobal.ConfigTable.URL_Invite_Update;
		}
		WWW		UpdateWWW = new WWW( updateurl, form );
		yield return UpdateWWW;
		if( m_bDebug )
		{
			Debug.Log(String.Format("UpdateWWW.text={0}\n", UpdateWWW.text));
		}
		
		if ( UpdateWWW.error != null ) {
			Debug.Log(UpdateWWW.error);
			_DailyRewardFail();
		} else {
			XmlReader reader = XmlReader.Create(new StringReader(UpdateWWW.text));
			while ( reader.Read() ) {
				if ( reader.NodeType != XmlNodeType.Element ) {
					continue;
				}
				
				if ( reader.LocalName == "row" ) 
				{
					int dailyreward = Convert.ToInt32(reader["dailyreward"]);

					// the shop may have been left while the request ran: the diamond is given all the same
					CUIStageIAP stage = CGameApp.App.gameui.currentstage as CUIStageIAP;
					if( stage != null )
					{
						stage.EnableWaiting(false);
					}
					if( dailyreward == 1 )
					{
						if( stage != null )
						{
							stage.UpdateDiamonValue(1);
						}
						else {
							CGameApp.App.gameinfo.Diamond += 1;
						}
						// Saved after either way of adding the diamond, so the grant is stored.
						CGameApp.App.gameinfo.Save();
						CUIUtil._ShowInfo(string.Format(CGlobal.GetStringValue("daily_success_msg"), 1));
					}
					else {
						CUIUtil._ShowInfo( CGlobal.GetStringValue("daily_received") );
					}

				} else if ( reader.LocalName == "errorcode" ) {
					_DailyRewardFail();
				}
			}
		}
	}

	// the daily reward request failed: the waiting ends and the player is told, as when it times out
	void _DailyRewardFail()
	{
		CUIStageIAP stage = CGameApp.App.gameui.currentstage as CUIStageIAP;
		if( stage != null )
		{
			stage.EnableWaiting(false);
		}
		CUIUtil._ShowInfo( CGlobal.GetStringValue("timeout") );
	}

	void Update () {
		
	}
	
	/// <summary>
	/// Started by name so that CancelUpdateInvite's stop by name can reach it; the same holds for
	/// each Ask and Cancel pair below.
	/// </summary>
	public void AskUpdateInvite() {
		StartCoroutine("UpdateInviteID");
	}
	
	public void CancelUpdateInvite() {
		StopCoroutine("UpdateInviteID");
	}
	
	public void AskGetInviteID() {
		StartCoroutine("GetInviteID");
	}
	
	public void CancelGetInviteID() {
		StopCoroutine("GetInviteID");
	}
	
	public void AskInputInviteID(string inputid) {
		StartCoroutine("InputInviteID", inputid);
	}
	
	public void CancelInputInviteID() {
		StopCoroutine("InputInviteID");
	}
	
	public void AskDailyReward() {
		StartCoroutine("DailyReward");
	}
	
	public void CancelDailyReward() {
		StopCoroutine("DailyReward");
	}
}
