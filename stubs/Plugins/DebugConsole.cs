// Stand-in for the third-party in-game debug console (DebugConsole with watch variables WatchInt / WatchFloat), in
// the project's variant: commands registered with a priority, and a global hook that sees every command typed.
// Nothing is drawn; the host's `console <line>` command types a line through Execute.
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
	private static Dictionary<string, WatchVarBase> m_WatchVars = new Dictionary<string, WatchVarBase>();
	private static List<string> m_Messages = new List<string>();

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
		Log(message, MessageTypes.Normal);
	}

	public static void Log(string message, MessageTypes type)
	{
		m_Messages.Add(type == MessageTypes.Error ? "error: " + message : message);
	}

	public static void RegisterWatchVar(WatchVarBase watchVar)
	{
		m_WatchVars[watchVar.Name] = watchVar;
	}

	public static void UnRegisterWatchVar(string name)
	{
		m_WatchVars.Remove(name);
	}

	// Runs a typed line "name arg1 arg2 ...": the global hook, then the command; logs the answer and returns it.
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
		Log("> " + line);

		Command command;
		if (!m_Commands.TryGetValue(name, out command))
		{
			string error = string.Format("unknown command: {0}", name);
			Log(error, MessageTypes.Error);
			return error;
		}
		if (m_GlobalCmd != null)
		{
			m_GlobalCmd(name, command.m_Priority, args);
		}
		string answer = command.m_Handler(args);
		Log(answer);
		return answer;
	}
}

public abstract class WatchVarBase
{
	protected string m_Name;

	protected WatchVarBase(string name)
	{
		m_Name = name;
		DebugConsole.RegisterWatchVar(this);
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
