using UnityEngine;

/// <summary>
/// Marks an extra bone of the avatar that MotionManager records and replays in world space.
/// </summary>
public class AdditionalBone : MonoBehaviour
{
}
