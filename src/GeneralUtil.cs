using UnityEngine;

public static class GeneralUtil
{
	/// <summary>
	/// The names from below root down to t, joined by '/'. For example "Body/Face".
	/// </summary>
	public static string GetObjectPath(Transform t, Transform root)
	{
		string path = t.name;
		for (Transform parent = t.parent; parent != null && parent != root; parent = parent.parent)
		{
			path = parent.name + "/" + path;
		}
		return path;
	}

	/// <summary>
	/// Puts the object and every descendant on the layer.
	/// </summary>
	public static void SetLayerChildren(GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			SetLayerChildren(gameObject.transform.GetChild(i).gameObject, layer);
		}
	}
}
