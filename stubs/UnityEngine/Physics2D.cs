// Stand-in for Unity's 2D physics components: they hold values and record forces; nothing is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float gravityScale = 1f;
		// Every force handed to AddRelativeForce, in call order.
		public readonly List<Vector2> relativeForces = new List<Vector2>();
		public Vector2 velocity;
		public void AddRelativeForce(Vector2 force) => relativeForces.Add(force);
		public void Sleep() => velocity = Vector2.zero;
	}

	public class SpringJoint2D : Behaviour
	{
		public float frequency;
	}

	public class Collider2D : Behaviour { }

	public struct ContactPoint2D
	{
		public Vector2 point { get; }
		internal ContactPoint2D(Vector2 point) { this.point = point; }
	}

	public class Collision2D
	{
		public ContactPoint2D[] contacts { get; }
		public Collision2D(params Vector2[] points) { contacts = System.Array.ConvertAll(points, p => new ContactPoint2D(p)); }
	}
}
