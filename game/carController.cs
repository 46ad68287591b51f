/*
 * Drives a wheeled car from steering, gas and brake values set through its setters, and animates
 * its wheels and skid marks. FixedUpdate eases the steering angle and applies motor and brake
 * torque to each wheel collider. It also shifts through the gears array based on the average
 * drive-wheel rpm. Update places each visual wheel on the ground with a raycast, spins it, and
 * asks a skidmarks object in the scene for marks when a wheel slips. DisableCarControl zeroes the
 * controls, leaves the wheels braked and stops both loops.
 */
using System;
using UnityEngine;

[Serializable]
public class Wheels
{
	public WheelCollider collider;

	public Transform[] wheelPref;

	public bool driveWheel;

	public bool steerWheel;

	public bool rearWheel;

	public int lastSkidmark;

	public float rotationValue;

	public Wheels()
	{
		// -1 is the value kept while the wheel isn't skidding; it is passed back to AddSkidMark on
		// the next skid.
		lastSkidmark = -1;
	}
}

[Serializable]
public class carController : MonoBehaviour
{
	private Transform tr;

	public Wheels[] wheels;

	public float maxWheelAngle;

	private float currentWheelAngle;

	private float wheelAngleVelocity;

	public float power;

	private float enginePower;

	public float maxPower;

	public float minPower;

	public float breakPower;

	private float currentRPM;

	public float[] gears;

	private int currentGear;

	/// <summary>
	/// Number of drive wheels, counted in Start and used to average their rpm.
	/// </summary>
	private int driveWheels;

	private skidmarks skid;

	private float slip;

	private float gas;

	private float side;

	private bool brake;

	private bool destroyed;

	public carController()
	{
		maxWheelAngle = 25f;
		power = 600f;
		maxPower = 1000f;
		minPower = 600f;
		breakPower = 1000f;
		slip = 1f;
	}

	public virtual void SetSteering(float s)
	{
		side = s;
	}

	public virtual void SetGas(float s)
	{
		gas = s;
	}

	public virtual void SetBrake(bool s)
	{
		brake = s;
	}

	public virtual void DisableCarControl()
	{
		gas = side = 0f;
		brake = false;
		// Destroy takes effect at the end of the frame, so the wheel loop below still runs.
		UnityEngine.Object.Destroy(this);
		for (int i = 0; i < wheels.Length; i++)
		{
			wheels[i].collider.motorTorque = 0f;
			// A fixed brake torque of 100 holds the car once control is removed.
			wheels[i].collider.brakeTorque = 100f;
			if (wheels[i].steerWheel)
			{
				wheels[i].collider.steerAngle = 0f;
			}
		}
		destroyed = true;
	}

	public virtual void Start()
	{
		skid = (skidmarks)UnityEngine.Object.FindObjectOfType(typeof(skidmarks));
		tr = transform;
		Vector3 centerOfMass = GetComponent<Rigidbody>().centerOfMass;
		// Places the centre of mass at local y -0.6 and z 0.2, overriding those two components of
		// the physics default.
		centerOfMass.y = -0.6f;
		centerOfMass.z = 0.2f;
		GetComponent<Rigidbody>().centerOfMass = centerOfMass;
		for (int i = 0; i < wheels.Length; i++)
		{
			if (wheels[i].driveWheel)
			{
				driveWheels++;
			}
		}
		destroyed = false;
	}

