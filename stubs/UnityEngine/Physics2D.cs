// Stand-in for the Unity 2D physics: bodies, circle/box colliders, contact messages and overlap queries.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;

		// Degrees around z, read from the transform.
		public float rotation
		{
			get { return transform.rotation.eulerAngles.z; }
		}

		public void MovePosition(Vector2 position)
		{
			transform.position = new Vector3(position.x, position.y, transform.position.z);
		}

		public void MoveRotation(float angle)
		{
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		// The first Rigidbody2D on this object or its parents.
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		public Collider2D collider { get; private set; }
		// The other side's body object when it has one, else the collider's own object.
		public GameObject gameObject { get { Rigidbody2D body = collider.attachedRigidbody; return body != null ? body.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }

		internal Collision2D(Collider2D other) { collider = other; }
	}

	public static class LayerMask
	{
		public static int NameToLayer(string name)
		{
			switch (name)
			{
				case "Ball": return 8;
				case "GoThroughObstacle": return 9;
				default: return -1;
			}
		}
	}

	public static class Physics2D
	{
		const float Touch = 0.01f;              // gap still counted as touching
		static readonly HashSet<int> ignoredLayers = new HashSet<int>();
		static Dictionary<Pair, bool> contacts = new Dictionary<Pair, bool>(); // pair -> is trigger

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) { ignoredLayers.Add(LayerKey(layer1, layer2)); }
			else { ignoredLayers.Remove(LayerKey(layer1, layer2)); }
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignoredLayers.Contains(LayerKey(layer1, layer2));
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius)
		{
			Collider2D[] all = Overlap(point, radius, true);
			return all.Length > 0 ? all[0] : null;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			return Overlap(point, radius, false);
		}

		internal static void Reset()
		{
			ignoredLayers.Clear();
			contacts.Clear();
		}

		// One fixed step: move bodies, resolve solid contacts, then send the contact messages.
		internal static void Simulate(float step)
		{
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			List<Collider2D> colliders = ActiveColliders(bodies);
			Rigidbody2D[] owner = new Rigidbody2D[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) owner[i] = colliders[i].attachedRigidbody;

			// Sub-steps so that no body moves more than half of its smallest circle radius at once.
			int steps = 1;
			for (int i = 0; i < colliders.Count; i++)
			{
				CircleCollider2D circle = colliders[i] as CircleCollider2D;
				if (circle == null || !bodies.Contains(owner[i])) continue;
				float r = circle.WorldRadius, travel = owner[i].velocity.magnitude * step;
				if (r > 0) steps = Math.Max(steps, (int)Math.Ceiling(travel / (r * 0.5f)));
			}
			steps = Math.Min(steps, 64);
			float dt = step / steps;

			Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();
			for (int s = 0; s < steps; s++)
			{
				foreach (Rigidbody2D body in bodies)
				{
					Vector3 p = body.transform.position;
					body.transform.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
				}
				for (int i = 0; i < colliders.Count; i++)
				{
					for (int j = i + 1; j < colliders.Count; j++)
					{
						Collider2D a = colliders[i], b = colliders[j];
						Rigidbody2D ra = owner[i], rb = owner[j];
						bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
						if (!da && !db) continue;
						if (a.gameObject == b.gameObject || (ra != null && ra == rb)) continue;
						if (ignoredLayers.Contains(LayerKey(a.gameObject.layer, b.gameObject.layer))) continue;
						float nx, ny, depth;
						if (!Touching(a, b, out nx, out ny, out depth)) continue;
						bool trigger = a.isTrigger || b.isTrigger;
						touching[new Pair(a, b)] = trigger;
						if (trigger) continue;
						// The normal points from b to a; a dynamic body only yields on its own side.
						float share = da && db ? 0.5f : 1f;
						if (da) Resolve(ra, nx, ny, depth * share);
						if (db) Resolve(rb, -nx, -ny, depth * share);
					}
				}
			}

			List<Action> messages = new List<Action>();
			foreach (KeyValuePair<Pair, bool> ended in contacts)
			{
				if (touching.ContainsKey(ended.Key) || !ended.Value) continue;
				Collider2D a = ended.Key.a, b = ended.Key.b;
				messages.Add(() => { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); });
			}
			foreach (KeyValuePair<Pair, bool> now in touching)
			{
				Collider2D a = now.Key.a, b = now.Key.b;
				bool started = !contacts.ContainsKey(now.Key);
				if (now.Value)
				{
					if (started) messages.Add(() => { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); });
				}
				else
				{
					string name = started ? "OnCollisionEnter2D" : "OnCollisionStay2D";
					messages.Add(() => { Send(a, name, new Collision2D(b)); Send(b, name, new Collision2D(a)); });
				}
			}
			contacts = touching;
			foreach (Action send in messages) send();
		}

		// Reflects a body moving into the contact and pushes it out of the overlap along (nx, ny).
		static void Resolve(Rigidbody2D body, float nx, float ny, float push)
		{
			float vn = body.velocity.x * nx + body.velocity.y * ny;
			if (vn < 0) body.velocity = new Vector2(body.velocity.x - 2 * vn * nx, body.velocity.y - 2 * vn * ny);
			if (push > 0)
			{
				Vector3 p = body.transform.position;
				body.transform.position = new Vector3(p.x + nx * push, p.y + ny * push, p.z);
			}
		}

		// The message goes to the collider's object and to its body's object when that differs; none while the collider's object is inactive.
		static void Send(Collider2D self, string message, object arg)
		{
			if (self == null || self.gameObject == null || !self.gameObject.activeInHierarchy) return;
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
			{
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		static bool HasMovingAncestor(Rigidbody2D body)
		{
			for (Transform t = body.transform.parent; t != null; t = t.parent)
			{
				Rigidbody2D up = t.GetComponent<Rigidbody2D>();
				if (up != null && !up.isKinematic) return true;
			}
			return false;
		}

		// The enabled colliders of the active objects; with `bodies`, also the non-kinematic bodies without a moving ancestor.
		static List<Collider2D> ActiveColliders(List<Rigidbody2D> bodies = null)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c is Collider2D col && col.enabled) list.Add(col);
					else if (bodies != null && c is Rigidbody2D body && !body.isKinematic && !HasMovingAncestor(body)) bodies.Add(body);
				}
			}
			return list;
		}

		static Collider2D[] Overlap(Vector2 point, float radius, bool firstOnly)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (Collider2D c in ActiveColliders())
			{
				float nx, ny;
				if (CircleVs(point.x, point.y, radius, c, out nx, out ny) < 0) continue;
				found.Add(c);
				if (firstOnly) break;
			}
			return found.ToArray();
		}

		// Circle-circle and circle-box; (nx, ny) is the unit normal from b towards a, depth the overlap (< 0: gap).
		static bool Touching(Collider2D a, Collider2D b, out float nx, out float ny, out float depth)
		{
			nx = ny = depth = 0;
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null)
			{
				Vector3 p = ca.transform.position;
				depth = CircleVs(p.x, p.y, ca.WorldRadius, b, out nx, out ny);
				return depth > -Touch;
			}
			if (cb != null)
			{
				Vector3 p = cb.transform.position;
				depth = CircleBox(p.x, p.y, cb.WorldRadius, (BoxCollider2D)a, out nx, out ny);
				nx = -nx; ny = -ny;
				return depth > -Touch;
			}
			return false; // box-box is not handled
		}

		// A circle at (x, y) of radius r against a circle or box collider.
		static float CircleVs(float x, float y, float r, Collider2D other, out float nx, out float ny)
		{
			CircleCollider2D circle = other as CircleCollider2D;
			return circle != null ? CircleCircle(x, y, r, circle, out nx, out ny) : CircleBox(x, y, r, (BoxCollider2D)other, out nx, out ny);
		}

		static float CircleCircle(float x, float y, float r, CircleCollider2D other, out float nx, out float ny)
		{
			Vector3 o = other.transform.position;
			float dx = x - o.x, dy = y - o.y;
			float dist = (float)Math.Sqrt(dx * dx + dy * dy);
			if (dist > 1e-6f) { nx = dx / dist; ny = dy / dist; }
			else { nx = 0; ny = 1; }
			return r + other.WorldRadius - dist;
		}

		// The box is size * lossyScale, centred on its transform and turned by its z angle.
		static float CircleBox(float x, float y, float r, BoxCollider2D box, out float nx, out float ny)
		{
			Vector3 c = box.transform.position, s = box.transform.lossyScale;
			float hx = Math.Abs(box.size.x * s.x) / 2, hy = Math.Abs(box.size.y * s.y) / 2;
			double angle = box.transform.rotation.eulerAngles.z * Math.PI / 180;
			float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
			float dx = x - c.x, dy = y - c.y;
			float lx = dx * cos + dy * sin, ly = -dx * sin + dy * cos;   // circle centre in box space
			float qx = Math.Clamp(lx, -hx, hx), qy = Math.Clamp(ly, -hy, hy);
			float ex = lx - qx, ey = ly - qy;
			float localNx, localNy, depth;
			if (ex != 0 || ey != 0)
			{
				float dist = (float)Math.Sqrt(ex * ex + ey * ey);
				localNx = ex / dist; localNy = ey / dist;
				depth = r - dist;
			}
			else
			{
				// Centre inside the box: leave through the nearest face.
				float toX = hx - Math.Abs(lx), toY = hy - Math.Abs(ly);
				if (toX < toY) { localNx = lx < 0 ? -1 : 1; localNy = 0; depth = r + toX; }
				else { localNx = 0; localNy = ly < 0 ? -1 : 1; depth = r + toY; }
			}
			nx = localNx * cos - localNy * sin;
			ny = localNx * sin + localNy * cos;
			return depth;
		}

		static int LayerKey(int a, int b)
		{
			return a < b ? a * 64 + b : b * 64 + a;
		}

		// An unordered pair of colliders compared by reference.
		struct Pair : IEquatable<Pair>
		{
			public readonly Collider2D a, b;
			public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
			public bool Equals(Pair o)
			{
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}
	}
}
