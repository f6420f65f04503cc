// Stand-in for the SmartFox 2X client's data containers (Sfs2X.Entities.Data): SFSObject and
// SFSArray as plain typed containers. Each value keeps the type it was put with, as on the wire:
// a Get of a missing key gives the default (0, false, null), a Get of another type than the one
// stored throws InvalidCastException, and arrays come back as the array that was put.
using System;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		bool ContainsKey(string key);

		bool GetBool(string key);
		int GetInt(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		int[] GetIntArray(string key);
		double[] GetDoubleArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSArray GetSFSArray(string key);

		void PutBool(string key, bool val);
		void PutInt(string key, int val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutBoolArray(string key, bool[] val);
		void PutIntArray(string key, int[] val);
		void PutUtfStringArray(string key, string[] val);
	}

	public interface ISFSArray
	{
		int Count { get; }

		int[] GetIntArray(int index);
		ISFSObject GetSFSObject(int index);
	}

	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		public bool ContainsKey(string key) => data.ContainsKey(key);

		// Unboxing to another type than the stored one throws InvalidCastException.
		private T Get<T>(string key) => data.TryGetValue(key, out object v) && v != null ? (T)v : default(T);

		public bool GetBool(string key) => Get<bool>(key);
		public int GetInt(string key) => Get<int>(key);
		public float GetFloat(string key) => Get<float>(key);
		public double GetDouble(string key) => Get<double>(key);
		public string GetUtfString(string key) => Get<string>(key);
		public int[] GetIntArray(string key) => Get<int[]>(key);
		public double[] GetDoubleArray(string key) => Get<double[]>(key);
		public string[] GetUtfStringArray(string key) => Get<string[]>(key);
		public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
		public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);

		public void PutBool(string key, bool val) => data[key] = val;
		public void PutInt(string key, int val) => data[key] = val;
		public void PutFloat(string key, float val) => data[key] = val;
		public void PutDouble(string key, double val) => data[key] = val;
		public void PutUtfString(string key, string val) => data[key] = val;
		public void PutBoolArray(string key, bool[] val) => data[key] = val;
		public void PutIntArray(string key, int[] val) => data[key] = val;
		public void PutDoubleArray(string key, double[] val) => data[key] = val;
		public void PutUtfStringArray(string key, string[] val) => data[key] = val;
		public void PutSFSObject(string key, ISFSObject val) => data[key] = val;
		public void PutSFSArray(string key, ISFSArray val) => data[key] = val;

		// A deep copy, as the other end of a connection sees an object once it is sent.
		internal static SFSObject Copy(ISFSObject source)
		{
			if (source == null)
			{
				return null;
			}
			SFSObject copy = new SFSObject();
			foreach (KeyValuePair<string, object> e in ((SFSObject)source).data)
			{
				copy.data[e.Key] = CopyValue(e.Value);
			}
			return copy;
		}

		internal static object CopyValue(object v)
		{
			if (v is ISFSObject o)
			{
				return Copy(o);
			}
			if (v is ISFSArray a)
			{
				return SFSArray.Copy(a);
			}
			return v is Array arr ? arr.Clone() : v;
		}
	}

	public class SFSArray : ISFSArray
	{
		private readonly List<object> data = new List<object>();

		public int Count => data.Count;

		private T Get<T>(int index) => data[index] == null ? default(T) : (T)data[index];

		public int[] GetIntArray(int index) => Get<int[]>(index);
		public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index);

		public void AddIntArray(int[] val) => data.Add(val);
		public void AddSFSObject(ISFSObject val) => data.Add(val);

		internal static SFSArray Copy(ISFSArray source)
		{
			SFSArray copy = new SFSArray();
			foreach (object v in ((SFSArray)source).data)
			{
				copy.data.Add(SFSObject.CopyValue(v));
			}
			return copy;
		}
	}
}
