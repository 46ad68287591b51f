/*
 * Deforms a car body mesh where it is struck. Start copies the mesh's vertices into a working
 * array. Each contact of a collision not tagged nonDamage becomes a force from 0 to 1 and is
 * passed to OnMeshForce. OnMeshForce pushes nearby vertices inward and writes the array back to
 * the mesh.
 */
using System;
using UnityEngine;

[Serializable]
public class carDamage : MonoBehaviour
{
	public float maxDamage;

	public float maxCollPower;

	public float destroyRange;

	public float dirManipulator;

	public MeshFilter mainMesh;

	private float sqrDestRange;

	private Transform mainTransform;

	private Mesh mesh;

	private Vector3[] baseVertices;

	public carDamage()
	{
		maxDamage = 0.6f;
		maxCollPower = 50f;
		destroyRange = 0.7f;
		dirManipulator = 0.95f;
	}

	public virtual void Start()
	{
		mesh = mainMesh.mesh;
		sqrDestRange = destroyRange * destroyRange;
		mainTransform = gameObject.transform;
		baseVertices = mesh.vertices;
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag != "nonDamage" && collision.contacts.Length > 0)
		{
			foreach (ContactPoint contact in collision.contacts)
			{
				Vector3 point = contact.point;
				Vector3 relativeVelocity = collision.relativeVelocity;
				Vector3 toCentre = mainTransform.position - point;
				// Speed is weighted by how closely the contact normal points toward the body's
				// centre, then divided by maxCollPower; a head-on hit at 25 m/s gives 0.5, and
				// negative values clamp to 0.
				float power = relativeVelocity.magnitude * Vector3.Dot(contact.normal, toCentre.normalized);
				OnMeshForce(point, Mathf.Clamp01(power / maxCollPower));
			}
		}
	}

	public virtual void OnMeshForce(Vector3 originPos, float force)
	{
		force = Mathf.Clamp01(force);
		for (int i = 0; i < baseVertices.Length; i++)
		{
			// Each vertex is put into world space by scale, rotation and position so it can be
			// compared with the hit point.
			Vector3 scaledVertex = Vector3.Scale(baseVertices[i], mainTransform.localScale);
			Vector3 worldVertex = mainTransform.position + mainTransform.rotation * scaledVertex;
			Vector3 fromHit = worldVertex - originPos;
			Vector3 toCentre = mainTransform.position - worldVertex;
			// Zeroing the height keeps the pull toward the centre horizontal.
			toCentre.y = 0f;
			if (fromHit.sqrMagnitude < sqrDestRange)
			{
				// Push falls off linearly with squared distance. With a range of 0.7, a vertex
				// 0.35 away has a falloff of 0.25 and moves force × 0.75 × 0.6.
				float falloff = Mathf.Clamp01(fromHit.sqrMagnitude / sqrDestRange);
				float push = force * (1f - falloff) * maxDamage;
				// With dirManipulator 0.95, the direction is nearly the inward one, tilted
				// slightly away from the hit.
				Vector3 offset = Vector3.Slerp(fromHit, toCentre, dirManipulator).normalized * push;
				baseVertices[i] += Quaternion.Inverse(mainTransform.rotation) * offset;
			}
		}
		mesh.vertices = baseVertices;
		mesh.RecalculateBounds();
	}

	public virtual void Main()
	{
	}
}
