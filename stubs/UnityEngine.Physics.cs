// Stand-in for the Unity engine (UnityEngine): a plain physics written for this project. Bodies move
// by their velocities (no gravity, no collisions); axis-aligned boxes answer rays and send trigger
// enters; a wheel finds the ground with a ray.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;

		// Unit mass and inertia: a velocity change is the force itself.
		public void AddTorque(float x, float y, float z, ForceMode mode) => angularVelocity += new Vector3(x, y, z);

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			velocity += force;
			angularVelocity += Vector3.Cross(position - transform.position, force);
		}

		internal void Step(float dt)
		{
			if (isKinematic) return;
			transform.position += velocity * dt;
			float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
			if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
		}

		internal static Rigidbody Of(Transform t) => t == null ? null : t.GetComponent<Rigidbody>() ?? Of(t.parent);
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal Vector3 Min(float grow) => transform.position + center - size / 2 - Vector3.one * grow;
		internal Vector3 Max(float grow) => transform.position + center + size / 2 + Vector3.one * grow;
	}

	public struct WheelHit
	{
		public Vector3 point;
		public Collider collider;
		public float forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f;
		float lastSpeed;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			Rigidbody body = Rigidbody.Of(transform);
			float speed = Vector3.Dot(body.velocity, transform.forward);
			// Slip here is the frame's change in the body's speed along the wheel divided by 9.81,
			// and sideways the body's speed across it, not Unity's tire slip from its friction
			// model.
			hit.forwardSlip = Time.deltaTime > 0 ? (speed - lastSpeed) / Time.deltaTime / 9.81f : 0;
			hit.sidewaysSlip = Vector3.Dot(body.velocity, transform.rotation * Vector3.right);
			lastSpeed = speed;
			return Physics.Cast(transform.position, -transform.up, radius, ~0, 0, out hit.collider, out hit.point);
		}
	}

	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		/// <summary>
		/// Triggers are never hit here, while Unity's queries hit them by default, and only box
		/// colliders are tested.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
			Cast(origin, direction, maxDistance, layerMask, 0, out _, out _);

		// The capsule is swept as rays from its ends and its middle against boxes grown by its radius.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask) =>
			Cast(point1, direction, maxDistance, layerMask, radius, out _, out _)
			|| Cast((point1 + point2) / 2, direction, maxDistance, layerMask, radius, out _, out _)
			|| Cast(point2, direction, maxDistance, layerMask, radius, out _, out _);

		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, float grow, out Collider collider, out Vector3 point)
		{
			collider = null;
			point = origin;
			Vector3 d = direction.normalized;
			foreach (BoxCollider box in Host.Live<BoxCollider>())
			{
				Vector3 min = box.Min(grow), max = box.Max(grow);
				// as in Unity, what the shape already overlaps where it starts is not found
				if (box.isTrigger || (layerMask & 1 << box.gameObject.layer) == 0 || Overlap(origin, origin, min, max)) continue;
				float near = 0, far = maxDistance;
				if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
					&& Slab(origin.z, d.z, min.z, max.z, ref near, ref far))
				{
					maxDistance = near;
					collider = box;
					point = origin + d * near;
				}
			}
			return collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (MathF.Abs(d) < 1e-6f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			near = MathF.Max(near, MathF.Min(a, b));
			far = MathF.Min(far, MathF.Max(a, b));
			return near <= far;
		}

		static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB) =>
			minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y && minA.z <= maxB.z && minB.z <= maxA.z;

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Host.Live<Rigidbody>()) body.Step(dt);
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			IEnumerable<BoxCollider> boxes = Host.Live<BoxCollider>();
			// Only the trigger's own components get OnTriggerEnter here; Unity also sends it to
			// the other collider's object, and this stub sends no OnTriggerStay or OnTriggerExit.
			foreach (BoxCollider trigger in boxes.Where(b => b.isTrigger))
				foreach (BoxCollider other in boxes.Where(b => !b.isTrigger && Rigidbody.Of(b.transform) != null))
					if (Overlap(trigger.Min(0), trigger.Max(0), other.Min(0), other.Max(0)) && now.Add((trigger, other)) && !touching.Contains((trigger, other)))
						foreach (Component c in trigger.gameObject.components.ToArray()) Host.Send(c, "OnTriggerEnter", other);
			touching = now;
		}
	}
}
