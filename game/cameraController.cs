/*
 * Drives a third-person camera in LateUpdate, after targets have moved for the frame. Right mouse
 * clicks toggle between two modes. In orbit mode the camera circles the target under mouse
 * control. In chase mode it follows behind the target, easing toward its heading and toward a set
 * height above it. Start seeds the orbit angles from the camera's initial rotation.
 */
using System;
using UnityEngine;

[Serializable]
public class cameraController : MonoBehaviour
{
	public Transform target;

	private bool orbit;

	public float distance;

	private float maxDistance;

	public float height;

	public float heightDamping;

	public float rotationDamping;

	public float xSpeed;

	public float ySpeed;

	public int yMinLimit;

	public int yMaxLimit;

	private float x;

	private float y;

	public cameraController()
	{
		distance = 10f;
		height = 5f;
		heightDamping = 2f;
		rotationDamping = 3f;
		xSpeed = 250f;
		ySpeed = 120f;
		yMinLimit = -20;
		yMaxLimit = 80;
	}

	public virtual void Start()
	{
		Vector3 eulerAngles = transform.eulerAngles;
		x = eulerAngles.y;
		y = eulerAngles.x;
		maxDistance = distance;
	}

	public virtual void LateUpdate()
	{
		if (Input.GetMouseButtonDown(1))
		{
			orbit = !orbit;
		}
		// Without a target the mode toggle still works, but the camera stays where it is.
		if (!target)
		{
			return;
		}
		if (orbit)
		{
			// The 0.02 factor scales the mouse delta; at xSpeed 250, a delta of 1 turns the orbit
			// by 5 degrees.
			x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
			// Pitch is kept between yMinLimit and yMaxLimit, by default -20 to 80 degrees.
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			Quaternion rotation = Quaternion.Euler(y, x, 0f);
			Vector3 orbitPosition = rotation * new Vector3(0f, 0f, -distance) + target.position;
			transform.rotation = rotation;
			transform.position = orbitPosition;
			return;
		}
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		// Damping times deltaTime is the fraction of the gap closed this frame, so larger damping
		// follows faster.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);
		transform.position = target.position;
		// The camera steps back distance units along the eased heading, and its height is then
		// replaced by the eased height, so the target's pitch never tilts the offset.
		transform.position = transform.position - currentRotation * Vector3.forward * distance;
		Vector3 position = transform.position;
		position.y = currentHeight;
		transform.position = position;
		transform.LookAt(target);
	}

	public static float ClampAngle(float angle, float min, float max)
	{
		// Wraps at most one turn before clamping; with the defaults, 400 becomes 40 and stays 40
		// after the clamp.
		if (angle < -360)
		{
			angle += 360;
		}
		if (angle > 360)
		{
			angle -= 360;
		}
		return Mathf.Clamp(angle, min, max);
	}

	public virtual void Main()
	{
	}
}
