// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour.
// Objects live in Host's registry; a destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		readonly int instanceId = ++lastId;
		string objName = "";
		internal bool dead;

		public virtual string name
		{
			get { return objName; }
			set { objName = value ?? ""; }
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && dead;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.dead, bNull = (object)b == null || b.dead;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.dead;
		}

		internal virtual Object CloneAsset()
		{
			var copy = (Object)MemberwiseClone();
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if ((object)obj != null)
			{
				Host.QueueDestroy(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if ((object)go != null)
			{
				go.transform.root.gameObject.keep = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Host.Clone(original, null, null, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Host.Clone(original, parent, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone(original, null, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				found.AddRange(go.comps.Where(c => !c.dead && type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool asset, placeholder, keep;
		bool active = true;
		string goTag;

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			// Every GameObject gets a RectTransform here, while Unity gives a new GameObject a
			// plain Transform.
			transform = new RectTransform();
			transform.go = this;
			comps.Add(transform);
			if (!asset)
			{
				Host.roots.Add(transform);
			}
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => !dead && !asset && ActiveChain;
		internal bool ActiveChain => active && (transform.parentT == null || transform.parentT.go.ActiveChain);

		/// <summary>
		/// The tag starts as null and takes any string here, whereas Unity starts it as Untagged
		/// and throws on a tag that is not defined.
		/// </summary>
		public string tag
		{
			get { return goTag; }
			set { goTag = value; }
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Host.SyncTree(this);
			}
		}

		internal void SetActiveRaw(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Host.AddComponent(this, componentType, null);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>
		/// With no live match, a placeholder gets a component added through Host.AutoAdd, where
		/// Unity would give null.
		/// </summary>
		public Component GetComponent(Type type)
		{
			Component c = comps.FirstOrDefault(x => !x.dead && type.IsInstanceOfType(x));
			return c ?? (placeholder ? Host.AutoAdd(this, type) : null);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive = false)
		{
			Component c = Tree(includeInactive).SelectMany(g => g.comps).FirstOrDefault(x => !x.dead && type.IsInstanceOfType(x));
			// What a placeholder's children would have held goes on a new placeholder child, made once.
			return c ?? (placeholder ? Tree().SelectMany(g => g.comps).FirstOrDefault(x => !x.dead && type.IsInstanceOfType(x))
				?? Host.AutoAdd(Host.NewPlaceholder(type.Name, transform), type) : null);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Tree(includeInactive).SelectMany(g => g.comps).Where(x => !x.dead && x is T).Cast<T>().ToArray();
		}

		internal IEnumerable<GameObject> Tree(bool includeInactive = true)
		{
			if (!includeInactive && !ActiveChain)
			{
				yield break;
			}
			yield return this;
			foreach (Transform child in transform.children.ToArray())
			{
				foreach (GameObject g in child.go.Tree(includeInactive))
				{
					yield return g;
				}
			}
		}

		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] parts = name.TrimStart('/').Split('/', 2);
				foreach (Transform root in Host.roots.ToArray())
				{
					if (root.name == parts[0] && root.go.activeInHierarchy)
					{
						Transform t = parts.Length == 1 ? root : root.FindPath(parts[1], true);
						if (t != null)
						{
							return t.go;
						}
					}
				}
				return null;
			}
			return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		/// <summary>
		/// An undefined tag gives an empty array here, while Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.SceneObjects().Where(g => tag != null && g.goTag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponents<T>()
		{
			return go.comps.Where(x => !x.dead && x is T).Cast<T>().ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parentT)
			{
				Component c = t.go.comps.FirstOrDefault(x => !x.dead && x is T);
				if (c != null)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on != value)
				{
					on = value;
					if (this is MonoBehaviour mb)
					{
						Host.Sync(mb);
					}
				}
			}
		}

		public bool isActiveAndEnabled => on && !dead && go.activeInHierarchy;
	}
}
