/*
 * Each late update, places this object at a fixed offset and rotation relative to source.
 */
using UnityEngine;

public class TransferTransform : MonoBehaviour
{
    public Transform source;
    public Vector3 position;
    public Quaternion rotation;

	void LateUpdate()
	{
		transform.position = source.TransformPoint(position);
		transform.rotation = source.rotation * rotation;
	}
}
