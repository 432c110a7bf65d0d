using UnityEngine;
using RootMotion.FinalIK;

/// <summary>
/// Holds the loaded VRM avatar for the other scripts. Importing the user's file is UniVRM's work; avatarIk
/// must be assigned before the scene's scripts wake.
/// </summary>
public class LoadAvatar : MonoBehaviour
{
	public static VRIK avatarIk;
	/// <summary>
	/// True when the avatar stands in a scene of the user's instead of the default stage, which has no ground
	/// plane at y = 0.
	/// </summary>
	public static bool isExternalScene;

	public GameObject playButtonPrefab;
}
