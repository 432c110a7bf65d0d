using UnityEngine;

/// <summary>
/// The hand gesture being edited: its finger muscle values, indexed by Unity's muscle number less 55.
/// </summary>
public class GestureEdit : MonoBehaviour
{
	public float[] gestureMuscles = new float[40];

	public float GetGestureMuscle(int index)
	{
		return gestureMuscles[index];
	}

	public void SetGestureMuscle(int index, float value)
	{
		gestureMuscles[index] = value;
	}
}
