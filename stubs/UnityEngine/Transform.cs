// Stand-in for Unity's Transform, RectTransform and RectTransformUtility (headless). Plain math:
// world position = parent position + parent rotation * (local position scaled by parent lossy scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Enumerates a copy of the child list taken when enumeration starts, so reparenting
		/// children inside a foreach still visits each of them; Unity's enumerator reads the live
		/// list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.HierarchyChanged(gameObject, was);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Vector3 position
		{
			get { return parentValue == null ? localPosition : parentValue.TransformPoint(localPosition); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScale : Vector3.Scale(parentValue.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		internal virtual void CopyFrom(Transform t)
		{
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
			if (t.gameObject == gameObject)
			{
				parentValue = t.parentValue;
				if (parentValue != null)
					parentValue.children[parentValue.children.IndexOf(t)] = this;
				children.AddRange(t.children);
				foreach (var c in children)
					c.parentValue = this;
			}
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		// Anchors and pivot are not modelled (pivot in the middle): the anchored position is the local position.
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }

		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r)
				sizeDelta = r.sizeDelta;
		}
	}

	// Screen and world are one to one in the stand-in.
	public static class RectTransformUtility
	{
		/// <summary>
		/// Any point gives true and the rect and camera are ignored, while Unity returns false when
		/// the screen ray misses the rectangle's plane.
		/// </summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = screenPoint;
			return true;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
	}
}
