/*
 * Turns the public input vector into wheel collider settings each frame: x steers the front pair,
 * y drives the rear pair and z brakes all four.
 */
using UnityEngine;

public class Car : MonoBehaviour {

	public float maxTorque;
	public float maxSteer;
	public float brakeTorque;
	public Vector3 input;

	public WheelCollider wheelFL;
	public WheelCollider wheelFR;
	public WheelCollider wheelRL;
	public WheelCollider wheelRR;


	void Start() {
	}
	
	void Update () {
		// Both front wheels ease toward input.x * maxSteer at 90 degrees per second, starting from
		// the left wheel's angle, so they always share one value.
		wheelFR.steerAngle = 
			wheelFL.steerAngle = 
			Mathf.MoveTowards(wheelFL.steerAngle, input.x * maxSteer, 90 * Time.deltaTime);
		
		wheelRL.motorTorque = input.y * maxTorque;
		wheelRR.motorTorque = input.y * maxTorque;
		wheelRL.brakeTorque = input.z * brakeTorque;
		wheelRR.brakeTorque = input.z * brakeTorque;
		wheelFR.brakeTorque = input.z * brakeTorque;
		wheelFL.brakeTorque = input.z * brakeTorque;
	}
}
