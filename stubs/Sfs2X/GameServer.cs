// Stand-in for the SmartFox 2X game server (not library API): an in-process server that a
// SmartFox client reaches when it connects to one of Hosts. It holds no game rules. It answers
// the system requests from what they carry (connect, login into a zone, room groups, leaving a
// room, public messages), records every extension request, and lets the host or a test push
// what the server's extensions would send. The server keeps its own User and Room objects (the
// ones its methods return); each client holds its own copies, updated when it processes the
// events. Methods taking a User or Room also accept a client's copy (matched by Id).
// Single-threaded, no sockets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Invitation;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X.StandIn
{
	public class Session
	{
		internal readonly List<SFSRoom> rooms = new List<SFSRoom>();
		internal readonly List<string> groups = new List<string>();

		internal Session(GameServer server, SmartFox client, string host)
		{
			Server = server;
			Client = client;
			Host = host;
			IsConnected = true;
		}

		internal GameServer Server { get; }
		public SmartFox Client { get; }
		public string Host { get; }
		public bool IsConnected { get; internal set; }
		// Null until logged in.
		public User User { get; internal set; }
		public string Zone { get; internal set; }
		public List<Room> Rooms => new List<Room>(rooms);
	}

	public class LoginInfo
	{
		public string UserName { get; internal set; }
		public string Zone { get; internal set; }
		public ISFSObject Params { get; internal set; }
	}

	// The answer of a zone's login handler. An Error makes the login fail.
	public class LoginReply
	{
		public ISFSObject Data { get; set; }
		public string Error { get; set; }
		public List<UserVariable> Variables { get; set; } = new List<UserVariable>();
	}

	public class ExtensionCall
	{
		public string Cmd { get; internal set; }
		public ISFSObject Params { get; internal set; }
		public Session Session { get; internal set; }
	}

	public class GameServer
	{
		private static GameServer instance;
		private readonly List<Session> sessions = new List<Session>();
		private readonly List<SFSRoom> rooms = new List<SFSRoom>();
		private readonly List<SFSUser> simulated = new List<SFSUser>();
		private readonly Dictionary<string, Func<ISFSObject, ExtensionCall, ISFSObject>> responders = new Dictionary<string, Func<ISFSObject, ExtensionCall, ISFSObject>>();
		private int nextUserId = 1;
		private int nextRoomId = 1;

		public static GameServer Instance => instance ?? (instance = new GameServer());

		// A fresh server. Clients still connected to the old one are cut off silently.
		public static GameServer Reset()
		{
			if (instance != null)
			{
				foreach (Session s in instance.sessions)
				{
					s.IsConnected = false;
					if (s.Client.session == s)
					{
						s.Client.session = null;
					}
				}
			}
			instance = new GameServer();
			return instance;
		}

		public List<string> Hosts { get; set; } = new List<string> { "localhost", "127.0.0.1", "::1" };
		// Connected sessions, the most recently connected or logged in last.
		public List<Session> Sessions => new List<Session>(sessions);
		public Session Current => sessions.Count > 0 ? sessions[sessions.Count - 1] : null;
		public Func<LoginInfo, LoginReply> LoginHandler { get; set; }
		public List<ExtensionCall> Requests { get; } = new List<ExtensionCall>();

		public ExtensionCall LastRequest(string cmd) => Requests.LastOrDefault(r => r.Cmd == cmd);
		public List<ExtensionCall> RequestsOf(string cmd) => Requests.Where(r => r.Cmd == cmd).ToList();

		// Answers every later request of cmd with the object reply returns (nothing when null).
		public void Respond(string cmd, Func<ISFSObject, ISFSObject> reply)
		{
			responders[cmd] = (p, call) => reply(p);
		}

		public void Respond(string cmd, Func<ISFSObject, ExtensionCall, ISFSObject> reply)
		{
			responders[cmd] = reply;
		}

		// An EXTENSION_RESPONSE {cmd, params} to a session (default: Current).
		public void Push(string cmd, ISFSObject parameters, Session to = null)
		{
			to = to ?? Current ?? throw new InvalidOperationException("No session is connected");
			SFSObject copy = SFSObject.Copy(parameters) ?? new SFSObject();
			Send(to, c => Event(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", copy));
		}

		// Any event, with its parameters as given.
		public void PushEvent(Session to, string type, Dictionary<string, object> parameters)
		{
			Hashtable args = new Hashtable();
			foreach (KeyValuePair<string, object> e in parameters ?? new Dictionary<string, object>())
			{
				args[e.Key] = e.Value;
			}
			Send(to, c => new SFSEvent(type, args));
		}

		public Room CreateRoom(string name, string groupId, int maxUsers = 4, string password = null, params UserVariable[] vars)
		{
			SFSRoom room = new SFSRoom(nextRoomId++, name, groupId)
			{
				MaxUsers = maxUsers,
				IsPasswordProtected = !string.IsNullOrEmpty(password)
			};
			foreach (UserVariable v in vars)
			{
				Vars.Set(room.vars, AsRoomVariable(v));
			}
			rooms.Add(room);
			SFSRoom snap = room.Snapshot();
			foreach (Session s in sessions.Where(s => s.User != null && s.groups.Contains(groupId)))
			{
				Send(s, c => Event(SFSEvent.ROOM_ADD, "room", c.MirrorRoom(snap)));
			}
			return room;
		}

		public void RemoveRoom(Room room)
		{
			SFSRoom r = FindRoom(room);
			if (r == null)
			{
				return;
			}
			List<Session> audience = Audience(r);
			rooms.Remove(r);
			r.users.Clear();
			foreach (Session s in sessions)
			{
				s.rooms.Remove(r);
			}
			SFSRoom snap = r.Snapshot();
			foreach (Session s in audience)
			{
				Send(s, c =>
				{
					SFSRoom mine = c.MirrorRoom(snap);
					c.RemoveRoom(mine);
					return Event(SFSEvent.ROOM_REMOVE, "room", mine);
				});
			}
		}

		// ROOM_VARIABLES_UPDATE {room, changedVars} to the room's group subscribers and occupants.
		public void SetRoomVariables(Room room, params UserVariable[] vars)
		{
			SFSRoom r = FindRoom(room) ?? throw new ArgumentException("Unknown room " + room);
			ArrayList names = new ArrayList();
			foreach (UserVariable v in vars)
			{
				Vars.Set(r.vars, AsRoomVariable(v));
				names.Add(v.Name);
			}
			SFSRoom snap = r.Snapshot();
			foreach (Session s in Audience(r))
			{
				Send(s, c => Event(SFSEvent.ROOM_VARIABLES_UPDATE, "room", c.MirrorRoom(snap), "changedVars", new ArrayList(names)));
			}
		}

		// What a server extension does to seat a logged-in session in a room: the session's client
		// joins it, USER_ENTER_ROOM {user, room} goes to the others in the room.
		public void JoinRoom(Session s, Room room)
		{
			if (s.User == null)
			{
				throw new InvalidOperationException("The session is not logged in");
			}
			SFSRoom r = FindRoom(room) ?? throw new ArgumentException("Unknown room " + room);
			if (s.rooms.Contains(r) || r.users.Count >= r.MaxUsers)
			{
				throw new InvalidOperationException("The session cannot join " + r.Name + ": already in it or full");
			}
			Enter((SFSUser)s.User, r, s);
		}

		// A simulated other player entering a room: USER_ENTER_ROOM to the sessions in it.
		public User AddUser(string name, Room room, params UserVariable[] vars)
		{
			SFSRoom r = FindRoom(room) ?? throw new ArgumentException("Unknown room " + room);
			SFSUser user = new SFSUser(nextUserId++, name);
			foreach (UserVariable v in vars)
			{
				Vars.Set(user.vars, v);
			}
			simulated.Add(user);
			Enter(user, r, null);
			return user;
		}

		// A user leaving a room: USER_EXIT_ROOM {user, room} to everyone in it, the user included.
		public void RemoveUser(User user, Room room)
		{
			SFSUser u = FindUser(user);
			SFSRoom r = FindRoom(room);
			if (u != null && r != null)
			{
				Leave(u, r, true);
			}
		}

		// The session's user gets the variables: its own client and its room mates' see them.
		public void SetUserVariables(Session s, params UserVariable[] vars)
		{
			SFSUser u = (SFSUser)s.User ?? throw new InvalidOperationException("The session is not logged in");
			foreach (UserVariable v in vars)
			{
				Vars.Set(u.vars, v);
			}
			SFSUser snap = u.Snapshot();
			foreach (Session x in sessions.Where(x => x.User == u || x.rooms.Any(r => r.users.Contains(u))))
			{
				Send(x, c =>
				{
					c.MirrorUser(snap);
					return null;
				});
			}
		}

		// INVITATION {invitation} to a session.
		public void SendInvitation(Session to, ISFSObject parameters)
		{
			SFSObject copy = SFSObject.Copy(parameters) ?? new SFSObject();
			Send(to, c => Event(SFSEvent.INVITATION, "invitation", new SFSInvitation(copy)));
		}

		// PUBLIC_MESSAGE {room, sender, message, data} to everyone in the room.
		public void PublicMessage(Room room, User sender, string message, ISFSObject data = null)
		{
			SFSRoom r = FindRoom(room) ?? throw new ArgumentException("Unknown room " + room);
			SFSUser from = sender == null ? null : (FindUser(sender) ?? (SFSUser)sender).Snapshot();
			SFSRoom snap = r.Snapshot();
			SFSObject copy = SFSObject.Copy(data);
			foreach (Session s in sessions.Where(s => s.rooms.Contains(r)))
			{
				Send(s, c => Event(SFSEvent.PUBLIC_MESSAGE, "room", c.MirrorRoom(snap), "sender", c.MirrorUser(from), "message", message, "data", copy));
			}
		}

		internal Session Connect(SmartFox client, string host)
		{
			if (host == null || !Hosts.Any(h => string.Equals(h, host, StringComparison.OrdinalIgnoreCase)))
			{
				return null;
			}
			Session s = new Session(this, client, host);
			sessions.Add(s);
			return s;
		}

		// The connection ends: the session leaves its rooms (its room mates are told) and is gone.
		internal void End(Session s)
		{
			foreach (SFSRoom r in s.rooms.ToList())
			{
				Leave((SFSUser)s.User, r, false);
			}
			s.IsConnected = false;
			sessions.Remove(s);
		}

		// The server drops the connection: the client is told it was lost.
		internal void Drop(Session s)
		{
			End(s);
			SmartFox client = s.Client;
			client.session = null;
			client.Deliver(() =>
			{
				client.ResetState();
				return Event(SFSEvent.CONNECTION_LOST, "reason", "the server dropped the connection");
			});
		}

		internal void Receive(Session s, IRequest request)
		{
			switch (request)
			{
				case LoginRequest r:
					Login(s, r);
					break;
				case ExtensionRequest r:
					Extension(s, r);
					break;
				case SubscribeRoomGroupRequest r:
					Subscribe(s, r.GroupId);
					break;
				case UnsubscribeRoomGroupRequest r:
					Unsubscribe(s, r.GroupId);
					break;
				case PublicMessageRequest r:
					SFSRoom to = FindRoom(r.Room);
					if (s.User != null && to != null && s.rooms.Contains(to))
					{
						PublicMessage(to, s.User, r.Message, r.Params);
					}
					break;
				case LeaveRoomRequest r:
					SFSRoom left = FindRoom(r.Room);
					if (s.User != null && left != null)
					{
						Leave((SFSUser)s.User, left, true);
					}
					break;
			}
		}

		private void Login(Session s, LoginRequest r)
		{
			if (s.User != null)
			{
				string[] already = { s.User.Name, s.Zone };
				Send(s, c => Event(SFSEvent.LOGIN_ERROR, "errorMessage", SFSErrorCodes.GetErrorMessage(6, already), "errorCode", 6));
				return;
			}
			LoginInfo info = new LoginInfo { UserName = r.UserName, Zone = r.Zone, Params = SFSObject.Copy(r.Params) ?? new SFSObject() };
			LoginReply reply = (LoginHandler == null ? null : LoginHandler(info)) ?? new LoginReply();
			if (reply.Error != null)
			{
				Send(s, c => Event(SFSEvent.LOGIN_ERROR, "errorMessage", reply.Error, "errorCode", 0));
				return;
			}
			SFSUser user = new SFSUser(nextUserId++, r.UserName);
			foreach (UserVariable v in reply.Variables ?? new List<UserVariable>())
			{
				Vars.Set(user.vars, v);
			}
			s.User = user;
			s.Zone = r.Zone;
			sessions.Remove(s);
			sessions.Add(s);
			SFSUser snap = user.Snapshot();
			SFSObject data = SFSObject.Copy(reply.Data) ?? new SFSObject();
			Send(s, c =>
			{
				c.LoggedIn(r.Zone, snap);
				return Event(SFSEvent.LOGIN, "user", c.MySelf, "data", data);
			});
		}

		// Requests from a session that is not logged in do not reach the extensions.
		private void Extension(Session s, ExtensionRequest r)
		{
			if (s.User == null)
			{
				return;
			}
			ExtensionCall call = new ExtensionCall { Cmd = r.Cmd, Params = SFSObject.Copy(r.Params), Session = s };
			Requests.Add(call);
			if (responders.TryGetValue(r.Cmd, out Func<ISFSObject, ExtensionCall, ISFSObject> responder))
			{
				ISFSObject answer = responder(call.Params, call);
				if (answer != null)
				{
					Push(r.Cmd, answer, s);
				}
			}
		}

		// Subscribing twice or unsubscribing a group that is not subscribed changes nothing.
		private void Subscribe(Session s, string groupId)
		{
			if (s.User == null || s.groups.Contains(groupId))
			{
				return;
			}
			s.groups.Add(groupId);
			List<SFSRoom> snaps = rooms.Where(r => r.GroupId == groupId).Select(r => r.Snapshot()).ToList();
			Send(s, c =>
			{
				c.RoomManager.groups.Add(groupId);
				snaps.ForEach(x => c.MirrorRoom(x));
				return Event(SFSEvent.ROOM_GROUP_SUBSCRIBE);
			});
		}

		private void Unsubscribe(Session s, string groupId)
		{
			if (s.User == null || !s.groups.Remove(groupId))
			{
				return;
			}
			Send(s, c =>
			{
				c.RoomManager.groups.Remove(groupId);
				c.RoomManager.rooms.RemoveAll(r => r.GroupId == groupId && !c.HasJoined(r));
				return null;
			});
		}

		private void Enter(SFSUser user, SFSRoom r, Session own)
		{
			List<Session> others = sessions.Where(x => x.rooms.Contains(r)).ToList();
			r.users.Add(user);
			r.UserCount = r.users.Count;
			SFSRoom snap = r.Snapshot();
			if (own != null)
			{
				own.rooms.Add(r);
				List<SFSUser> members = r.users.Select(u => ((SFSUser)u).Snapshot()).ToList();
				Send(own, c =>
				{
					c.Joined(c.MirrorRoom(snap), members);
					return null;
				});
			}
			SFSUser who = user.Snapshot();
			foreach (Session x in others)
			{
				Send(x, c =>
				{
					SFSRoom mine = c.MirrorRoom(snap);
					SFSUser u = c.MirrorUser(who);
					if (!mine.users.Contains(u))
					{
						mine.users.Add(u);
					}
					return Event(SFSEvent.USER_ENTER_ROOM, "user", u, "room", mine);
				});
			}
			SyncCount(r, snap, others, own);
		}

		private void Leave(SFSUser user, SFSRoom r, bool tellLeaver)
		{
			if (!r.users.Remove(user))
			{
				return;
			}
			r.UserCount = r.users.Count;
			Session own = sessions.Find(x => x.User == user);
			own?.rooms.Remove(r);
			List<Session> audience = sessions.Where(x => x.rooms.Contains(r)).ToList();
			if (own != null && tellLeaver)
			{
				audience.Add(own);
			}
			SFSRoom snap = r.Snapshot();
			SFSUser who = user.Snapshot();
			foreach (Session x in audience)
			{
				Send(x, c =>
				{
					SFSRoom mine = c.MirrorRoom(snap);
					SFSUser u = c.MirrorUser(who);
					mine.users.Remove(u);
					if (u == c.MySelf)
					{
						c.Left(mine);
					}
					return Event(SFSEvent.USER_EXIT_ROOM, "user", u, "room", mine);
				});
			}
			SyncCount(r, snap, audience, own);
		}

		// Group subscribers outside the room learn its new user count without an event.
		private void SyncCount(SFSRoom r, SFSRoom snap, List<Session> told, Session own)
		{
			foreach (Session x in sessions.Where(x => x.groups.Contains(r.GroupId) && x != own && !told.Contains(x) && !x.rooms.Contains(r)))
			{
				Send(x, c =>
				{
					c.MirrorRoom(snap);
					return null;
				});
			}
		}

		private List<Session> Audience(SFSRoom r) => sessions.Where(s => s.User != null && (s.groups.Contains(r.GroupId) || s.rooms.Contains(r))).ToList();

		private void Send(Session s, Func<SmartFox, BaseEvent> make)
		{
			if (s != null && s.IsConnected)
			{
				SmartFox client = s.Client;
				client.Deliver(() => make(client));
			}
		}

		private SFSRoom FindRoom(Room room) => room == null ? null : rooms.Find(r => r.Id == room.Id);

		private SFSUser FindUser(User user)
		{
			if (user == null)
			{
				return null;
			}
			return (SFSUser)sessions.Select(s => s.User).FirstOrDefault(u => u != null && u.Id == user.Id) ?? simulated.Find(u => u.Id == user.Id);
		}

		private static RoomVariable AsRoomVariable(UserVariable v) => v as RoomVariable ?? new SFSRoomVariable(v.Name, v.Value);

		private static SFSEvent Event(string type, params object[] keysAndValues)
		{
			Hashtable args = new Hashtable();
			for (int i = 0; i < keysAndValues.Length; i += 2)
			{
				args[keysAndValues[i]] = keysAndValues[i + 1];
			}
			return new SFSEvent(type, args);
		}
	}
}
