// Stand-in for the SmartFox 2X game server (not library API): an in-process server that a
// SmartFox client reaches when it connects to one of Hosts. It holds no game rules. It answers
// the system requests from what they carry (connect, login into a zone, room groups, join/leave,
// public messages, logout), records every extension request, and lets the host or a test push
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

		internal Session(GameServer server, SmartFox client, string host, int port)
		{
			Server = server;
			Client = client;
			Host = host;
			Port = port;
			IsConnected = true;
		}

		internal GameServer Server { get; }
		public SmartFox Client { get; }
		public string Host { get; }
		public int Port { get; }
		public bool IsConnected { get; internal set; }
		// Null until logged in.
		public User User { get; internal set; }
		public string Zone { get; internal set; }
		public List<Room> Rooms => new List<Room>(rooms);
		public List<string> Groups => new List<string>(groups);

		public override string ToString() => "[Session: " + (User == null ? "not logged in" : User.Name) + ", Zone: " + Zone + "]";
	}

	public class LoginInfo
	{
		public string UserName { get; internal set; }
		public string Password { get; internal set; }
		public string Zone { get; internal set; }
		public ISFSObject Params { get; internal set; }
		public Session Session { get; internal set; }
	}

	// The answer of a zone's login handler. Error, or an ErrorCode (text from SFSErrorCodes with
	// ErrorParams), makes the login fail.
	public class LoginReply
	{
		public ISFSObject Data { get; set; }
		public string Error { get; set; }
		public int ErrorCode { get; set; }
		public string[] ErrorParams { get; set; }
		public string UserName { get; set; }
		public List<UserVariable> Variables { get; set; } = new List<UserVariable>();
	}

	public class ExtensionCall
	{
		public string Cmd { get; internal set; }
		public ISFSObject Params { get; internal set; }
		public Room Room { get; internal set; }
		public Session Session { get; internal set; }

		public override string ToString() => "[ExtensionCall: " + Cmd + "]";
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
		private int nextInvitationId = 1;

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
		public List<Room> Rooms => new List<Room>(rooms);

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

		// Ends a connection from the server's side: the client gets CONNECTION_LOST {reason}.
		public void Drop(Session s, string reason = "unknown")
		{
			if (!s.IsConnected)
			{
				return;
			}
			End(s);
			SmartFox client = s.Client;
			if (client.session == s)
			{
				client.session = null;
			}
			client.Deliver(() =>
			{
				client.ResetState();
				return Event(SFSEvent.CONNECTION_LOST, "reason", reason);
			});
		}

		public void DropAll(string reason = "unknown")
		{
			foreach (Session s in Sessions)
			{
				Drop(s, reason);
			}
		}

		public Room CreateRoom(string name, string groupId, bool isGame = true, int maxUsers = 4, string password = null, params UserVariable[] vars)
		{
			SFSRoom room = new SFSRoom(nextRoomId++, name, groupId)
			{
				IsGame = isGame,
				MaxUsers = maxUsers,
				IsPasswordProtected = !string.IsNullOrEmpty(password),
				password = password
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

		// What a server extension does to seat a logged-in session in a room: ROOM_JOIN {room} to it,
		// USER_ENTER_ROOM {user, room} to the others in the room (ROOM_JOIN_ERROR when it cannot).
		public void JoinRoom(Session s, Room room)
		{
			if (s.User == null)
			{
				throw new InvalidOperationException("The session is not logged in");
			}
			Join(s, FindRoom(room), null, false, room == null ? "" : room.Name);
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

		public void SetUserVariables(Session s, params UserVariable[] vars)
		{
			SetUserVariables(s.User ?? throw new InvalidOperationException("The session is not logged in"), vars);
		}

		// USER_VARIABLES_UPDATE {user, changedVars} to the user's own session and its room mates.
		public void SetUserVariables(User user, params UserVariable[] vars)
		{
			SFSUser u = FindUser(user) ?? throw new ArgumentException("Unknown user " + user);
			ArrayList names = new ArrayList();
			foreach (UserVariable v in vars)
			{
				Vars.Set(u.vars, v);
				names.Add(v.Name);
			}
			SFSUser snap = u.Snapshot();
			foreach (Session s in sessions.Where(s => s.User == u || s.rooms.Any(r => r.users.Contains(u))))
			{
				Send(s, c => Event(SFSEvent.USER_VARIABLES_UPDATE, "user", c.MirrorUser(snap), "changedVars", new ArrayList(names)));
			}
		}

		// INVITATION {invitation} to a session; the invitee is the session's own user.
		public void SendInvitation(Session to, User inviter, ISFSObject parameters, int secondsForAnswer = 15)
		{
			SFSUser from = inviter == null ? null : (FindUser(inviter) ?? (SFSUser)inviter).Snapshot();
			SFSObject copy = SFSObject.Copy(parameters) ?? new SFSObject();
			int id = nextInvitationId++;
			Send(to, c => Event(SFSEvent.INVITATION, "invitation", new SFSInvitation(c.MirrorUser(from), c.MySelf, secondsForAnswer, copy) { Id = id }));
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

		internal Session Connect(SmartFox client, string host, int port)
		{
			if (host == null || !Hosts.Any(h => string.Equals(h, host, StringComparison.OrdinalIgnoreCase)))
			{
				return null;
			}
			Session s = new Session(this, client, host, port);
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

		internal void Receive(Session s, IRequest request)
		{
			switch (request)
			{
				case LoginRequest r:
					Login(s, r);
					break;
				case LogoutRequest _:
					Logout(s);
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
				case JoinRoomRequest r:
					if (s.User != null)
					{
						SFSRoom room = r.Id is int id ? rooms.Find(x => x.Id == id)
							: r.Id is string name ? rooms.Find(x => x.Name == name)
							: FindRoom(r.Id as Room);
						Join(s, room, r.Password, true, Convert.ToString(r.Id is Room rm ? rm.Name : r.Id));
					}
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
			LoginInfo info = new LoginInfo { UserName = r.UserName, Password = r.Password, Zone = r.Zone, Params = SFSObject.Copy(r.Params) ?? new SFSObject(), Session = s };
			LoginReply reply = (LoginHandler == null ? null : LoginHandler(info)) ?? new LoginReply();
			if (reply.Error != null || reply.ErrorCode != 0)
			{
				Send(s, c => Event(SFSEvent.LOGIN_ERROR, "errorMessage", reply.Error ?? SFSErrorCodes.GetErrorMessage(reply.ErrorCode, reply.ErrorParams), "errorCode", reply.ErrorCode));
				return;
			}
			SFSUser user = new SFSUser(nextUserId++, reply.UserName ?? r.UserName);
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
				return Event(SFSEvent.LOGIN, "user", c.MySelf, "zone", r.Zone, "data", data);
			});
		}

		private void Logout(Session s)
		{
			if (s.User == null)
			{
				return;
			}
			foreach (SFSRoom r in s.rooms.ToList())
			{
				Leave((SFSUser)s.User, r, false);
			}
			string zone = s.Zone;
			s.groups.Clear();
			s.User = null;
			s.Zone = null;
			Send(s, c =>
			{
				c.ResetState();
				return Event(SFSEvent.LOGOUT, "zoneName", zone);
			});
		}

		// Requests from a session that is not logged in do not reach the extensions.
		private void Extension(Session s, ExtensionRequest r)
		{
			if (s.User == null)
			{
				return;
			}
			ExtensionCall call = new ExtensionCall { Cmd = r.Cmd, Params = SFSObject.Copy(r.Params), Room = FindRoom(r.Room), Session = s };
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
				List<Room> added = snaps.Select(x => (Room)c.MirrorRoom(x)).ToList();
				return Event(SFSEvent.ROOM_GROUP_SUBSCRIBE, "groupId", groupId, "newRooms", added);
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
				return Event(SFSEvent.ROOM_GROUP_UNSUBSCRIBE, "groupId", groupId);
			});
		}

		private void Join(Session s, SFSRoom r, string password, bool checkPassword, string roomName)
		{
			int error = r == null ? 19
				: s.rooms.Contains(r) ? 21
				: checkPassword && r.IsPasswordProtected && password != r.password ? 22
				: r.users.Count >= r.MaxUsers ? 20 : 0;
			if (error != 0)
			{
				string[] args = { r == null ? roomName : r.Name };
				Send(s, c => Event(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", SFSErrorCodes.GetErrorMessage(error, args), "errorCode", error));
				return;
			}
			Enter((SFSUser)s.User, r, s);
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
					SFSRoom mine = c.MirrorRoom(snap);
					c.Joined(mine, members);
					return Event(SFSEvent.ROOM_JOIN, "room", mine);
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
