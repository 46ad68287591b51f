using System;
using UnityEngine;

/// <summary>
/// Keeps the last maxMarks skid marks in a ring. A mark joined to an earlier one is drawn as a quad
/// of markWidth between the two, lying on the ground.
/// </summary>
[Serializable]
public class skidmarks : MonoBehaviour
{
	public int maxMarks;

	public float markWidth;

	private Vector3[] positions;

	private Vector3[] normals;

	private int[] lastIndices;

	private int numMarks;

	private MeshFilter meshFilter;

	public skidmarks()
	{
		maxMarks = 1024;
		markWidth = 0.3f;
	}

	public virtual void Awake()
	{
		positions = new Vector3[maxMarks];
		normals = new Vector3[maxMarks];
		lastIndices = new int[maxMarks];
		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		meshFilter.mesh = new Mesh();
	}

	/// <summary>
	/// Returns the new mark's index. lastIndex -1 starts a new trail.
	/// </summary>
	public virtual int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex)
	{
		int index = numMarks % maxMarks;
		positions[index] = pos;
		normals[index] = normal;
		lastIndices[index] = lastIndex;
		numMarks++;
		UpdateMesh();
		return index;
	}

	public virtual void UpdateMesh()
	{
		int count = numMarks < maxMarks ? numMarks : maxMarks;
		int quads = 0;
		for (int i = 0; i < count; i++)
		{
			if (lastIndices[i] != -1)
			{
				quads++;
			}
		}
		Vector3[] vertices = new Vector3[quads * 4];
		int[] triangles = new int[quads * 6];
		int v = 0;
		int t = 0;
		for (int i = 0; i < count; i++)
		{
			if (lastIndices[i] == -1)
			{
				continue;
			}
			Vector3 from = positions[lastIndices[i]];
			Vector3 to = positions[i];
			Vector3 side = Vector3.Cross(to - from, normals[i]).normalized * (markWidth * 0.5f);
			// The quad is lifted a little along the normal so it lies on the ground, not in it.
			Vector3 lift = normals[i] * 0.02f;
			vertices[v] = transform.InverseTransformPoint(from - side + lift);
			vertices[v + 1] = transform.InverseTransformPoint(from + side + lift);
			vertices[v + 2] = transform.InverseTransformPoint(to - side + lift);
			vertices[v + 3] = transform.InverseTransformPoint(to + side + lift);
			triangles[t] = v;
			triangles[t + 1] = v + 2;
			triangles[t + 2] = v + 1;
			triangles[t + 3] = v + 2;
			triangles[t + 4] = v + 3;
			triangles[t + 5] = v + 1;
			v += 4;
			t += 6;
		}
		Mesh mesh = meshFilter.mesh;
		mesh.triangles = new int[0];
		mesh.vertices = vertices;
		mesh.triangles = triangles;
	}

	public virtual void Main()
	{
	}
}
