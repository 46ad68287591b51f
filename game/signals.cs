/*
 * Shows both brake signals while the vertical input axis is negative and hides them otherwise;
 * both start hidden.
 */
using System;
using UnityEngine;

[Serializable]
public class signals : MonoBehaviour
{
	public GameObject brakeSignalRight;

	public GameObject brakeSignalLeft;

	public virtual void Start()
	{
		brakeSignalRight.SetActive(false);
		brakeSignalLeft.SetActive(false);
	}

	public virtual void Update()
	{
		if (Input.GetAxis("Vertical") < 0)
		{
			brakeSignalRight.SetActive(true);
			brakeSignalLeft.SetActive(true);
		}
		else
		{
			brakeSignalRight.SetActive(false);
			brakeSignalLeft.SetActive(false);
		}
	}

	public virtual void Main()
	{
	}
}
