/*
 * Registers debug-console commands that read or change saved game state, toggle runtime switches
 * and copy save files between app storage and a device folder. Each handler takes the console's
 * argument strings and returns the text echoed back. Numeric arguments go through int.Parse, so
 * non-numeric input throws instead of returning usage text. Handlers that change money, diamonds,
 * levels, ammo or the IAP total call gameinfo.Save themselves, while the flag toggles and UnlockLV
 * change only memory. GlobalCmdCallback counts every command except close and clear, per priority
 * level, in the game info.
 */
using System;
using System.IO;
using UnityEngine;

public class CGMCommand
{
	public CGMCommand()
	{
	}

	/// <summary>
	/// Until this runs, none of these words reach a handler here. Each registration pairs a command
	/// word with its handler and an integer (0, 1 or 2 here), and the global callback is installed
	/// last.
	/// </summary>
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

	/// <summary>
	/// Resets the counter to zero without saving, and the echo reads the value back.
	/// </summary>
	private static string ClsInviteTimes(string[] args)
	{
		CGameApp.App.gameinfo.FirstGetInviteReward = 0;
		return string.Format("FirstGetInviteReward = {0}", CGameApp.App.gameinfo.FirstGetInviteReward);
	}

	/// <summary>
	/// Flips the flag in memory only; no Save call follows here, and the same holds for the other
	/// toggle commands below.
	/// </summary>
	private static string FirstInviteID(string[] args)
	{
		CGameApp.App.gameinfo.FirstInputInviteID = !CGameApp.App.gameinfo.FirstInputInviteID;
		return string.Format("FirstInputInviteID = {0}", CGameApp.App.gameinfo.FirstInputInviteID);
	}

	/// <summary>
	/// Reports Unity's identifier for the running device.
	/// </summary>
	private static string Uuid(string[] args)
	{
		return string.Format("uuid: {0} ", SystemInfo.deviceUniqueIdentifier.ToString());
	}

	/// <summary>
	/// Takes an optional story group and start index, each floored at 0. With no arguments or more
	/// than two, both stay 0, and an empty string leaves its value at 0; for example, "ps 3 -1"
	/// plays group 3 from 0. CGameStage.EndStoryStart is called before the script plays.
	/// </summary>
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

