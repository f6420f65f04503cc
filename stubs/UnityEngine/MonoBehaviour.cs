// Stand-in for Unity's MonoBehaviour, coroutines and yield instructions (UnityEngine).
// Messages (Awake, Start, Update, ...) are found by reflection and run by Host's simulated frames.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("StartCoroutine: no routine given");
			}
			if (!go.activeInHierarchy)
			{
				Debug.LogError("StartCoroutine: '" + name + "' is inactive, so no coroutine starts on it");
				return null;
			}
			var co = new Coroutine { owner = this, routine = routine };
			Host.coroutines.Add(co);
			Host.Step(co);
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, this))
			{
				Host.Finish(routine);
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Host.coroutines.Where(c => ReferenceEquals(c.owner, this) && c.routine == routine).ToArray())
			{
				Host.Finish(co);
			}
		}

		public void Invoke(string methodName, float time)
		{
			Host.AddInvoke(this, methodName, time);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// Unity's Coroutine, WaitForSeconds and WaitForEndOfFrame derive from YieldInstruction, but
	/// these three derive only from object.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Host.Wait wait;
		internal int resumeFrame;
		internal double until;
		internal Coroutine inner;
		internal Coroutine parent;
		internal bool done;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}
}
