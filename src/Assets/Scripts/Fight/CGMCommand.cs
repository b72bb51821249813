using System;
using System.IO;
using UnityEngine;

public class CGMCommand
{
	public CGMCommand()
	{
	}

	public static void Init()
	{
		DebugConsole.RegisterCommand("money", 2, new DebugConsole.DebugCommand(CGMCommand.AddMoney));
		DebugConsole.RegisterCommand("hiarmor", 1, new DebugConsole.DebugCommand(CGMCommand.HighArmor));
		DebugConsole.RegisterCommand("diamond", 2, new DebugConsole.DebugCommand(CGMCommand.SetDiamond));
		DebugConsole.RegisterCommand("addebug", 1, new DebugConsole.DebugCommand(CGMCommand.ADDebug));
		DebugConsole.RegisterCommand("iapmoney", 0, new DebugConsole.DebugCommand(CGMCommand.DisplayPurchaseMoney));
		DebugConsole.RegisterCommand("cleariapmoney", 1, new DebugConsole.DebugCommand(CGMCommand.ClearPurchaseMoney));
		DebugConsole.RegisterCommand("firstname", 1, new DebugConsole.DebugCommand(CGMCommand.FirstName));
		DebugConsole.RegisterCommand("firstui", 1, new DebugConsole.DebugCommand(CGMCommand.FirstUI));
		DebugConsole.RegisterCommand("fps", 0, new DebugConsole.DebugCommand(CGMCommand.ShowFPS));
		DebugConsole.RegisterCommand("unlocklv", 2, new DebugConsole.DebugCommand(CGMCommand.UnlockLV));
		DebugConsole.RegisterCommand("upgrade", 2, new DebugConsole.DebugCommand(CGMCommand.Upgrade));
		DebugConsole.RegisterCommand("downgrade", 2, new DebugConsole.DebugCommand(CGMCommand.Downgrade));
		DebugConsole.RegisterCommand("transr", 0, new DebugConsole.DebugCommand(CGMCommand.ShowTransactionRecord));
		DebugConsole.RegisterCommand("ammo", 2, new DebugConsole.DebugCommand(CGMCommand.SetAmmo));
		DebugConsole.RegisterCommand("fbask", 1, new DebugConsole.DebugCommand(CGMCommand.FBAsk));
		DebugConsole.RegisterCommand("save", 2, new DebugConsole.DebugCommand(CGMCommand.Save));
		DebugConsole.RegisterCommand("load", 2, new DebugConsole.DebugCommand(CGMCommand.Load));
		DebugConsole.RegisterCommand("delsave", 2, new DebugConsole.DebugCommand(CGMCommand.DelSaveFile));
		DebugConsole.RegisterCommand("reset", 2, new DebugConsole.DebugCommand(CGMCommand.Reset));
		DebugConsole.RegisterCommand("cpout", 2, new DebugConsole.DebugCommand(CGMCommand.CopyOut));
		DebugConsole.RegisterCommand("cpin", 2, new DebugConsole.DebugCommand(CGMCommand.CopyIn));
		DebugConsole.RegisterCommand("ps", 0, new DebugConsole.DebugCommand(CGMCommand.PlayStory));
		DebugConsole.RegisterCommand("uuid", 0, new DebugConsole.DebugCommand(CGMCommand.Uuid));
		DebugConsole.RegisterCommand("firstiid", 0, new DebugConsole.DebugCommand(CGMCommand.FirstInviteID));
		DebugConsole.RegisterCommand("clsinvitetimes", 0, new DebugConsole.DebugCommand(CGMCommand.ClsInviteTimes));
		DebugConsole.RegisterGlobalCmd(new DebugConsole.GlobalCmdCallback(CGMCommand.GlobalCmdCallback));
	}

	private static string ClsInviteTimes(string[] args)
	{
		CGameApp.App.gameinfo.FirstGetInviteReward = 0;
		return string.Format("FirstGetInviteReward = {0}", CGameApp.App.gameinfo.FirstGetInviteReward);
	}

	private static string FirstInviteID(string[] args)
	{
		CGameApp.App.gameinfo.FirstInputInviteID = !CGameApp.App.gameinfo.FirstInputInviteID;
		return string.Format("FirstInputInviteID = {0}", CGameApp.App.gameinfo.FirstInputInviteID);
	}

	private static string Uuid(string[] args)
	{
		return string.Format("uuid: {0} ", SystemInfo.deviceUniqueIdentifier.ToString());
	}

	private static string PlayStory(string[] args)
	{
		int group = 0;
		int start = 0;
		if (args.Length == 1)
		{
			if (args[0] != string.Empty)
			{
				group = int.Parse(args[0]);
				if (group < 0)
				{
					group = 0;
				}
			}
		}
		else if (args.Length == 2)
		{
			if (args[0] != string.Empty)
			{
				group = int.Parse(args[0]);
				if (group < 0)
				{
					group = 0;
				}
			}
			if (args[1] != string.Empty)
			{
				start = int.Parse(args[1]);
				if (start < 0)
				{
					start = 0;
				}
			}
		}
		CGameStage.Inst.EndStoryStart();
		CGameApp.App.StoryScript.Play(group, start);
		return string.Format("play story {0} {1}", group, start);
	}