	public virtual void FixedUpdate()
	{
		if (destroyed)
		{
			return;
		}
		float speed = GetComponent<Rigidbody>().velocity.magnitude;
		if (side != 0f)
		{
			// Steering lock shrinks with speed: with maxWheelAngle 25 at 50 m/s, the target is
			// 12.5 degrees times the steering input, and it reaches zero at 100 m/s.
			currentWheelAngle = Mathf.SmoothDamp(currentWheelAngle, (maxWheelAngle - maxWheelAngle * speed / 100f) * side, ref wheelAngleVelocity, 0.1f * Time.timeScale);
		}
		else
		{
			currentWheelAngle = Mathf.SmoothDamp(currentWheelAngle, 0f, ref wheelAngleVelocity, 0.1f * Time.timeScale);
			// Leftover angles under 3 degrees snap straight.
			if (Mathf.Abs(currentWheelAngle) < 3f)
			{
				currentWheelAngle = 0f;
			}
		}
		currentRPM = 0f;
		for (int i = 0; i < wheels.Length; i++)
		{
			if (wheels[i].driveWheel)
			{
				// Torque is power times the current gear ratio times gas, so negative gas drives
				// backward.
				wheels[i].collider.motorTorque = power * gears[currentGear] * gas;
				currentRPM += wheels[i].collider.rpm;
			}
			if (wheels[i].steerWheel)
			{
				wheels[i].collider.steerAngle = currentWheelAngle;
			}
			// Each sign is ±1, or NaN when gas or rpm is zero, which makes the comparison false. A
			// wheel brakes when gas opposes its spin; for example, gas -1 at rpm 200 gives -1 for
			// both signs.
			float gasSign = gas / Mathf.Abs(gas);
			float reverseSpinSign = -wheels[i].collider.rpm / Mathf.Abs(wheels[i].collider.rpm);
			if (gasSign == reverseSpinSign)
			{
				wheels[i].collider.brakeTorque = breakPower;
			}
			else
			{
				wheels[i].collider.brakeTorque = 0f;
			}
			// The brake input overrides the rear wheels' torque with a fixed 2300.
			if (brake && wheels[i].rearWheel)
			{
				wheels[i].collider.brakeTorque = 2300f;
			}
		}
		currentRPM /= driveWheels;
		enginePower = Mathf.Abs(currentRPM * gears[currentGear]);
		// Shifts at most one gear per physics step. For example, an average rpm of 500 with a
		// ratio of 3 gives 1500, which is above 1000, so the car shifts up.
		if (enginePower > maxPower && currentGear < gears.Length - 1)
		{
			currentGear++;
		}
		if (enginePower < minPower && currentGear > 0)
		{
			currentGear--;
		}
	}

	public virtual void Update()
	{
		if (!destroyed)
		{
			for (int i = 0; i < wheels.Length; i++)
			{
				RaycastHit hitInfo = default(RaycastHit);
				for (int j = 0; j < wheels[i].wheelPref.Length; j++)
				{
					Transform wheelTransform = wheels[i].wheelPref[j];
					Vector3 wheelCenter = wheels[i].collider.transform.TransformPoint(wheels[i].collider.center);
					// The ray reaches suspension travel plus radius. On a hit the wheel sits one
					// radius above the ground; otherwise it hangs at full suspension extension.
					if (Physics.Raycast(wheelCenter, -wheels[i].collider.transform.up, out hitInfo, wheels[i].collider.suspensionDistance + wheels[i].collider.radius))
					{
						wheelTransform.position = hitInfo.point + wheels[i].collider.transform.up * wheels[i].collider.radius;
					}
					else
					{
						wheelTransform.position = wheelCenter - wheels[i].collider.transform.up * wheels[i].collider.suspensionDistance;
					}
					wheelTransform.rotation = wheels[i].collider.transform.rotation * Quaternion.Euler(wheels[i].rotationValue, wheels[i].collider.steerAngle, 0f);
				}
				// Multiplying rpm by 6 gives degrees per second (360 / 60).
				wheels[i].rotationValue += wheels[i].collider.rpm * 6 * Time.deltaTime;
				WheelHit hit = default(WheelHit);
				wheels[i].collider.GetGroundHit(out hit);
				// A skid needs a grounded wheel, a skidmarks object, and either sideways slip
				// above 8 or forward slip above 0.3, both scaled by the time scale.
				if ((Mathf.Abs(hit.sidewaysSlip) > 8f * Time.timeScale && skid != null && wheels[i].collider.isGrounded) || (Mathf.Abs(hit.forwardSlip) > 0.3f * Time.timeScale && skid != null && wheels[i].collider.isGrounded))
				{
					// The mark uses the last visual-wheel raycast hit. Its return value is stored
					// and passed back on the next call.
					wheels[i].lastSkidmark = skid.AddSkidMark(hitInfo.point, hitInfo.normal, 1f, wheels[i].lastSkidmark);
					slip = Mathf.Abs(hit.sidewaysSlip) / 70f;
				}
				else
				{
					wheels[i].lastSkidmark = -1;
					slip = 0f;
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
