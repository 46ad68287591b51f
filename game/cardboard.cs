/*
 * Swaps in a crushed mesh and emits dust for half a second the first time something hits it faster
 * than 10.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class cardboard : MonoBehaviour
{
	public Mesh destroyedMesh;

	public bool destroyed;

	public ParticleEmitter dustEmitter;

	private MeshFilter tempMesh;

	public virtual void Awake()
	{
		tempMesh = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
	}

	public virtual IEnumerator OnCollisionEnter(Collision other)
	{
		if (other.relativeVelocity.magnitude > 10 && !destroyed)
		{
			tempMesh.mesh = destroyedMesh;
			// Set before the wait, so hits during or after the dust burst do nothing.
			destroyed = true;
			dustEmitter.emit = true;
			yield return new WaitForSeconds(0.5f);
			dustEmitter.emit = false;
		}
	}

	public virtual void Main()
	{
	}
}
