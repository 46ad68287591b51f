/*
 * Turns a hydrant into a timed water fountain after the player rams it. A qualifying hit frees its
 * rigid body and sets destroyed. From then on, Update starts the emitters once and casts a ray
 * upward each frame. A player above switches to a high-pressure mode in which the physbox pushes
 * up with pressurePower; a clear ray restores the normal spray. DisableFountainWithDelay waits
 * duration seconds, shuts the water off, resets the physbox and removes the component.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class hydrant : MonoBehaviour
{
	public bool destroyed;

	public Transform fountainPosition;

	public ParticleEmitter waterPressure;

	public ParticleEmitter waterSplashTop;

	public ParticleEmitter waterSplashDown;

	public ParticleEmitter waterGround;

	public GameObject physbox;

	public int pressurePower;

	public int duration;

	private bool startFountain;

	private bool blockedFountain;

	private bool normalFountain;

	private Rigidbody mainRigidbody;

	private Transform fountainTransform;

	public virtual void Awake()
	{
		mainRigidbody = GetComponent<Rigidbody>();
		fountainTransform = fountainPosition.transform;
	}

	public virtual void OnCollisionEnter(Collision other)
	{
		// Only a Player-tagged object moving faster than 5 relative to the hydrant sets it off;
		// later hits are ignored.
		if (other.relativeVelocity.magnitude > 5 && other.gameObject.tag == "Player" && !destroyed)
		{
			// Making the body non-kinematic with gravity hands it to physics from this hit on.
			mainRigidbody.isKinematic = false;
			mainRigidbody.useGravity = true;
			destroyed = true;
		}
	}

	public virtual void Update()
	{
		if (destroyed)
		{
			FountainOn();
			RaycastHit hitInfo;
			if (Physics.Raycast(fountainTransform.position, Vector3.up, out hitInfo, 100f))
			{
				// A ray that hits something not tagged Player leaves the current mode as it is.
				if (hitInfo.collider.tag == "Player")
				{
					blockedFountain = true;
					FountainPressure();
				}
			}
			else
			{
				// FountainNormal reads normalFountain before it is set here, so the first clear
				// frame only arms the flag and the reset runs on later clear frames.
				FountainNormal();
				normalFountain = true;
			}
		}
		StartCoroutine(DisableFountainWithDelay());
	}

	public virtual void FountainOn()
	{
		if (!startFountain)
		{
			waterPressure.GetComponent<ParticleEmitter>().emit = true;
			waterSplashTop.GetComponent<ParticleEmitter>().emit = true;
			waterSplashDown.GetComponent<ParticleEmitter>().emit = true;
			waterGround.GetComponent<ParticleEmitter>().emit = true;
			// A solid physbox collides with objects above the fountain.
			physbox.GetComponent<Collider>().isTrigger = false;
			startFountain = true;
		}
	}

	public virtual void FountainPressure()
	{
		if (blockedFountain)
		{
			// While blocked, the physbox pushes upward with pressurePower along its local y, the
			// top splash stops, and the spray speed drops to 1.
			physbox.GetComponent<ConstantForce>().relativeForce = new Vector3(0f, pressurePower, 0f);
			waterPressure.GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, 1f, 0f);
			waterSplashTop.GetComponent<ParticleEmitter>().emit = false;
			waterSplashDown.GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, 1f, 0f);
			waterGround.GetComponent<ParticleEmitter>().minSize = 3f;
			blockedFountain = false;
		}
	}

	public virtual void FountainNormal()
	{
		if (normalFountain)
		{
			physbox.GetComponent<ConstantForce>().relativeForce = new Vector3(0f, 0f, 0f);
			// Puts the physbox back at local position (0, -3, 0).
			physbox.transform.localPosition = new Vector3(0f, -3f, 0f);
			waterSplashTop.GetComponent<ParticleEmitter>().emit = true;
			waterPressure.GetComponent<ParticleEmitter>().localVelocity = new Vector3(0f, 10f, 0f);
			waterGround.GetComponent<ParticleEmitter>().minSize = 0.8f;
			normalFountain = false;
		}
	}

	public virtual IEnumerator DisableFountainWithDelay()
	{
		if (destroyed)
		{
			// duration is in seconds; all water stops 0.5 seconds after the spray.
			yield return new WaitForSeconds(duration);
			waterPressure.GetComponent<ParticleEmitter>().emit = false;
			yield return new WaitForSeconds(0.5f);
			physbox.GetComponent<Collider>().isTrigger = true;
			physbox.GetComponent<ConstantForce>().relativeForce = new Vector3(0f, 0f, 0f);
			physbox.transform.localPosition = new Vector3(0f, -3f, 0f);
			waterSplashTop.GetComponent<ParticleEmitter>().emit = false;
			waterSplashDown.GetComponent<ParticleEmitter>().emit = false;
			waterGround.GetComponent<ParticleEmitter>().emit = false;
			destroyed = false;
			// Removing the component ends Update, so the hydrant never restarts.
			UnityEngine.Object.Destroy(this);
		}
	}

	public virtual void Main()
	{
	}
}
