/*
 * Handles collisions not tagged "nonDamage" by turning relative speed into health loss through
 * Health.ChangeHealth. When deformMesh is set, it also pushes mesh vertices near each contact
 * point along the contact normal.
 */
using UnityEngine;

public class MeshDeform : MonoBehaviour {

	public bool deformMesh;
	Transform currentTransform;
	Mesh mesh;
	MeshCollider meshCollider;
	Vector3[] sourceVertices;
	float boundWidth;
	public float strength = 0.5f;
	Vector3[] vertices;
	Health health;
	public float healthDamageMultiplier = 1f;

	void Start () {
		if(deformMesh)
		{
			// When deforming, strength is raised to at least 1.
			if(strength < 1f) strength = 1f;
			currentTransform = gameObject.transform;
			meshCollider = GetComponent<MeshCollider>(); ;
			mesh = GetComponent<MeshFilter>().mesh;
			vertices = mesh.vertices;
			sourceVertices = mesh.vertices;
			var bounds = mesh.bounds;
			var boundLength = bounds.size;
			boundWidth = Mathf.Min(boundLength.x,boundLength.y,boundLength.z);
		}

		health = GetComponent<Health>();
	}

	void OnCollisionEnter(Collision c)
	{
		if(c.gameObject.tag != "nonDamage")
			Damage(c);
	}


	void Damage(Collision c)
	{
		// Force is speed squared over 1000, capped at 1. Speed 10 gives 0.1, and speeds up to
		// about 5 (0.025) are ignored.
		float force = Mathf.Min(1f, c.relativeVelocity.sqrMagnitude / 1000f);
		float dif = force / strength;
		if(force > .025f)
		{

			// The cast truncates toward zero, so dif 0.1 with multiplier 1 deals no damage, while
			// multiplier 50 deals 5.
			health.ChangeHealth((int)(-dif*healthDamageMultiplier));

			if(deformMesh)
			{
				foreach (ContactPoint contact in c.contacts) {
					int i = 0;
					while (i < vertices.Length) {
						Vector3 point = currentTransform.InverseTransformPoint(contact.point);
						var distance = (vertices [i] - point).sqrMagnitude;
						// The squared local distance is compared with dif, and the push falls
						// linearly to zero at the edge. With dif 0.1 and distance 0.05, the vertex
						// moves 0.05 along the normal.
						if (distance <= dif) {
							Vector3 offset = currentTransform.InverseTransformDirection(contact.normal * (1 - distance / (dif)) * dif);
							vertices [i] += offset;
						}
						i++;
					}
						
				}
				mesh.vertices = vertices;

				// Bounds and normals are recomputed after the vertices are written back.
				mesh.RecalculateBounds();
				mesh.RecalculateNormals();
			}
		}
	}
}
