// Stand-in for the SmartFox 2X client's entities (Sfs2X.Entities and below): users, rooms, their
// variables, invitations and the room manager, in the older API shape the scripts cast against
// (a RoomVariable is a UserVariable). A client holds one object per user and per room, kept up to
// date by the events it processes, so the same user is always the same object.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities.Variables
{
	public interface UserVariable
	{
		string Name { get; }
		object Value { get; }
		bool GetBoolValue();
		int GetIntValue();
		double GetDoubleValue();
		string GetStringValue();
		bool IsNull();
	}

	public interface RoomVariable : UserVariable
	{
	}

	public class SFSUserVariable : UserVariable
	{
		public SFSUserVariable(string name, object val)
		{
			if (val != null && !(val is bool || val is int || val is double || val is string || val is ISFSObject || val is ISFSArray))
			{
				throw new ArgumentException("A variable holds a bool, int, double, string, SFSObject or SFSArray, not a " + val.GetType().Name);
			}
			Name = name;
			Value = val;
		}

		public string Name { get; }
		public object Value { get; }

		public bool GetBoolValue() => (bool)Value;
		public int GetIntValue() => (int)Value;
		// Numeric variables are read loosely: an Int variable converts.
		public double GetDoubleValue() => Value is int i ? i : (double)Value;
		public string GetStringValue() => (string)Value;
		public bool IsNull() => Value == null;
	}

	public class SFSRoomVariable : SFSUserVariable, RoomVariable
	{
		public SFSRoomVariable(string name, object val) : base(name, val)
		{
		}
	}

	internal static class Vars
	{
		// Setting a variable to null deletes it, as on the server.
		internal static void Set<T>(Dictionary<string, T> vars, T v) where T : UserVariable
		{
			if (v.IsNull())
			{
				vars.Remove(v.Name);
			}
			else
			{
				vars[v.Name] = v;
			}
		}
	}
}

namespace Sfs2X.Entities
{
	public interface User
	{
		int Id { get; }
		string Name { get; }
		UserVariable GetVariable(string name);
		bool ContainsVariable(string name);
	}

	public class SFSUser : User
	{
		internal readonly Dictionary<string, UserVariable> vars = new Dictionary<string, UserVariable>();

		public SFSUser(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; }
		public string Name { get; internal set; }

		public UserVariable GetVariable(string name) => vars.TryGetValue(name, out UserVariable v) ? v : null;
		public bool ContainsVariable(string name) => vars.ContainsKey(name);

		internal SFSUser Snapshot()
		{
			SFSUser copy = new SFSUser(Id, Name);
			foreach (UserVariable v in vars.Values)
			{
				copy.vars[v.Name] = v;
			}
			return copy;
		}
	}

	public interface Room
	{
		int Id { get; }
		string GroupId { get; }
		bool IsPasswordProtected { get; }
		int MaxUsers { get; }
		int UserCount { get; }
		RoomVariable GetVariable(string name);
		bool ContainsVariable(string name);
	}

	public class SFSRoom : Room
	{
		internal readonly Dictionary<string, RoomVariable> vars = new Dictionary<string, RoomVariable>();
		internal readonly List<User> users = new List<User>();

		public SFSRoom(int id, string name, string groupId)
		{
			Id = id;
			Name = name;
			GroupId = groupId;
		}

		public int Id { get; }
		public string Name { get; internal set; }
		public string GroupId { get; internal set; }
		public bool IsPasswordProtected { get; internal set; }
		public int MaxUsers { get; internal set; }
		public int UserCount { get; internal set; }

		public RoomVariable GetVariable(string name) => vars.TryGetValue(name, out RoomVariable v) ? v : null;
		public bool ContainsVariable(string name) => vars.ContainsKey(name);

		// The room as the server describes it in an event (no user list).
		internal SFSRoom Snapshot()
		{
			SFSRoom copy = new SFSRoom(Id, Name, GroupId);
			copy.CopyFrom(this);
			return copy;
		}

		internal void CopyFrom(SFSRoom from)
		{
			Name = from.Name;
			GroupId = from.GroupId;
			IsPasswordProtected = from.IsPasswordProtected;
			MaxUsers = from.MaxUsers;
			UserCount = from.UserCount;
			vars.Clear();
			foreach (RoomVariable v in from.vars.Values)
			{
				vars[v.Name] = v;
			}
		}
	}
}

namespace Sfs2X.Entities.Managers
{
	public class SFSRoomManager
	{
		internal readonly List<SFSRoom> rooms = new List<SFSRoom>();
		internal readonly List<string> groups = new List<string>();

		public List<Room> GetRoomListFromGroup(string groupId) => new List<Room>(rooms.FindAll(r => r.GroupId == groupId));

		internal SFSRoom Find(int id) => rooms.Find(r => r.Id == id);
	}
}

namespace Sfs2X.Entities.Invitation
{
	public interface Invitation
	{
		ISFSObject Params { get; }
	}

	public class SFSInvitation : Invitation
	{
		public SFSInvitation(ISFSObject parameters)
		{
			Params = parameters;
		}

		public ISFSObject Params { get; }
	}
}
