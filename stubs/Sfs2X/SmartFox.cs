// Stand-in for the SmartFox 2X client API (Sfs2X, Sfs2X.Core, Sfs2X.Requests, Sfs2X.Util,
// Sfs2X.Logging): the SmartFox client with its listeners and event queue, the events, the requests
// the scripts send, ConfigData and SFSErrorCodes. No socket is opened: a connection reaches the
// in-process game-server stand-in (Sfs2X.StandIn.GameServer) when the host is one of its Hosts.
// Events are queued and dispatched by ProcessEvents on the caller's thread (at once when
// ThreadSafeMode is false); the client's users and rooms take the state an event carries when it
// is processed.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;
using Sfs2X.Requests;
using Sfs2X.StandIn;
using Sfs2X.Util;

namespace Sfs2X
{
	public class SmartFox
	{
		private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
		private readonly Queue<Func<BaseEvent>> queue = new Queue<Func<BaseEvent>>();
		private readonly Dictionary<int, SFSUser> users = new Dictionary<int, SFSUser>();
		private readonly List<SFSRoom> joined = new List<SFSRoom>();
		private ConfigData config;
		internal Session session;

		public bool ThreadSafeMode { get; set; } = true;
		public bool IsConnected => session != null;
		public string CurrentZone { get; private set; }
		public User MySelf { get; private set; }
		public Room LastJoinedRoom { get; private set; }
		public SFSRoomManager RoomManager { get; } = new SFSRoomManager();

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			listeners.TryGetValue(eventType, out EventListenerDelegate d);
			listeners[eventType] = d + listener;
		}

		public void RemoveEventListener(string eventType, EventListenerDelegate listener)
		{
			if (listeners.TryGetValue(eventType, out EventListenerDelegate d))
			{
				listeners[eventType] = d - listener;
			}
		}

		public void RemoveAllEventListeners()
		{
			listeners.Clear();
		}

		public void Connect(ConfigData cfg)
		{
			if (session != null)
			{
				return;
			}
			config = cfg;
			session = GameServer.Instance.Connect(this, cfg.Host);
			bool success = session != null;
			Deliver(() => new SFSEvent(SFSEvent.CONNECTION, new Hashtable { ["success"] = success }));
		}

		public void Disconnect()
		{
			if (session == null)
			{
				return;
			}
			Session s = session;
			session = null;
			s.Server.End(s);
			// The client's own disconnection: what was still queued is dropped.
			queue.Clear();
			ResetState();
			Deliver(() => new SFSEvent(SFSEvent.CONNECTION_LOST, new Hashtable { ["reason"] = "the client disconnected" }));
		}

		// An abrupt loss of the connection, for tests and simulations: as if the server had dropped it.
		public void KillConnection()
		{
			if (session != null)
			{
				session.Server.Drop(session);
			}
		}

		public void Send(IRequest request)
		{
			if (session == null)
			{
				return;
			}
			if (request is LoginRequest login && login.Zone == null)
			{
				login.Zone = config.Zone;
			}
			if (request is LeaveRoomRequest leave && leave.Room == null)
			{
				leave.Room = LastJoinedRoom;
			}
			if (request is PublicMessageRequest message && message.Room == null)
			{
				message.Room = LastJoinedRoom;
			}
			session.Server.Receive(session, request);
		}

		public void ProcessEvents()
		{
			// Only what was queued before this call; what the listeners cause waits for the next.
			for (int n = queue.Count; n > 0 && queue.Count > 0; n--)
			{
				Dispatch(queue.Dequeue()());
			}
		}

		// The stand-in server hands an event over: made (and the client state updated) when processed.
		internal void Deliver(Func<BaseEvent> make)
		{
			if (ThreadSafeMode)
			{
				queue.Enqueue(make);
			}
			else
			{
				Dispatch(make());
			}
		}

		private void Dispatch(BaseEvent evt)
		{
			if (evt != null && listeners.TryGetValue(evt.Type, out EventListenerDelegate d) && d != null)
			{
				d(evt);
			}
		}

		internal void ResetState()
		{
			CurrentZone = null;
			MySelf = null;
			LastJoinedRoom = null;
			users.Clear();
			joined.Clear();
			RoomManager.rooms.Clear();
			RoomManager.groups.Clear();
		}

		internal void LoggedIn(string zone, SFSUser me)
		{
			CurrentZone = zone;
			MySelf = MirrorUser(me);
		}

		internal SFSUser MirrorUser(SFSUser snap)
		{
			if (snap == null)
			{
				return null;
			}
			if (!users.TryGetValue(snap.Id, out SFSUser user))
			{
				user = new SFSUser(snap.Id, snap.Name);
				users[snap.Id] = user;
			}
			user.Name = snap.Name;
			user.vars.Clear();
			foreach (KeyValuePair<string, Entities.Variables.UserVariable> v in snap.vars)
			{
				user.vars.Add(v.Key, v.Value);
			}
			return user;
		}

		internal SFSRoom MirrorRoom(SFSRoom snap)
		{
			SFSRoom room = RoomManager.Find(snap.Id);
			if (room == null)
			{
				room = new SFSRoom(snap.Id, snap.Name, snap.GroupId);
				RoomManager.rooms.Add(room);
			}
			room.CopyFrom(snap);
			return room;
		}

