/*
 * Destroys its own game object two seconds after Main runs.
 */
using System;
using UnityEngine;

[Serializable]
public class destroy : MonoBehaviour
{
	public virtual void Main()
	{
		UnityEngine.Object.Destroy(gameObject, 2f);
	}
}
