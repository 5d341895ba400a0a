// Stand-in for Unity's physics and navigation: colliders hold their fields (StandIn.Step sends their trigger messages), raycasts hit nothing, there is no NavMesh.
namespace UnityEngine {
	public struct RaycastHit {
		public float distance;
		public Transform transform;
	}
	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
	}

	public class Collider : Component { public bool enabled = true; }
	public class SphereCollider : Collider { public float radius = 0.5f; }
	public class CapsuleCollider : Collider { }
	public class Collision { }

	public enum CollisionFlags { None = 0 }
	public class CharacterController : Collider {
		public float height = 2f, radius = 0.5f, stepOffset = 0.3f;
		public Vector3 center;
		/// <summary>
		/// Moves the full motion with no collision or step handling and always reports None, unlike
		/// Unity, which stops at colliders and reports which sides were touched.
		/// </summary>
		public CollisionFlags Move(Vector3 motion) { transform.position += motion; return CollisionFlags.None; }
	}
}

namespace UnityEngine.AI {
	public enum ObstacleAvoidanceType { LowQualityObstacleAvoidance = 1, HighQualityObstacleAvoidance = 4 }
	public struct NavMeshHit { public Vector3 position; }
	public static class NavMesh {
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) { hit = default; return false; }
	}
	public class NavMeshAgent : Behaviour {
		public Vector3 destination;
		public float speed = 3.5f, baseOffset;
		public bool autoRepath = true;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool SetDestination(Vector3 target) { destination = target; return true; }
	}
}
