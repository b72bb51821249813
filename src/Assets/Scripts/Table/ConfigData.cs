/*
 * ScriptableObject asset holding string settings: per-platform review and social links, support
 * addresses, ranking and invite service URLs with separate debug variants, and picture URLs.
 */
using UnityEngine;

public class Config : ScriptableObject
{
	public string	URL_Comment_Android;
	public string	URL_Comment_iOS;
	
	public string	URL_Facebook;
	
	public string	SupportEmail_Android;
	public string	SupportEmail_iOS;
	
	public string	URL_Rank_Update;
	public string	URL_Rank_Show;
	public string	URL_Invite_Update;
	
	/// <summary>
	/// Debug counterparts of the three service URLs above; nothing in this class chooses between
	/// the two sets.
	/// </summary>
	public string	URL_Rank_UpdateDebug;
	public string	URL_Rank_ShowDebug;
	public string	URL_Invite_UpdateDebug;
	
	public string	URL_FB_Link_Android;
	public string	URL_FB_Link_iOS;
	
	public string	URL_FB_IAP_Pic;
	public string	URL_FB_BestScore_Pic;
	public string	URL_FB_ClearAll_Pic;
	public string	URL_FB_Invite_Pic;
}
