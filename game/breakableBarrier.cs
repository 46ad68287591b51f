/*
 * Breaks a barrier apart when something hits it faster than its strength value. The collider is
 * destroyed and the renderer hidden. Two prepared pieces are then activated and detached as
 * separate scene objects, and the barrier object itself is destroyed.
 */
using System;
using UnityEngine;

[Serializable]
public class breakableBarrier : MonoBehaviour
{
	public int strength;

	public GameObject Part1;

	public GameObject Part2;

	public bool destroyed;

	private MeshRenderer mainRenderer;

	private Transform part1Transform;

	private Transform part2Transform;

	private Collider physbox;

	public virtual void Awake()
	{
		mainRenderer = (MeshRenderer)GetComponent<Renderer>();
		part1Transform = Part1.transform;
		part2Transform = Part2.transform;
		physbox = gameObject.GetComponent<Collider>();
	}

	public virtual void OnCollisionEnter(Collision other)
	{
		if (other.relativeVelocity.magnitude > strength && !destroyed)
		{
			UnityEngine.Object.Destroy(physbox);
			mainRenderer.enabled = false;
			Part1.SetActive(true);
			Part2.SetActive(true);
			// Unparenting the pieces first keeps them alive when the barrier's own object is
			// destroyed two lines below.
			part1Transform.parent = null;
			part2Transform.parent = null;
			UnityEngine.Object.Destroy(gameObject);
			// The flag stops later collisions in the same frame from repeating the break.
			destroyed = true;
		}
	}

	public virtual void Main()
	{
	}
}
