/*
 * Counts time down each frame and destroys its game object once below zero.
 */
using System;
using UnityEngine;

[Serializable]
public class autoDestroy : MonoBehaviour
{
	public float time;

	public virtual void Update()
	{
		time -= Time.deltaTime;
		if (time < 0)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
