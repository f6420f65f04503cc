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
		void RemoveElement(string key);
		string[] GetKeys();
		int Size();

		bool GetBool(string key);
		byte GetByte(string key);
		short GetShort(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		bool[] GetBoolArray(string key);
		byte[] GetByteArray(string key);
		short[] GetShortArray(string key);
		int[] GetIntArray(string key);
		long[] GetLongArray(string key);
		float[] GetFloatArray(string key);
		double[] GetDoubleArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSObject GetSFSObject(string key);
		ISFSArray GetSFSArray(string key);

		void PutBool(string key, bool val);
		void PutByte(string key, byte val);
		void PutShort(string key, short val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutFloat(string key, float val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutBoolArray(string key, bool[] val);
		void PutByteArray(string key, byte[] val);
		void PutShortArray(string key, short[] val);
		void PutIntArray(string key, int[] val);
		void PutLongArray(string key, long[] val);
		void PutFloatArray(string key, float[] val);
		void PutDoubleArray(string key, double[] val);
		void PutUtfStringArray(string key, string[] val);
		void PutSFSObject(string key, ISFSObject val);
		void PutSFSArray(string key, ISFSArray val);
	}

	public interface ISFSArray
	{
		int Size();
		int Count { get; }

		bool GetBool(int index);
		byte GetByte(int index);
		short GetShort(int index);
		int GetInt(int index);
		long GetLong(int index);
		float GetFloat(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		bool[] GetBoolArray(int index);
		byte[] GetByteArray(int index);
		short[] GetShortArray(int index);
		int[] GetIntArray(int index);
		long[] GetLongArray(int index);
		float[] GetFloatArray(int index);
		double[] GetDoubleArray(int index);
		string[] GetUtfStringArray(int index);
		ISFSObject GetSFSObject(int index);
		ISFSArray GetSFSArray(int index);

		void AddBool(bool val);
		void AddByte(byte val);
		void AddShort(short val);
		void AddInt(int val);
		void AddLong(long val);
		void AddFloat(float val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddBoolArray(bool[] val);
		void AddByteArray(byte[] val);
		void AddShortArray(short[] val);
		void AddIntArray(int[] val);
		void AddLongArray(long[] val);
		void AddFloatArray(float[] val);
		void AddDoubleArray(double[] val);
		void AddUtfStringArray(string[] val);
		void AddSFSObject(ISFSObject val);
		void AddSFSArray(ISFSArray val);
	}

	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		public bool ContainsKey(string key) => data.ContainsKey(key);
		public void RemoveElement(string key) => data.Remove(key);
		public string[] GetKeys() => new List<string>(data.Keys).ToArray();
		public int Size() => data.Count;

		// Unboxing to another type than the stored one throws InvalidCastException.
		private T Get<T>(string key) => data.TryGetValue(key, out object v) && v != null ? (T)v : default(T);

		public bool GetBool(string key) => Get<bool>(key);
		public byte GetByte(string key) => Get<byte>(key);
		public short GetShort(string key) => Get<short>(key);
		public int GetInt(string key) => Get<int>(key);
		public long GetLong(string key) => Get<long>(key);
		public float GetFloat(string key) => Get<float>(key);
		public double GetDouble(string key) => Get<double>(key);
		public string GetUtfString(string key) => Get<string>(key);
		public bool[] GetBoolArray(string key) => Get<bool[]>(key);
		public byte[] GetByteArray(string key) => Get<byte[]>(key);
		public short[] GetShortArray(string key) => Get<short[]>(key);
		public int[] GetIntArray(string key) => Get<int[]>(key);
		public long[] GetLongArray(string key) => Get<long[]>(key);
		public float[] GetFloatArray(string key) => Get<float[]>(key);
		public double[] GetDoubleArray(string key) => Get<double[]>(key);
		public string[] GetUtfStringArray(string key) => Get<string[]>(key);
		public ISFSObject GetSFSObject(string key) => Get<ISFSObject>(key);
		public ISFSArray GetSFSArray(string key) => Get<ISFSArray>(key);

		public void PutBool(string key, bool val) => data[key] = val;
		public void PutByte(string key, byte val) => data[key] = val;
		public void PutShort(string key, short val) => data[key] = val;
		public void PutInt(string key, int val) => data[key] = val;
		public void PutLong(string key, long val) => data[key] = val;
		public void PutFloat(string key, float val) => data[key] = val;
		public void PutDouble(string key, double val) => data[key] = val;
		public void PutUtfString(string key, string val) => data[key] = val;
		public void PutBoolArray(string key, bool[] val) => data[key] = val;
		public void PutByteArray(string key, byte[] val) => data[key] = val;
		public void PutShortArray(string key, short[] val) => data[key] = val;
		public void PutIntArray(string key, int[] val) => data[key] = val;
		public void PutLongArray(string key, long[] val) => data[key] = val;
		public void PutFloatArray(string key, float[] val) => data[key] = val;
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

		public static SFSArray NewInstance()
		{
			return new SFSArray();
		}

		public int Size() => data.Count;
		public int Count => data.Count;

		private T Get<T>(int index) => data[index] == null ? default(T) : (T)data[index];

		public bool GetBool(int index) => Get<bool>(index);
		public byte GetByte(int index) => Get<byte>(index);
		public short GetShort(int index) => Get<short>(index);
		public int GetInt(int index) => Get<int>(index);
		public long GetLong(int index) => Get<long>(index);
		public float GetFloat(int index) => Get<float>(index);
		public double GetDouble(int index) => Get<double>(index);
		public string GetUtfString(int index) => Get<string>(index);
		public bool[] GetBoolArray(int index) => Get<bool[]>(index);
		public byte[] GetByteArray(int index) => Get<byte[]>(index);
		public short[] GetShortArray(int index) => Get<short[]>(index);
		public int[] GetIntArray(int index) => Get<int[]>(index);
		public long[] GetLongArray(int index) => Get<long[]>(index);
		public float[] GetFloatArray(int index) => Get<float[]>(index);
		public double[] GetDoubleArray(int index) => Get<double[]>(index);
		public string[] GetUtfStringArray(int index) => Get<string[]>(index);
		public ISFSObject GetSFSObject(int index) => Get<ISFSObject>(index);
		public ISFSArray GetSFSArray(int index) => Get<ISFSArray>(index);

		public void AddBool(bool val) => data.Add(val);
		public void AddByte(byte val) => data.Add(val);
		public void AddShort(short val) => data.Add(val);
		public void AddInt(int val) => data.Add(val);
		public void AddLong(long val) => data.Add(val);
		public void AddFloat(float val) => data.Add(val);
		public void AddDouble(double val) => data.Add(val);
		public void AddUtfString(string val) => data.Add(val);
		public void AddBoolArray(bool[] val) => data.Add(val);
		public void AddByteArray(byte[] val) => data.Add(val);
		public void AddShortArray(short[] val) => data.Add(val);
		public void AddIntArray(int[] val) => data.Add(val);
		public void AddLongArray(long[] val) => data.Add(val);
		public void AddFloatArray(float[] val) => data.Add(val);
		public void AddDoubleArray(double[] val) => data.Add(val);
		public void AddUtfStringArray(string[] val) => data.Add(val);
		public void AddSFSObject(ISFSObject val) => data.Add(val);
		public void AddSFSArray(ISFSArray val) => data.Add(val);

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
