using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The user's settings as ConfigSaver stores them. A scale of 1 means unscaled.
/// </summary>
[Serializable]
public class SerializedConfig
{
	public float heightScale = 1f;
	public float lengthScale = 1f;

	[Serializable]
	public struct TransformData
	{
		public Vector3 position;
		public Quaternion rotation;

		public TransformData(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		/// <summary>
		/// The local pose, as MotionManager applies the root's data to localPosition and localRotation.
		/// </summary>
		public TransformData(Transform transform) : this(transform.localPosition, transform.localRotation)
		{
		}

		/// <summary>
		/// Layout: position x, y, z, then rotation x, y, z, w.
		/// </summary>
		public void Serialize(BinaryWriter stream)
		{
			stream.Write(position.x);
			stream.Write(position.y);
			stream.Write(position.z);
			stream.Write(rotation.x);
			stream.Write(rotation.y);
			stream.Write(rotation.z);
			stream.Write(rotation.w);
		}

		public static TransformData Deserialize(BinaryReader stream)
		{
			Vector3 position = new Vector3(stream.ReadSingle(), stream.ReadSingle(), stream.ReadSingle());
			return new TransformData(position, new Quaternion(stream.ReadSingle(), stream.ReadSingle(), stream.ReadSingle(), stream.ReadSingle()));
		}
	}
}