	private static string AddMoney(string[] args)
	{
		CGameInfo gameinfo = CGameApp.App.gameinfo;
		if (args.Length == 0)
		{
			return "command: money [num]";
		}
		int currentJobMoney = gameinfo.CurrentJobMoney;
		gameinfo.CurrentJobMoney = Mathf.Max(0, int.Parse(args[0]));
		int num = gameinfo.CurrentJobMoney - currentJobMoney;
		if (num > 0)
		{
			gameinfo.CurrentJobInfo.GetExpDev += num;
		}
		else
		{
			gameinfo.CurrentJobInfo.UseExpDev += Mathf.Abs(num);
		}
		gameinfo.Save();
		CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.All);
		return string.Format("set money {0}", gameinfo.CurrentJobMoney);
	}

	private static string HighArmor(string[] args)
	{
		CPlayerFightAttr.HighArmor = !CPlayerFightAttr.HighArmor;
		if (CPlayerFightAttr.HighArmor)
		{
			return "higharmor enable";
		}
		return "higharmor disable";
	}

	private static string SetDiamond(string[] args)
	{
		int num = 0;
		if (args.Length >= 1)
		{
			num = int.Parse(args[0]);
			if (num < 0)
			{
				num = 0;
			}
		}
		int diamond = CGameApp.App.gameinfo.Diamond;
		CGameApp.App.gameinfo.Diamond = num;
		int num2 = CGameApp.App.gameinfo.Diamond - diamond;
		if (num2 > 0)
		{
			CGameApp.App.gameinfo.GetDiamondDev += num2;
		}
		else
		{
			CGameApp.App.gameinfo.UseDiamondDev += -num2;
		}
		CGameApp.App.gameinfo.Save();
		CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.Diamond);
		return string.Format("set diamond {0}", num);
	}

	private static string ADDebug(string[] args)
	{
		CGameApp.App.ADDebug = !CGameApp.App.ADDebug;
		return string.Format("addebug {0}", CGameApp.App.ADDebug);
	}

	private static string DisplayPurchaseMoney(string[] args)
	{
		return string.Format("purchase {0}", CGameApp.App.gameinfo.PurchaseMoney);
	}

	private static string ClearPurchaseMoney(string[] args)
	{
		CGameApp.App.gameinfo.PurchaseMoney = 0f;
		CGameApp.App.gameinfo.Save();
		return "clear iap money record";
	}

	private static string FirstName(string[] args)
	{
		CGameApp.App.gameinfo.FirstInputPlayerName = !CGameApp.App.gameinfo.FirstInputPlayerName;
		return string.Format("FirstInputName = {0}", CGameApp.App.gameinfo.FirstInputPlayerName);
	}

	private static string FirstUI(string[] args)
	{
		CGameApp.App.gameinfo.FirstEnterUpgradeUI = !CGameApp.App.gameinfo.FirstEnterUpgradeUI;
		return string.Format("FirstEnterUpgradeUI = {0}", CGameApp.App.gameinfo.FirstEnterUpgradeUI);
	}

	private static string FBAsk(string[] args)
	{
		CGameApp.App.gameinfo.ScoreFacebookPostAsk = !CGameApp.App.gameinfo.ScoreFacebookPostAsk;
		return string.Format("ScoreFacebookPostAsk = {0}", CGameApp.App.gameinfo.ScoreFacebookPostAsk);
	}

	private static string ShowFPS(string[] args)
	{
		CGameApp.App.FPSEnabled = !CGameApp.App.FPSEnabled;
		return string.Format("fps enable {0}", CGameApp.App.FPSEnabled);
	}

	private static string UnlockLV(string[] args)
	{
		int num = CGlobal.m_MaxStageLevel;
		int num2 = CGlobal.m_MaxStageSubLevel;
		if (args.Length > 0)
		{
			num = int.Parse(args[0]);
		}
		if (args.Length > 1)
		{
			num2 = int.Parse(args[1]);
		}
		CGameApp.App.gameinfo.CurrentJobInfo.UnlockLevel = num;
		CGameApp.App.gameinfo.CurrentJobInfo.UnlockSubLevel = num2;
		return string.Format("levels of Job {0} is open to {1}-{2}", (int)CGameApp.App.gameinfo.CurrentJob, num, num2);
	}

	private static string Upgrade(string[] args)
	{
		CJobInfo currentJobInfo = CGameApp.App.gameinfo.CurrentJobInfo;
		for (int i = 2, num = 0; num <= i; num++)
		{
			currentJobInfo.m_SkillLevel[num] = CGlobal.GameInfoTable.MaxSkillLevel[num];
		}
		currentJobInfo.DefenseLevel = CGlobal.GameInfoTable.MaxDefenseLevel;
		currentJobInfo.HPLevel = CGlobal.GameInfoTable.MaxHPLevel;
		currentJobInfo.AmmoLevel = CGlobal.GameInfoTable.MaxAmmoLevel;
		for (int num = 0; num < (int)CFight.eSkillLvType.Num; num++)
		{
			ShopData shopData = CGlobal.ShopTable.GetData(CGameApp.App.gameinfo.CurrentJob, (CFight.eSkillLvType)num);
			if (shopData != null)
			{
				currentJobInfo.SetNewSkillLevel((CFight.eSkillLvType)num, shopData.Units.Length);
			}
		}
		CGameApp.App.gameinfo.Save();
		return "all upgrade ok";
	}

	private static string Downgrade(string[] args)
	{
		CJobInfo currentJobInfo = CGameApp.App.gameinfo.CurrentJobInfo;
		for (int i = 2, num = 0; num <= i; num++)
		{
			currentJobInfo.m_SkillLevel[num] = 1;
		}
		currentJobInfo.DefenseLevel = 1;
		currentJobInfo.HPLevel = 1;
		currentJobInfo.AmmoLevel = 1;
		for (int num = 0; num < (int)CFight.eSkillLvType.Num; num++)
		{
			ShopData shopData = CGlobal.ShopTable.GetData(CGameApp.App.gameinfo.CurrentJob, (CFight.eSkillLvType)num);
			if (shopData != null)
			{
				currentJobInfo.SetNewSkillLevel((CFight.eSkillLvType)num, 0);
			}
		}
		CGameApp.App.gameinfo.Save();
		return "all downgrade ok";
	}

	private static string ShowTransactionRecord(string[] args)
	{
		CIAP.Inst.ShowTransactionRecord();
		return string.Empty;
	}

	private static string SetAmmo(string[] args)
	{
		int ammo = 0;
		if (args.Length > 0)
		{
			ammo = int.Parse(args[0]);
		}
		CGameApp.App.gameinfo.CurrentJobInfo.Ammo = ammo;
		CGameApp.App.gameinfo.Save();
		return string.Format("ammo is {0}", CGameApp.App.gameinfo.CurrentJobInfo.Ammo);
	}

	private static string Reset(string[] args)
	{
		CGameApp.App.ResetGameInfo();
		return "reset ok";
	}

	private static string DelSaveFile(string[] args)
	{
		if (CGameInfo.DeleteSaveFile() < 0)
		{
			return "delete save file failed";
		}
		return "delete save file ok";
	}

	private static string Save(string[] args)
	{
		if (args.Length > 0)
		{
			CGameApp.App.gameinfo.Save(args[0]);
			return string.Format("save {0} ok", args[0]);
		}
		return "save [filename]";
	}

	private static string Load(string[] args)
	{
		if (args.Length <= 0)
		{
			return "load [filename]";
		}
		if (CGameApp.App.gameinfo.Load(args[0]))
		{
			return string.Format("load {0} ok", args[0]);
		}
		return string.Format("load {0} fail", args[0]);
	}

	private static string CopyOut(string[] args)
	{
		if (args.Length <= 0)
		{
			return "cpout filename";
		}
		string text = Application.persistentDataPath + "/" + args[0];
		string text2;
		if (Application.platform == RuntimePlatform.Android)
		{
			text2 = "/mnt/sdcard/tmp/" + args[0];
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string text3 = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			text3 = text3.Substring(0, text3.LastIndexOf('/')) + "/Documents/";
			text2 = text3 + args[0];
		}
		else
		{
			return "not support in this platform";
		}
		Debug.Log(string.Format("copy {0} to {1} ok", text, text2));
		File.Copy(text, text2, true);
		if (File.Exists(text2))
		{
			return string.Format("copy {0} to {1} ok", text, text2);
		}
		return string.Format("copy {0} to {1} fail", text, text2);
	}

	private static string CopyIn(string[] args)
	{
		if (args.Length <= 0)
		{
			return "cpin filename";
		}
		string text = Application.persistentDataPath + "/" + args[0];
		string text2 = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			text2 = "/mnt/sdcard/tmp/" + args[0];
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string text3 = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			text3 = text3.Substring(0, text3.LastIndexOf('/')) + "/Documents/";
			text2 = text3 + args[0];
		}
		else
		{
			return "not support in this platform";
		}
		File.Copy(text2, text, true);
		if (File.Exists(text))
		{
			return string.Format("copy {0} to {1} ok", text2, text);
		}
		return string.Format("copy {0} to {1} fail", text2, text);
	}

	private static bool GlobalCmdCallback(string cmd, int priority, params string[] args)
	{
		if (cmd == "close" || cmd == "clear")
		{
			return false;
		}
		CGameApp.App.gameinfo.SetGMCommandCount((CGMCommand.Priority)priority, CGameApp.App.gameinfo.GetGMCommandCount((CGMCommand.Priority)priority) + 1);
		return true;
	}

	public enum Priority
	{
		NORMAL,
		LV1,
		LV2,
		NUM
	}
}
