/*
 * Dents a mesh at collision contacts. Awake caches the mesh and a working copy of its vertices.
 * Each hit not tagged nonDamage turns relative speed into an impact from 0 to 1 and moves every
 * local vertex within reach along the contact normal. Bounds and normals are then rebuilt.
 */
using System;
using UnityEngine;

[Serializable]
public class meshDamage : MonoBehaviour
{
	public float strength;

	private Transform currentTransform;

	private Mesh mesh;

	private MeshCollider meshCollider;

	private Vector3[] sourceVertices;

	private float boundWidth;

	private Vector3[] vertices;

	public meshDamage()
	{
		strength = 0.5f;
	}

	public virtual void Awake()
	{
		// Strength is raised to at least 1, so the default 0.5 becomes 1 and reach never exceeds
		// 1.
		if (strength < 1f)
		{
			strength = 1f;
		}
		currentTransform = gameObject.transform;
		meshCollider = (MeshCollider)GetComponent(typeof(MeshCollider));
		MeshFilter meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		mesh = meshFilter.mesh;
		vertices = mesh.vertices;
		sourceVertices = mesh.vertices;
		Vector3 size = mesh.bounds.size;
		boundWidth = Mathf.Min(size.x, size.y, size.z);
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag != "nonDamage")
		{
			Damage(collision);
		}
	}

	private void Damage(Collision collision)
	{
		// Impact is squared speed over 1000, capped at 1: 20 m/s gives 0.4, and about 32 m/s or
		// more gives 1.
		float impact = Mathf.Min(1f, collision.relativeVelocity.sqrMagnitude / 1000f);
		float randomImpact = UnityEngine.Random.Range(0f, impact / 2f);
		// reach is both the largest squared distance and the largest push. At strength 1 and 20 m/s
		// it is 0.4, reaching local vertices within about 0.63.
		float reach = impact / strength;
		// Below 0.025, about 5 m/s, no vertex moves, but the mesh is still written back.
		if (impact > 0.025f)
		{
			foreach (ContactPoint contact in collision.contacts)
			{
				Vector3 point = currentTransform.InverseTransformPoint(contact.point);
				for (int i = 0; i < vertices.Length; i++)
				{
					float sqrMagnitude = (vertices[i] - point).sqrMagnitude;
					if (sqrMagnitude <= reach)
					{
						// The world-space normal is turned into local space to match the vertices,
						// and the push falls to zero at the edge of reach.
						Vector3 offset = currentTransform.InverseTransformDirection(contact.normal * (1f - sqrMagnitude / reach) * reach);
						vertices[i] += offset;
					}
				}
			}
		}
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
	}

	public virtual void Main()
	{
	}
}
