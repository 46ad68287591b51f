// Stand-in for the Unity engine (UnityEngine): colliders, bodies and ray casts. There is no simulation: the host sets what physics would report.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		// The box the ray casts test, in the object's own space.
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;
	}

	/// <summary>
	/// Raycasts here test this against the box from Collider's center and size, not against a mesh
	/// shape as Unity does.
	/// </summary>
	public class MeshCollider : Collider
	{
	}

	public struct WheelHit
	{
		public float forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, radius = 0.5f, suspensionDistance = 0.3f;
		/// <summary>
		/// rpm and isGrounded are writable fields that the host sets; in Unity both are read-only
		/// values that come from the wheel simulation.
		/// </summary>
		public float rpm;
		public bool isGrounded;
		public WheelHit groundHit;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = isGrounded ? groundHit : default(WheelHit);
			return isGrounded;
		}

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			pos = transform.TransformPoint(center);
			quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, centerOfMass;
		public bool isKinematic, useGravity = true;
	}

	public class ConstantForce : Component
	{
		public Vector3 relativeForce;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
		/// <summary>
		/// distance is internal here, unlike Unity's public RaycastHit.distance; RaycastAll uses it
		/// to sort the hits.
		/// </summary>
		internal float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		// Hits the boxes of enabled colliders on active objects, nearest first, passing over a box that holds the origin.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 dir = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (Collider c in Host.components.OfType<Collider>().Where(c => !(c is WheelCollider) && !c.destroyed && c.gameObject.activeInHierarchy))
			{
				Transform t = c.transform;
				Vector3 o = t.InverseTransformPoint(origin) - c.center;
				Vector3 d = t.InverseTransformPoint(origin + dir) - t.InverseTransformPoint(origin);
				float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, half = { c.size.x / 2f, c.size.y / 2f, c.size.z / 2f };
				float enter = 0f, exit = maxDistance;
				int axis = -1;
				bool inside = true, missed = false;
				for (int i = 0; i < 3 && !missed; i++)
				{
					inside &= Math.Abs(oa[i]) <= half[i];
					if (Math.Abs(da[i]) < 1e-9f)
					{
						missed = Math.Abs(oa[i]) > half[i];
						continue;
					}
					float t1 = (-half[i] - oa[i]) / da[i], t2 = (half[i] - oa[i]) / da[i];
					if (Math.Min(t1, t2) > enter)
					{
						enter = Math.Min(t1, t2);
						axis = i;
					}
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (missed || inside || axis < 0 || enter > exit)
				{
					continue;
				}
				var local = new float[3];
				local[axis] = da[axis] > 0 ? -1f : 1f;
				hits.Add(new RaycastHit { point = origin + dir * enter, normal = (t.rotation * new Vector3(local[0], local[1], local[2])).normalized, collider = c, distance = enter });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
