// Stand-in for the third-party in-game debug console (DebugConsole with watch variables WatchInt / WatchFloat), in
// the project's variant: commands registered with a priority, and a global hook that sees every command typed.
// Nothing is drawn, so its log and watch variables go nowhere; the host's `console <line>` command types a line
// through Execute.
using System.Collections.Generic;

public class DebugConsole
{
	public enum MessageTypes
	{
		Normal,
		Error,
	}

	public delegate string DebugCommand(params string[] args);
	public delegate bool GlobalCmdCallback(string cmd, int priority, params string[] args);

	private class Command
	{
		public DebugCommand m_Handler;
		public int m_Priority;
	}

	private static Dictionary<string, Command> m_Commands = new Dictionary<string, Command>();
	private static GlobalCmdCallback m_GlobalCmd = null;

	public static void RegisterCommand(string name, int priority, DebugCommand cmd)
	{
		Command command = new Command();
		command.m_Handler = cmd;
		command.m_Priority = priority;
		m_Commands[name] = command;
	}

	public static void RegisterGlobalCmd(GlobalCmdCallback cb)
	{
		m_GlobalCmd = cb;
	}

	public static void Log(string message)
	{
	}

	public static void Log(string message, MessageTypes type)
	{
	}

	public static void UnRegisterWatchVar(string name)
	{
	}

	// Runs a typed line "name arg1 arg2 ...": the global hook, then the command; returns the command's answer.
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return string.Empty;
		}
		string name = words[0];
		string[] args = new string[words.Length - 1];
		System.Array.Copy(words, 1, args, 0, args.Length);

		Command command;
		if (!m_Commands.TryGetValue(name, out command))
		{
			return string.Format("unknown command: {0}", name);
		}
		if (m_GlobalCmd != null)
		{
			m_GlobalCmd(name, command.m_Priority, args);
		}
		return command.m_Handler(args);
	}
}

public abstract class WatchVarBase
{
	protected string m_Name;

	protected WatchVarBase(string name)
	{
		m_Name = name;
	}

	public string Name
	{
		get { return m_Name; }
	}
}

public class WatchInt : WatchVarBase
{
	public int Value;

	public WatchInt(string name) : base(name)
	{
	}
}

public class WatchFloat : WatchVarBase
{
	public float Value;

	public WatchFloat(string name) : base(name)
	{
	}
}
