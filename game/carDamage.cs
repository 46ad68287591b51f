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

	private Mesh meshFilter;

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
		meshFilter = mainMesh.mesh;
		sqrDestRange = destroyRange * destroyRange;
		mainTransform = gameObject.transform;
		// This array is deformed in place and written back, so dents accumulate across hits.
		baseVertices = meshFilter.vertices;
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag != "nonDamage" && collision.contacts.Length > 0)
		{
			int num = 0;
			ContactPoint[] array = collision.contacts;
			for (int length = array.Length; num < length; num++)
			{
				Vector3 point = array[num].point;
				Vector3 relativeVelocity = collision.relativeVelocity;
				Vector3 vector = mainTransform.position - point;
				// Power is relative speed times how far the contact normal points toward the body
				// centre. Divided by maxCollPower and clamped: a 25 m/s head-on hit gives 25/50 =
				// 0.5.
				float num2 = relativeVelocity.magnitude * Vector3.Dot(array[num].normal, vector.normalized);
				OnMeshForce(point, Mathf.Clamp01(num2 / maxCollPower));
			}
		}
	}

	public virtual void OnMeshForce(Vector3 originPos, float force)
	{
		force = Mathf.Clamp01(force);
		int num = 0;
		int num2 = baseVertices.Length;
		while (num < num2)
		{
			Vector3 vector = Vector3.Scale(baseVertices[num], mainTransform.localScale);
			Vector3 vector2 = mainTransform.transform.position + mainTransform.transform.rotation * vector;
			Vector3 vector3 = vector2 - originPos;
			Vector3 vector4 = mainTransform.position - vector2;
			vector4.y = 0f;
			// Only vertices within destroyRange of the hit move, with falloff linear in squared
			// distance. With range 0.7 and a vertex 0.35 away: 0.1225/0.49 = 0.25, so the push is
			// force*0.75*maxDamage.
			if (vector3.sqrMagnitude < sqrDestRange)
			{
				float num3 = Mathf.Clamp01(vector3.sqrMagnitude / sqrDestRange);
				float num4 = force * (1f - num3) * maxDamage;
				// The direction is 95% of the way from pointing away from the hit to pointing at
				// the body's horizontal centre, so dents press inward.
				Vector3 vector5 = Vector3.Slerp(vector3, vector4, dirManipulator).normalized * num4;
				baseVertices[num] += Quaternion.Inverse(mainTransform.rotation) * vector5;
			}
			num++;
		}
		meshFilter.vertices = baseVertices;
		meshFilter.RecalculateBounds();
	}

	public virtual void Main()
	{
	}
}
