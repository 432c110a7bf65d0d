// Stand-in for FinalIK (RootMotion, RootMotion.FinalIK): VRIK and TwistRelaxer as plain components, as the IK
// solver is not rebuilt, and QuaTools.MatchRotation with its real math.
using UnityEngine;

namespace RootMotion
{
	public static class QuaTools
	{
		/// <summary>
		/// The rotation that carries forwardAxis and upAxis onto targetRotation's targetforwardAxis and targetUpAxis.
		/// </summary>
		public static Quaternion MatchRotation(Quaternion targetRotation, Vector3 targetforwardAxis, Vector3 targetUpAxis, Vector3 forwardAxis, Vector3 upAxis)
		{
			return targetRotation * Quaternion.LookRotation(targetforwardAxis, targetUpAxis) * Quaternion.Inverse(Quaternion.LookRotation(forwardAxis, upAxis));
		}
	}
}

namespace RootMotion.FinalIK
{
	public class VRIK : MonoBehaviour
	{
		public class References
		{
			public Transform root;
		}

		public References references = new References();
		public IKSolverVR solver = new IKSolverVR();
	}

	public class IKSolverVR
	{
		/// <summary>How often the solver was reset; there is no solver state to clear.</summary>
		public int resets;

		public void Reset() => resets++;
	}

	public class TwistRelaxer : MonoBehaviour
	{
	}
}
