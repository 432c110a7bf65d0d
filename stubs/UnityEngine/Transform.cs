// Stand-in for Unity's Transform: the hierarchy and local pose, with the world pose derived through the
// parents (uniform scale only) and converted back when set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; private set; }
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public int childCount => children.Count;

		/// <summary>
		/// Only x of each scale counts, unlike Unity, which scales each axis separately.
		/// </summary>
		float lossyScale => parent == null ? localScale.x : parent.lossyScale * localScale.x;

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position) / parent.lossyScale;
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public Transform GetChild(int index) => children[index];

		public Vector3 TransformPoint(Vector3 point) => position + rotation * (point * lossyScale);

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
		}
	}
}
