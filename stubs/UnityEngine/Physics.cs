// Stand-in for the Unity engine (not rebuilt): overlap tests against sphere and axis-aligned box colliders, and layer masks.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Checks whether a sphere or capsule touches any sphere or box collider on objects whose layer
	/// bit is set in the mask, by comparing each collider's distance from the segment to the
	/// radius.
	/// </summary>
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Collider : Component { }

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return CheckCapsule(position, position, radius, layerMask); }

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			foreach (Collider c in Engine.Objects.Where(o => (layerMask & (1 << o.layer)) != 0).SelectMany(o => o.components.OfType<Collider>()))
				if (Distance(start, end, c) <= radius) return true;
			return false;
		}

		// Distance from the segment start-end to the collider's surface (0 inside).
		static float Distance(Vector3 start, Vector3 end, Collider c)
		{
			Vector3 scale = c.transform.lossyScale;
			if (c is SphereCollider s)
			{
				float r = s.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
				return Math.Max(0, (ClosestOnSegment(start, end, c.transform.position + s.center) - (c.transform.position + s.center)).magnitude - r);
			}
			if (c is BoxCollider b)
			{
				// Unlike Unity, the box has no center offset and ignores the object's rotation.
				Vector3 centre = c.transform.position;
				Vector3 half = Vector3.Scale(b.size, scale) * 0.5f;
				half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
				// The distance to a convex box is convex along the segment: a ternary search finds its minimum.
				float lo = 0, hi = 1;
				for (int i = 0; i < 60; i++)
				{
					float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
					if (BoxDistance(start + (end - start) * m1, centre, half) <= BoxDistance(start + (end - start) * m2, centre, half)) hi = m2;
					else lo = m1;
				}
				return BoxDistance(start + (end - start) * ((lo + hi) / 2), centre, half);
			}
			return float.PositiveInfinity;
		}

		static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			if (len == 0) return a;
			return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		static float BoxDistance(Vector3 p, Vector3 centre, Vector3 half)
		{
			Vector3 d = p - centre;
			float dx = Math.Max(0, Math.Abs(d.x) - half.x), dy = Math.Max(0, Math.Abs(d.y) - half.y), dz = Math.Max(0, Math.Abs(d.z) - half.z);
			return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
	}
}
