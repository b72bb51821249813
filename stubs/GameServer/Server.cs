// Stand-in for the game's ranking / invite / daily-reward server (the real one can't be had).
// A plain HTTP server on 127.0.0.1 that keeps what the game posts in memory and answers from it,
// in the forms and XML that Ranking.cs and Inviter.cs build and read:
//   POST /rank/update   (Config.URL_Rank_Update)   multipart: querykey, buildno1..3, name, data (binary record)
//   POST /rank/show     (Config.URL_Rank_Show)     form: querykey, buildno1..3, leveltype, page, rownum, In24H
//   POST /invite/update (Config.URL_Invite_Update) multipart, told apart by the querykey suffix:
//        "QUERY_KEY;get" (getdata), "QUERY_KEY;" register (inviteid, invitedata),
//        "QUERY_KEY;input" (inputinviteid, inputdata), "QUERY_KEY;daily" (dailydata)
// Players are known by the 16-byte RankID at the head of the binary part.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace GameServer
{
	public class Server
	{
		// rank categories: 0 = all stages, 1..5 = one stage (CGlobal.m_MaxStageLevel)
		const int MaxStageLevel = 5;

		class Score
		{
			public Player Owner;
			public int Job;
			public int Level;
			public int Star;
			public int Points;
			public DateTime Time;	// when the score was last changed
		}

		class Player
		{
			public string Name = string.Empty;
			public List<Score> Scores = new List<Score>();
			public string InviteID;			// null until registered
			public int InviteTimes;			// how many players entered it
			public bool InputInviteID;		// has entered a friend's ID
			public DateTime DailyDate = DateTime.MinValue;
		}

		HttpListener m_Listener;
		Thread m_Thread;
		Dictionary<Guid, Player> m_Players = new Dictionary<Guid, Player>();
		Dictionary<string, Player> m_InviteOwners = new Dictionary<string, Player>(StringComparer.OrdinalIgnoreCase);

		// Starts listening on 127.0.0.1:port (0 = a free port); returns the bound port.
		public int Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			m_Listener = new HttpListener();
			m_Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			m_Listener.Start();
			m_Thread = new Thread(_Loop);
			m_Thread.IsBackground = true;
			m_Thread.Start();
			return port;
		}

		public void Stop()
		{
			if (m_Listener == null)
			{
				return;
			}
			m_Listener.Close();
			m_Thread.Join();
			m_Listener = null;
		}

		void _Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = m_Listener.GetContext();
				}
				catch (Exception)
				{
					return;	// closed
				}
				_Handle(context);
			}
		}

		void _Handle(HttpListenerContext context)
		{
			int status = 200;
			string text;
			try
			{
				Dictionary<string, byte[]> form = _ReadForm(context.Request);
				switch (context.Request.Url.AbsolutePath)
				{
				case "/rank/update":
					text = _RankUpdate(form);
					break;
				case "/rank/show":
					text = _RankShow(form);
					break;
				case "/invite/update":
					text = _Invite(form);
					break;
				default:
					status = 404;
					text = "not found";
					break;
				}
			}
			catch (Exception e)
			{
				status = 400;
				text = e.Message;
				Console.Error.WriteLine("GameServer: {0} {1}", context.Request.Url.AbsolutePath, e.Message);
			}
			byte[] body = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = (status == 200) ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		// ---- rank ----

		string _RankUpdate(Dictionary<string, byte[]> form)
		{
			byte[] data = _Field(form, "data");
			Player player = _GetPlayer(data, form);
			DateTime now = DateTime.Now;

			// RankID, device id, then per job: job, levelcount, (level, star, score) x levelcount.
			// What follows (telemetry) is not read.
			BinaryReader br = new BinaryReader(new MemoryStream(data, 16, data.Length - 16));
			br.ReadInt32();
			int jobnum = br.ReadInt32();
			List<Score> scores = new List<Score>();
			for (int j = 0; j < jobnum; ++j)
			{
				int job = br.ReadInt32();
				int levelcount = br.ReadInt32();
				for (int i = 0; i < levelcount; ++i)
				{
					Score score = new Score();
					score.Owner = player;
					score.Job = job;
					score.Level = br.ReadInt32();
					score.Star = br.ReadInt32();
					score.Points = br.ReadInt32();
					score.Time = now;
					Score old = player.Scores.Find(s => s.Job == score.Job && s.Level == score.Level);
					if (old != null && old.Points == score.Points)
					{
						score.Time = old.Time;
					}
					scores.Add(score);
				}
			}
			player.Scores = scores;

			// the player's own place in each category, all-time and last 24 h
			XElement root = new XElement("rank");
			for (int in24h = 0; in24h <= 1; ++in24h)
			{
				for (int type = 0; type <= MaxStageLevel; ++type)
				{
					List<Score> list = _Category(type, in24h == 1, now);
					int index = list.FindIndex(s => s.Owner == player);
					if (index < 0)
					{
						continue;
					}
					Score own = list[index];
					root.Add(new XElement("row",
						new XAttribute("type", type),
						new XAttribute("in24h", in24h),
						new XAttribute("orderid", index + 1),
						new XAttribute("level", own.Level),
						new XAttribute("job", own.Job),
						new XAttribute("score", own.Points),
						new XAttribute("star", own.Star)));
				}
			}
			root.Add(new XElement("info", new XAttribute("data", string.Format("{0} scores", scores.Count))));
			return root.ToString(SaveOptions.DisableFormatting);
		}

		string _RankShow(Dictionary<string, byte[]> form)
		{
			int leveltype = _IntField(form, "leveltype");
			int page = _IntField(form, "page");
			int rownum = Math.Max(1, _IntField(form, "rownum"));
			bool in24h = _IntField(form, "In24H") == 1;

			List<Score> list = _Category(leveltype, in24h, DateTime.Now);
			int totalpage = Math.Max(1, (list.Count + rownum - 1) / rownum);
			page = Math.Min(Math.Max(page, 1), totalpage);

			XElement root = new XElement("rank");
			for (int i = (page - 1) * rownum; i < list.Count && i < page * rownum; ++i)
			{
				root.Add(new XElement("row",
					new XAttribute("name", list[i].Owner.Name),
					new XAttribute("orderid", i + 1),
					new XAttribute("level", list[i].Level),
					new XAttribute("job", list[i].Job),
					new XAttribute("score", list[i].Points),
					new XAttribute("star", list[i].Star)));
			}
			root.Add(new XElement("info", new XAttribute("totalpage", totalpage), new XAttribute("page", page)));
			return root.ToString(SaveOptions.DisableFormatting);
		}

		// One category, best first: each player's best score on stage `type` (on any stage when type is 0),
		// only scores changed in the last 24 hours when in24h.
		List<Score> _Category(int type, bool in24h, DateTime now)
		{
			List<Score> list = new List<Score>();
			foreach (Player player in m_Players.Values)
			{
				Score best = null;
				foreach (Score score in player.Scores)
				{
					if (type != 0 && score.Level != type)
					{
						continue;
					}
					if (in24h && score.Time < now.AddHours(-24))
					{
						continue;
					}
					if (best == null || _Compare(score, best) < 0)
					{
						best = score;
					}
				}
				if (best != null)
				{
					list.Add(best);
				}
			}
			list.Sort(_Compare);
			return list;
		}

		static int _Compare(Score x, Score y)
		{
			if (x.Points != y.Points)
			{
				return y.Points.CompareTo(x.Points);
			}
			if (x.Star != y.Star)
			{
				return y.Star.CompareTo(x.Star);
			}
			return x.Time.CompareTo(y.Time);
		}

		// ---- invite and daily reward ----

		string _Invite(Dictionary<string, byte[]> form)
		{
			string querykey = _TextField(form, "querykey");
			string action = querykey.Substring(querykey.IndexOf(';') + 1);
			XElement row = new XElement("row");
			switch (action)
			{
			case "get":
				{
					Player player = _GetPlayer(_Field(form, "getdata"), form);
					row.Add(new XAttribute("inviteid", player.InviteID ?? string.Empty));
					row.Add(new XAttribute("inviteidtimes", player.InviteTimes));
				}
				break;
			case "":
				{
					Player player = _GetPlayer(_Field(form, "invitedata"), form);
					string candidate = _TextField(form, "inviteid");
					if (player.InviteID == null && candidate != string.Empty && !m_InviteOwners.ContainsKey(candidate))
					{
						player.InviteID = candidate;
						m_InviteOwners[candidate] = player;
					}
					row.Add(new XAttribute("inviteid", player.InviteID ?? string.Empty));
					row.Add(new XAttribute("inviteidtimes", player.InviteTimes));
				}
				break;
			case "input":
				{
					Player player = _GetPlayer(_Field(form, "inputdata"), form);
					Player owner;
					string accepted = string.Empty;
					if (!player.InputInviteID && m_InviteOwners.TryGetValue(_TextField(form, "inputinviteid"), out owner) && owner != player)
					{
						player.InputInviteID = true;
						++owner.InviteTimes;
						accepted = owner.InviteID;
					}
					row.Add(new XAttribute("inviteid", accepted));
				}
				break;
			case "daily":
				{
					Player player = _GetPlayer(_Field(form, "dailydata"), form);
					bool granted = player.DailyDate != DateTime.Now.Date;
					player.DailyDate = DateTime.Now.Date;
					row.Add(new XAttribute("dailyreward", granted ? 1 : 0));
				}
				break;
			default:
				throw new InvalidDataException("unknown querykey " + querykey);
			}
			return new XElement("invite", row).ToString(SaveOptions.DisableFormatting);
		}

		// ---- players and forms ----

		// The player whose RankID heads the binary part; keeps the posted name.
		Player _GetPlayer(byte[] data, Dictionary<string, byte[]> form)
		{
			if (data.Length < 16)
			{
				throw new InvalidDataException("binary part shorter than a RankID");
			}
			Guid id = new Guid(new ReadOnlySpan<byte>(data, 0, 16));
			Player player;
			if (!m_Players.TryGetValue(id, out player))
			{
				player = new Player();
				m_Players.Add(id, player);
			}
			if (form.ContainsKey("name"))
			{
				player.Name = _TextField(form, "name");
			}
			return player;
		}

		static byte[] _Field(Dictionary<string, byte[]> form, string name)
		{
			byte[] value;
			if (!form.TryGetValue(name, out value))
			{
				throw new InvalidDataException("missing field " + name);
			}
			return value;
		}

		static string _TextField(Dictionary<string, byte[]> form, string name)
		{
			return Encoding.UTF8.GetString(_Field(form, name));
		}

		static int _IntField(Dictionary<string, byte[]> form, string name)
		{
			return int.Parse(_TextField(form, name));
		}

		// The posted form, urlencoded or multipart/form-data, as field name -> bytes.
		static Dictionary<string, byte[]> _ReadForm(HttpListenerRequest request)
		{
			MemoryStream ms = new MemoryStream();
			request.InputStream.CopyTo(ms);
			byte[] body = ms.ToArray();
			Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
			string type = request.ContentType ?? string.Empty;

			if (!type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
			{
				NameValueCollection fields = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
				foreach (string key in fields.AllKeys)
				{
					if (key != null)
					{
						form[key] = Encoding.UTF8.GetBytes(fields[key]);
					}
				}
				return form;
			}

			// parts are separated by CRLF "--boundary"; a CRLF is put in front so that the first one matches too
			string boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?").Groups[1].Value;
			byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
			byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
			byte[] data = new byte[body.Length + 2];
			data[0] = (byte)'\r';
			data[1] = (byte)'\n';
			body.CopyTo(data, 2);

			int pos = data.AsSpan().IndexOf(delimiter);
			while (pos >= 0)
			{
				int start = pos + delimiter.Length;
				if (start + 2 > data.Length || (data[start] == '-' && data[start + 1] == '-'))
				{
					break;	// closing delimiter
				}
				start += 2;
				int headerLength = data.AsSpan(start).IndexOf(headerEnd);
				if (headerLength < 0)
				{
					break;
				}
				string headers = Encoding.UTF8.GetString(data, start, headerLength);
				int contentStart = start + headerLength + headerEnd.Length;
				int contentLength = data.AsSpan(contentStart).IndexOf(delimiter);
				if (contentLength < 0)
				{
					break;
				}
				Match name = Regex.Match(headers, "[; ]name=(\"[^\"]*\"|[^;\\s]+)", RegexOptions.IgnoreCase);
				if (name.Success)
				{
					form[name.Groups[1].Value.Trim('"')] = data.AsSpan(contentStart, contentLength).ToArray();
				}
				pos = contentStart + contentLength;
			}
			return form;
		}
	}
}
