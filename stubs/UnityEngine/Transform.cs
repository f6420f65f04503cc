// Stand-in for Unity's Transform and RectTransform (UnityEngine): hierarchy and plain position/scale/rotation values.
// World position = parent world position + parent lossyScale * local position (rotation is not composed into it).
// Every GameObject's transform is a RectTransform; its rect comes from sizeDelta and pivot, no layout runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
		}
		public int childCount => children.Count;

		public int GetChildCount() => children.Count;

		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value, true); }
		}

		public Transform root => parentT == null ? this : parentT.root;

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
			set { localPosition = parentT == null ? value : Div(value - parentT.position, parentT.lossyScale); }
		}

		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		static Vector3 Div(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		// Euler angles in degrees, about the object's own axes.
		public void Rotate(Vector3 eulers)
		{
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == parentT)
			{
				return;
			}
			for (Transform t = p; t != null; t = t.parentT)
			{
				if (t == this)
				{
					Debug.LogError("SetParent: '" + name + "' cannot become a child of its own descendant '" + p.name + "'");
					return;
				}
			}
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Detach();
			parentT = p;
			if (p != null)
			{
				p.children.Add(this);
				foreach (GameObject g in go.Tree())
				{
					g.asset = p.go.asset;
				}
			}
			else if (!go.asset)
			{
				Host.roots.Add(this);
			}
			if (worldPositionStays)
			{
				position = wp;
				localScale = p == null ? ws : Div(ws, p.lossyScale);
				rotation = wr;
			}
			Host.SyncTree(go);
		}

		internal void Detach()
		{
			if (parentT != null)
			{
				parentT.children.Remove(this);
			}
			else
			{
				Host.roots.Remove(this);
			}
			parentT = null;
		}

		List<Transform> Siblings => parentT != null ? parentT.children : go.asset ? new List<Transform> { this } : Host.roots;

		/// <summary>
		/// On a placeholder, children are made up to the index; any other out-of-range index throws
		/// IndexOutOfRangeException, where Unity throws UnityException.
		/// </summary>
		public Transform GetChild(int index)
		{
			if (index >= children.Count && go.placeholder && index >= 0)
			{
				while (children.Count <= index)
				{
					Host.NewPlaceholder(name + "_" + children.Count, this);
				}
			}
			if (index < 0 || index >= children.Count)
			{
				throw new IndexOutOfRangeException("GetChild: '" + name + "' has no child " + index);
			}
			return children[index];
		}

		public Transform Find(string n)
		{
			return FindPath(n, false);
		}

		/// <summary>
		/// On a placeholder, a path part with no matching child gets a new placeholder child when
		/// activeOnly is false, where Unity would give null.
		/// </summary>
		internal Transform FindPath(string path, bool activeOnly)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.children.FirstOrDefault(c => c.name == part && (!activeOnly || c.go.activeSelf));
				if (next == null && t.go.placeholder && !activeOnly)
				{
					next = Host.NewPlaceholder(part, t).transform;
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = Siblings;
			list.Remove(this);
			list.Insert(Math.Clamp(index, 0, list.Count), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public sealed class RectTransform : Transform
	{
		internal RectTransform()
		{
		}

		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, pivot);
			}
		}

		/// <summary>
		/// Corners take position and lossyScale but no rotation, while Unity's apply the full
		/// transform, so they differ for a rotated rect.
		/// </summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			Vector3 p = position, s = lossyScale;
			fourCornersArray[0] = p + Vector3.Scale(s, new Vector3(r.xMin, r.yMin));
			fourCornersArray[1] = p + Vector3.Scale(s, new Vector3(r.xMin, r.yMax));
			fourCornersArray[2] = p + Vector3.Scale(s, new Vector3(r.xMax, r.yMax));
			fourCornersArray[3] = p + Vector3.Scale(s, new Vector3(r.xMax, r.yMin));
		}
	}
}
