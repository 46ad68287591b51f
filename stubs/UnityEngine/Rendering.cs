// Stand-in for the Unity engine (UnityEngine): meshes, renderers, textures and the camera. Nothing is drawn; the values are kept.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] points = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		public Vector3[] vertices
		{
			get => (Vector3[])points.Clone();
			set { points = (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public void RecalculateBounds()
		{
			if (points.Length == 0)
			{
				bounds = default(Bounds);
				return;
			}
			var min = new Vector3(points.Min(p => p.x), points.Min(p => p.y), points.Min(p => p.z));
			var max = new Vector3(points.Max(p => p.x), points.Max(p => p.y), points.Max(p => p.z));
			bounds = new Bounds { center = (min + max) * 0.5f, size = max - min };
		}

		// Each vertex gets the normalized sum of the normals of the triangles it belongs to.
		public void RecalculateNormals()
		{
			var sums = new Vector3[points.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = points[triangles[i]], b = points[triangles[i + 1]], c = points[triangles[i + 2]];
				Vector3 n = Vector3.Cross(b - a, c - a);
				sums[triangles[i]] += n; sums[triangles[i + 1]] += n; sums[triangles[i + 2]] += n;
			}
			normals = sums.Select(n => n.normalized).ToArray();
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		/// <summary>
		/// The rect, pivot and pixelsPerUnit arguments are ignored and only the texture is kept,
		/// unlike Unity, which stores them on the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
	}

	public class Font : Object
	{
	}

	public enum TextAnchor
	{
		MiddleCenter = 4
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public Vector3 localVelocity;
		public float minSize;
	}

	public class Animator : Behaviour
	{
		public string state;

		/// <summary>
		/// Play only records the state name here; Unity switches the animator to that state.
		/// </summary>
		public void Play(string stateName) => state = stateName;
	}

	public class CanvasRenderer : Component
	{
	}

	public class Camera : Behaviour
	{
		public static Camera main => Host.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");

		// Perspective projection with a field of view of 60 degrees, to pixels; z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = p.z * (float)Math.Tan(30f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
			return new Vector3((p.x / w + 1f) / 2f * Screen.width, (p.y / h + 1f) / 2f * Screen.height, p.z);
		}
	}
}
