// Stand-in for UnityEngine's 2D physics, plain: bodies move under gravity, overlaps send enter messages, nothing responds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
		private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step(float dt)
		{
			Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
			foreach (Rigidbody2D body in bodies)
			{
				body.velocity += gravity * (body.gravityScale * dt);
				body.transform.position += (Vector3)(body.velocity * dt);
				Vector3 angles = body.transform.eulerAngles;
				body.transform.eulerAngles = new Vector3(angles.x, angles.y, angles.z + body.angularVelocity * dt);
			}
			Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D a in colliders.Where(c => c.attachedRigidbody != null))
				foreach (Collider2D b in colliders)
					if (a != b && a.attachedRigidbody != b.attachedRigidbody && !now.Contains((b, a)) && a.Overlaps(b))
						now.Add((a, b));
			HashSet<(Collider2D, Collider2D)> before = touching;
			touching = now;
			// Only pairs that begin overlapping are told. A pair that separates gets no
			// OnTriggerExit2D or OnCollisionExit2D, and a lasting overlap gets no Stay message,
			// unlike Unity, which sends both kinds.
			foreach ((Collider2D a, Collider2D b) in now)
			{
				if (before.Contains((a, b)) || before.Contains((b, a)) || !a.enabled || !b.enabled)
					continue;
				if (a.isTrigger || b.isTrigger)
				{
					Tell(a, "OnTriggerEnter2D", b);
					Tell(b, "OnTriggerEnter2D", a);
				}
				else
				{
					Tell(a, "OnCollisionEnter2D", new Collision2D(b));
					Tell(b, "OnCollisionEnter2D", new Collision2D(a));
				}
			}
		}

		private static void Tell(Collider2D c, string message, object argument)
		{
			foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>().ToList())
				Host.Send(b, message, argument);
			Rigidbody2D body = c.attachedRigidbody;
			if (body != null && body.gameObject != c.gameObject)
				foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToList())
					Host.Send(b, message, argument);
		}
	}

	public class Rigidbody2D : Component
	{
		[SerializeField] private float m_GravityScale = 1f;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
	}

	public class Collider2D : Behaviour
	{
		[SerializeField] private bool m_IsTrigger;

		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		internal Vector2 Center { get { return transform.position; } }

		internal Vector2 Half
		{
			get
			{
				Vector3 s = transform.lossyScale;
				BoxCollider2D box = this as BoxCollider2D;
				if (box != null)
					return new Vector2(box.size.x * Mathf.Abs(s.x) / 2f, box.size.y * Mathf.Abs(s.y) / 2f);
				float r = ((CircleCollider2D)this).radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
				return new Vector2(r, r);
			}
		}

		/// <summary>
		/// Overlap is judged from the transform position and lossy scale alone, ignoring the
		/// collider offset and the rotation that Unity applies to the shape.
		/// </summary>
		internal bool Overlaps(Collider2D other)
		{
			Vector2 a = Center, b = other.Center, ha = Half, hb = other.Half;
			if (this is CircleCollider2D && other is CircleCollider2D)
				return (a - b).magnitude < ha.x + hb.x;
			if (this is CircleCollider2D || other is CircleCollider2D)
			{
				Vector2 circle = this is CircleCollider2D ? a : b, box = this is CircleCollider2D ? b : a, half = this is CircleCollider2D ? hb : ha;
				float r = this is CircleCollider2D ? ha.x : hb.x;
				Vector2 nearest = new Vector2(Mathf.Clamp(circle.x, box.x - half.x, box.x + half.x), Mathf.Clamp(circle.y, box.y - half.y, box.y + half.y));
				return (circle - nearest).magnitude < r;
			}
			return Mathf.Abs(a.x - b.x) < ha.x + hb.x && Mathf.Abs(a.y - b.y) < ha.y + hb.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_Size = Vector2.one;
		public Vector2 size { get { return m_Size; } set { m_Size = value; } }
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] private float m_Radius = 0.5f;
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
	}

	public class Collision2D
	{
		internal Collision2D(Collider2D collider) { this.collider = collider; }
		public Collider2D collider { get; private set; }
	}
}