	/// <summary>
	/// Sets rather than adds: the argument, floored at 0, replaces the current job's money, and the
	/// difference goes to the gain or use tally. For example, with 300 held, "money 500" adds 200
	/// to GetExpDev and "money 100" adds 200 to UseExpDev; an unchanged value adds 0 to UseExpDev.
	/// </summary>
	private static string AddMoney(string[] args)
	{
		CGameInfo gameinfo = CGameApp.App.gameinfo;
		if (args.Length == 0)
		{
			return "command: money [num]";
		}
		int currentJobMoney = gameinfo.CurrentJobMoney;
		gameinfo.CurrentJobMoney = Mathf.Max(0, int.Parse(args[0]));
		int change = gameinfo.CurrentJobMoney - currentJobMoney;
		if (change > 0)
		{
			gameinfo.CurrentJobInfo.GetExpDev += change;
		}
		else
		{
			gameinfo.CurrentJobInfo.UseExpDev += Mathf.Abs(change);
		}
		// Persists the new total and tallies, then refreshes every UI value.
		gameinfo.Save();
		CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.All);
		return string.Format("set money {0}", gameinfo.CurrentJobMoney);
	}

	/// <summary>
	/// Toggles the static switch that makes CPlayerFightAttr.Defense return 9999999; the switch is
	/// not saved.
	/// </summary>
	private static string HighArmor(string[] args)
	{
		CPlayerFightAttr.HighArmor = !CPlayerFightAttr.HighArmor;
		if (CPlayerFightAttr.HighArmor)
		{
			return "higharmor enable";
		}
		return "higharmor disable";
	}

	/// <summary>
	/// With no argument the diamonds become 0, and negatives are also floored at 0. The change is
	/// tallied as in AddMoney; for example, going from 50 to 20 adds 30 to UseDiamondDev. Only the
	/// diamond UI value is refreshed.
	/// </summary>
	private static string SetDiamond(string[] args)
	{
		int diamond = 0;
		if (args.Length >= 1)
		{
			diamond = int.Parse(args[0]);
			if (diamond < 0)
			{
				diamond = 0;
			}
		}
		int oldDiamond = CGameApp.App.gameinfo.Diamond;
		CGameApp.App.gameinfo.Diamond = diamond;
		int change = CGameApp.App.gameinfo.Diamond - oldDiamond;
		if (change > 0)
		{
			CGameApp.App.gameinfo.GetDiamondDev += change;
		}
		else
		{
			CGameApp.App.gameinfo.UseDiamondDev += -change;
		}
		CGameApp.App.gameinfo.Save();
		CGameApp.App.UpdateUIValue(UIAttrComponent.eValue.Diamond);
		return string.Format("set diamond {0}", diamond);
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

	/// <summary>
	/// Defaults to the global maximum stage and sub-stage when arguments are missing; the values
	/// are stored as given, with no range check and no save.
	/// </summary>
	private static string UnlockLV(string[] args)
	{
		int level = CGlobal.m_MaxStageLevel;
		int subLevel = CGlobal.m_MaxStageSubLevel;
		if (args.Length > 0)
		{
			level = int.Parse(args[0]);
		}
		if (args.Length > 1)
		{
			subLevel = int.Parse(args[1]);
		}
		CGameApp.App.gameinfo.CurrentJobInfo.UnlockLevel = level;
		CGameApp.App.gameinfo.CurrentJobInfo.UnlockSubLevel = subLevel;
		return string.Format("levels of Job {0} is open to {1}-{2}", (int)CGameApp.App.gameinfo.CurrentJob, level, subLevel);
	}

	/// <summary>
	/// Raises the three attack skill levels (indexes 0 to 2) and the defense, HP and ammo levels to
	/// their table maxima. Each shop-listed skill-level type goes to its unit count, the highest
	/// level that the shop lookups in CPlayerFightAttr accept. Types without shop data are left
	/// unchanged.
	/// </summary>
	private static string Upgrade(string[] args)
	{
		CJobInfo currentJobInfo = CGameApp.App.gameinfo.CurrentJobInfo;
		for (int i = 0; i <= 2; i++)
		{
			currentJobInfo.m_SkillLevel[i] = CGlobal.GameInfoTable.MaxSkillLevel[i];
		}
		currentJobInfo.DefenseLevel = CGlobal.GameInfoTable.MaxDefenseLevel;
		currentJobInfo.HPLevel = CGlobal.GameInfoTable.MaxHPLevel;
		currentJobInfo.AmmoLevel = CGlobal.GameInfoTable.MaxAmmoLevel;
		for (int i = 0; i < (int)CFight.eSkillLvType.Num; i++)
		{
			ShopData shopData = CGlobal.ShopTable.GetData(CGameApp.App.gameinfo.CurrentJob, (CFight.eSkillLvType)i);
			if (shopData != null)
			{
				currentJobInfo.SetNewSkillLevel((CFight.eSkillLvType)i, shopData.Units.Length);
			}
		}
		CGameApp.App.gameinfo.Save();
		return "all upgrade ok";
	}

	/// <summary>
	/// Mirrors Upgrade. Base levels go to 1, the lowest that level-table indexing at level - 1
	/// accepts, and shop skill levels go to 0, which the level checks treat as not bought.
	/// </summary>
	private static string Downgrade(string[] args)
	{
		CJobInfo currentJobInfo = CGameApp.App.gameinfo.CurrentJobInfo;
		for (int i = 0; i <= 2; i++)
		{
			currentJobInfo.m_SkillLevel[i] = 1;
		}
		currentJobInfo.DefenseLevel = 1;
		currentJobInfo.HPLevel = 1;
		currentJobInfo.AmmoLevel = 1;
		for (int i = 0; i < (int)CFight.eSkillLvType.Num; i++)
		{
			ShopData shopData = CGlobal.ShopTable.GetData(CGameApp.App.gameinfo.CurrentJob, (CFight.eSkillLvType)i);
			if (shopData != null)
			{
				currentJobInfo.SetNewSkillLevel((CFight.eSkillLvType)i, 0);
			}
		}
		CGameApp.App.gameinfo.Save();
		return "all downgrade ok";
	}

	/// <summary>
	/// The output comes from CIAP itself, so the console echo is empty.
	/// </summary>
	private static string ShowTransactionRecord(string[] args)
	{
		CIAP.Inst.ShowTransactionRecord();
		return string.Empty;
	}

	/// <summary>
	/// Writes the job's ammo directly, so unlike CPlayerFightAttr.AmmoNum a negative argument is
	/// stored as is; no argument gives 0.
	/// </summary>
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

	/// <summary>
	/// A negative result from DeleteSaveFile is reported as a failure.
	/// </summary>
	private static string DelSaveFile(string[] args)
	{
		if (CGameInfo.DeleteSaveFile() < 0)
		{
			return "delete save file failed";
		}
		return "delete save file ok";
	}

	/// <summary>
	/// The first argument names the file passed to gameinfo.Save; without one, only usage text is
	/// returned.
	/// </summary>
	private static string Save(string[] args)
	{
		if (args.Length > 0)
		{
			CGameApp.App.gameinfo.Save(args[0]);
			return string.Format("save {0} ok", args[0]);
		}
		return "save [filename]";
	}

	/// <summary>
	/// Reports ok or fail from the bool that gameinfo.Load returns.
	/// </summary>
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

	/// <summary>
	/// Copies a file from persistent storage to a shared folder, overwriting any existing copy;
	/// platforms other than Android and iOS get only a notice. File.Copy throws when the source or
	/// the target folder is missing, so those cases raise an exception rather than return the fail
	/// text.
	/// </summary>
	private static string CopyOut(string[] args)
	{
		if (args.Length <= 0)
		{
			return "cpout filename";
		}
		string savePath = Application.persistentDataPath + "/" + args[0];
		string externalPath;
		if (Application.platform == RuntimePlatform.Android)
		{
			externalPath = "/mnt/sdcard/tmp/" + args[0];
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Drops the last five characters of dataPath, cuts back to the previous '/', and
			// appends "/Documents/"; for example, "/x/y/z/abcd" becomes "/x/y/Documents/".
			string documentsPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			documentsPath = documentsPath.Substring(0, documentsPath.LastIndexOf('/')) + "/Documents/";
			externalPath = documentsPath + args[0];
		}
		else
		{
			return "not support in this platform";
		}
		Debug.Log(string.Format("copy {0} to {1} ok", savePath, externalPath));
		File.Copy(savePath, externalPath, true);
		if (File.Exists(externalPath))
		{
			return string.Format("copy {0} to {1} ok", savePath, externalPath);
		}
		return string.Format("copy {0} to {1} fail", savePath, externalPath);
	}

	/// <summary>
	/// Reverse of CopyOut: brings a file from the same shared folder into persistent storage,
	/// overwriting the saved copy.
	/// </summary>
	private static string CopyIn(string[] args)
	{
		if (args.Length <= 0)
		{
			return "cpin filename";
		}
		string savePath = Application.persistentDataPath + "/" + args[0];
		string externalPath = string.Empty;
		if (Application.platform == RuntimePlatform.Android)
		{
			externalPath = "/mnt/sdcard/tmp/" + args[0];
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string documentsPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			documentsPath = documentsPath.Substring(0, documentsPath.LastIndexOf('/')) + "/Documents/";
			externalPath = documentsPath + args[0];
		}
		else
		{
			return "not support in this platform";
		}
		File.Copy(externalPath, savePath, true);
		if (File.Exists(savePath))
		{
			return string.Format("copy {0} to {1} ok", externalPath, savePath);
		}
		return string.Format("copy {0} to {1} fail", externalPath, savePath);
	}

	/// <summary>
	/// Skips close and clear. For any other command it increments the game info's counter for the
	/// given priority, cast straight to Priority, and returns true.
	/// </summary>
	private static bool GlobalCmdCallback(string cmd, int priority, params string[] args)
	{
		if (cmd == "close" || cmd == "clear")
		{
			return false;
		}
		CGameApp.App.gameinfo.SetGMCommandCount((CGMCommand.Priority)priority, CGameApp.App.gameinfo.GetGMCommandCount((CGMCommand.Priority)priority) + 1);
		return true;
	}

	/// <summary>
	/// NUM follows the real levels and equals their count, 3.
	/// </summary>
	public enum Priority
	{
		NORMAL,
		LV1,
		LV2,
		NUM
	}
}
