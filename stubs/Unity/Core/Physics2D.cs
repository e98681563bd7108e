// Stand-in for Unity's engine: 2D physics, plainly (every collider is a world-space box; overlaps send trigger/collision messages).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Queries and the fixed-step contact pass.</summary>
	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		static IEnumerable<Collider2D> Live(int layerMask) => colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0);

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Live(layerMask).Where(c => c.Contains(point)).ToArray();

		/// <summary>One fixed step: overlaps send Enter/Stay/Exit.</summary>
		internal static void Step()
		{
			Collider2D[] live = colliders.Where(c => c.Live).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			var boxes = live.Select(c => c.bounds).ToArray();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
				{
					// Any two overlapping colliders on different objects are paired in this stub,
					// with no Rigidbody2D needed; Unity reports contacts only where at least one
					// of the two colliders is attached to a Rigidbody2D.
					if (live[i].gameObject == live[j].gameObject || !Overlap(boxes[i], boxes[j])) continue;
					now.Add(live[i].m_id < live[j].m_id ? (live[i], live[j]) : (live[j], live[i]));
				}
			var old = contacts;
			contacts = now;
			foreach (var p in now) Send(p.Item1, p.Item2, old.Contains(p) ? "Stay" : "Enter");
			foreach (var p in old) if (!now.Contains(p)) Send(p.Item1, p.Item2, "Exit");
		}

		static bool Overlap(Bounds a, Bounds b) => a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

		static void Send(Collider2D a, Collider2D b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				SendTo(a, "OnTrigger" + phase + "2D", b);
				SendTo(b, "OnTrigger" + phase + "2D", a);
			}
			else
			{
				SendTo(a, "OnCollision" + phase + "2D", new Collision2D(b, a));
				SendTo(b, "OnCollision" + phase + "2D", new Collision2D(a, b));
			}
		}

		static void SendTo(Collider2D c, string message, object arg)
		{
			if (c && c.gameObject.activeInHierarchy) EngineLoop.SendMessageTo(c.gameObject, message, arg);
		}
	}

	/// <summary>Details of a contact between two non-trigger colliders.</summary>
	public class Collision2D
	{
		public Collision2D(Collider2D collider, Collider2D otherCollider) { this.collider = collider; this.otherCollider = otherCollider; }
		/// <summary>The other object's collider.</summary>
		public Collider2D collider { get; }
		public Collider2D otherCollider { get; }
		public GameObject gameObject => collider.gameObject;
	}

	/// <summary>A 2D collider; its shape is its world-space bounding box.</summary>
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		internal bool Live => !m_destroyed && m_enabled && gameObject.activeInHierarchy;
		/// <summary>The shape's corner points in local space.</summary>
		internal abstract Vector2[] LocalPoints();

		public Bounds bounds
		{
			get
			{
				Vector2[] pts = LocalPoints();
				Vector3 first = transform.TransformPoint(pts[0] + offset);
				var b = new Bounds(first, Vector3.zero);
				foreach (Vector2 p in pts) b.Encapsulate(transform.TransformPoint(p + offset));
				b.center = new Vector3(b.center.x, b.center.y, transform.position.z);
				b.extents = new Vector3(b.extents.x, b.extents.y, 0);
				return b;
			}
		}

		internal bool Contains(Vector2 p) { Bounds b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }

		internal override void OnAdded() => Physics2D.colliders.Add(this);
		internal override void OnRemoved() => Physics2D.colliders.Remove(this);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2[] LocalPoints()
		{
			Vector2 h = size * 0.5f;
			return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override Vector2[] LocalPoints() => points.Length > 0 ? points : new[] { Vector2.zero };
	}

	/// <summary>A 2D body; moving it moves its transform.</summary>
	public sealed class Rigidbody2D : Component
	{
		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}
		/// <summary>
		/// The transform moves at once in this stub; Unity applies MovePosition during the next
		/// physics update.
		/// </summary>
		public void MovePosition(Vector2 p) => position = p;
	}
}