		internal void RemoveRoom(SFSRoom room)
		{
			RoomManager.rooms.Remove(room);
			Left(room);
		}

		internal void Joined(SFSRoom room, List<SFSUser> members)
		{
			room.users.Clear();
			foreach (SFSUser u in members)
			{
				room.users.Add(MirrorUser(u));
			}
			joined.Remove(room);
			joined.Add(room);
			LastJoinedRoom = room;
		}

		internal void Left(SFSRoom room)
		{
			joined.Remove(room);
			room.users.Clear();
			if (LastJoinedRoom == room)
			{
				LastJoinedRoom = joined.Count > 0 ? joined[joined.Count - 1] : null;
			}
			if (!RoomManager.groups.Contains(room.GroupId))
			{
				RoomManager.rooms.Remove(room);
			}
		}

		internal bool HasJoined(SFSRoom room) => joined.Contains(room);
	}
}

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		public BaseEvent(string type, Hashtable args)
		{
			Type = type;
			Params = args ?? new Hashtable();
		}

		public string Type { get; }
		public Hashtable Params { get; }
	}

	// An event's type is the name of its constant.
	public class SFSEvent : BaseEvent
	{
		public const string CONNECTION = "CONNECTION";
		public const string CONNECTION_LOST = "CONNECTION_LOST";
		public const string CONNECTION_RETRY = "CONNECTION_RETRY";
		public const string CONNECTION_RESUME = "CONNECTION_RESUME";
		public const string LOGIN = "LOGIN";
		public const string LOGIN_ERROR = "LOGIN_ERROR";
		public const string ROOM_ADD = "ROOM_ADD";
		public const string ROOM_REMOVE = "ROOM_REMOVE";
		public const string ROOM_VARIABLES_UPDATE = "ROOM_VARIABLES_UPDATE";
		public const string ROOM_GROUP_SUBSCRIBE = "ROOM_GROUP_SUBSCRIBE";
		public const string USER_ENTER_ROOM = "USER_ENTER_ROOM";
		public const string USER_EXIT_ROOM = "USER_EXIT_ROOM";
		public const string PUBLIC_MESSAGE = "PUBLIC_MESSAGE";
		public const string EXTENSION_RESPONSE = "EXTENSION_RESPONSE";
		public const string INVITATION = "INVITATION";

		public SFSEvent(string type, Hashtable args) : base(type, args)
		{
		}
	}
}

namespace Sfs2X.Requests
{
	public interface IRequest
	{
	}

	public class LoginRequest : IRequest
	{
		public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null)
		{
			UserName = userName;
			Zone = zoneName;
			Params = parameters;
		}

		internal string UserName { get; }
		internal string Zone { get; set; }
		internal ISFSObject Params { get; }
	}

	public class ExtensionRequest : IRequest
	{
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
		{
			Cmd = extCmd;
			Params = parameters ?? new SFSObject();
			Room = room;
		}

		internal string Cmd { get; }
		internal ISFSObject Params { get; }
		internal Room Room { get; }
	}

	public class PublicMessageRequest : IRequest
	{
		// Without a room the message goes to the last joined one.
		public PublicMessageRequest(string message, ISFSObject parameters = null, Room targetRoom = null)
		{
			Message = message;
			Params = parameters;
			Room = targetRoom;
		}

		internal string Message { get; }
		internal ISFSObject Params { get; }
		internal Room Room { get; set; }
	}

	public class LeaveRoomRequest : IRequest
	{
		// Without a room the last joined one is left.
		public LeaveRoomRequest(Room room = null)
		{
			Room = room;
		}

		internal Room Room { get; set; }
	}

	public class SubscribeRoomGroupRequest : IRequest
	{
		public SubscribeRoomGroupRequest(string groupId)
		{
			GroupId = groupId;
		}

		internal string GroupId { get; }
	}

	public class UnsubscribeRoomGroupRequest : IRequest
	{
		public UnsubscribeRoomGroupRequest(string groupId)
		{
			GroupId = groupId;
		}

		internal string GroupId { get; }
	}
}

namespace Sfs2X.Util
{
	// Unset, the host is this project's own default (Syrevia.Utility.Config), which the
	// game-server stand-in answers; the port is kept, not used (no socket is opened).
	public class ConfigData
	{
		public string Host { get; set; } = "localhost";
		public int Port { get; set; }
		public string Zone { get; set; }
	}

	// Error texts by code, with {0}, {1}... for the parameters the server sends along; a client may
	// replace a text with SetErrorMessage. The stand-in server sends one code: 6, the one the login
	// scene gives its own text, when a session that is logged in logs in again ({0} user, {1} zone).
	public static class SFSErrorCodes
	{
		private static readonly Dictionary<int, string> messages = new Dictionary<int, string>
		{
			[6] = "{0} has a session in {1} already"
		};

		public static void SetErrorMessage(int code, string message)
		{
			messages[code] = message;
		}

		public static string GetErrorMessage(int code, params object[] args)
		{
			if (!messages.TryGetValue(code, out string text))
			{
				return "Error " + code + " has no text";
			}
			object[] all = new object[Math.Max(8, args == null ? 0 : args.Length)];
			args?.CopyTo(all, 0);
			return string.Format(text, all);
		}
	}
}

namespace Sfs2X.Logging
{
	// The scripts import this namespace but call nothing in it.
	internal static class LoggingNamespace
	{
	}
}
