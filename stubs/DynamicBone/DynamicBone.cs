// Stand-in for the DynamicBone asset: cloth and hair physics is not rebuilt, so there is no position to reset.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
