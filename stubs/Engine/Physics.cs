// Stand-in for the engine (UnityEngine): the orthographic camera, 2D colliders, raycasts and
// trigger contacts. Shapes are tested in the plane; a box overlaps others through its world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		/// <summary>The active, enabled camera tagged MainCamera.</summary>
		public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");
		float UnitsPerPixel => 2 * orthographicSize / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// The camera's rotation and its orthographic flag are ignored: the point is mapped as
			// if by an unrotated orthographic camera, and z is simply added to the camera's z.
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
		internal Vector2 Center => transform.position;
		/// <summary>The point in the collider's own space, unscaled.</summary>
		internal Vector2 ToLocal(Vector2 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * ((Vector3)p - (Vector3)Center);
			Vector3 s = transform.lossyScale;
			return new Vector2(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y);
		}
		internal abstract bool Contains(Vector2 p);
		/// <summary>The distance along the ray where it enters the collider (0 from inside), or -1.</summary>
		internal abstract float Enter(Vector2 origin, Vector2 dir);
		internal abstract Rect Bounds();
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));
		internal override bool Contains(Vector2 p) => (p - Center).magnitude <= WorldRadius;
		internal override float Enter(Vector2 o, Vector2 d)
		{
			Vector2 m = o - Center;
			float r = WorldRadius, b = m.x * d.x + m.y * d.y, c = m.x * m.x + m.y * m.y - r * r;
			if (c <= 0) return 0;
			float disc = b * b - c;
			if (b > 0 || disc < 0) return -1;
			return -b - (float)Math.Sqrt(disc);
		}
		internal override Rect Bounds()
		{
			float r = WorldRadius;
			return new Rect(Center.x - r, Center.y - r, 2 * r, 2 * r);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override bool Contains(Vector2 p)
		{
			Vector2 l = ToLocal(p);
			return Math.Abs(l.x) <= size.x / 2 && Math.Abs(l.y) <= size.y / 2;
		}
		internal override float Enter(Vector2 o, Vector2 d)
		{
			Vector2 lo = ToLocal(o), ld = ToLocal(o + d) - lo;
			float tmin = 0, tmax = float.MaxValue;
			float[] po = { lo.x, lo.y }, pd = { ld.x, ld.y }, h = { size.x / 2, size.y / 2 };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(pd[i]) < 1e-9f) { if (Math.Abs(po[i]) > h[i]) return -1; continue; }
				float t1 = (-h[i] - po[i]) / pd[i], t2 = (h[i] - po[i]) / pd[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin <= tmax ? tmin : -1;
		}
		internal override Rect Bounds()
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (var c in new[] { new Vector3(-1, -1), new Vector3(1, -1), new Vector3(-1, 1), new Vector3(1, 1) })
			{
				Vector3 w = transform.TransformPoint(new Vector3(c.x * size.x / 2, c.y * size.y / 2));
				minX = Math.Min(minX, w.x); maxX = Math.Max(maxX, w.x); minY = Math.Min(minY, w.y); maxY = Math.Max(maxY, w.y);
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}
	}

	/// <summary>Velocity and forces are stored; nothing moves by them.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public Vector2 force { get; private set; }
		/// <summary>
		/// The mode is ignored, and f is added as given rather than turned by the body's rotation
		/// as Unity does.
		/// </summary>
		public void AddRelativeForce(Vector2 f, ForceMode2D mode) => force = force + f;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public float distance;
		public Transform transform => collider ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public static class Physics2D
	{
		static IEnumerable<Collider2D> Live(int mask) => Engine.All<Collider2D>().Where(c => c.Live && (mask & (1 << c.gameObject.layer)) != 0).ToList();

		/// <summary>With a zero direction, the collider that holds the point (nearest the camera); else the nearest one the segment crosses.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			var hit = new RaycastHit2D();
			float m = direction.magnitude;
			if (m == 0)
			{
				hit.collider = Live(layerMask).Where(c => c.Contains(origin)).OrderBy(c => c.transform.position.z).FirstOrDefault();
				return hit;
			}
			Vector2 d = direction * (1 / m);
			float best = float.MaxValue;
			foreach (var c in Live(layerMask))
			{
				float t = c.Enter(origin, d);
				if (t >= 0 && t <= distance && t < best) { best = t; hit.collider = c; hit.distance = t; }
			}
			return hit;
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca && b is CircleCollider2D cb) return (ca.Center - cb.Center).magnitude <= ca.WorldRadius + cb.WorldRadius;
			if (b is CircleCollider2D) (a, b) = (b, a);
			Rect rb = b.Bounds();
			if (a is CircleCollider2D c)
			{
				Vector2 p = c.Center;
				float nx = Math.Max(rb.x, Math.Min(p.x, rb.x + rb.width)), ny = Math.Max(rb.y, Math.Min(p.y, rb.y + rb.height));
				return (new Vector2(nx, ny) - p).magnitude <= c.WorldRadius;
			}
			Rect ra = a.Bounds();
			return ra.x <= rb.x + rb.width && rb.x <= ra.x + ra.width && ra.y <= rb.y + rb.height && rb.y <= ra.y + ra.height;
		}

		/// <summary>Sends OnTriggerEnter2D to both sides of each pair, one a trigger, that touch now and did not in the frame before.</summary>
		internal static void Contacts(HashSet<(Collider2D, Collider2D)> last)
		{
			var live = Live(-1).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
				{
					Collider2D a = live[i], b = live[j];
					// No Rigidbody2D is needed on either collider here, while Unity reports
					// trigger contacts only where at least one side has one.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != (object)b.gameObject && Overlap(a, b)) now.Add((a, b));
				}
			// Only entering is reported; there are no OnTriggerStay2D or OnTriggerExit2D messages
			// as in Unity.
			foreach (var (a, b) in now)
			{
				if (last.Contains((a, b))) continue;
				if (a.Live && b.Live) a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
				if (a.Live && b.Live) b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
			}
			last.Clear();
			last.UnionWith(now);
		}
	}
}
