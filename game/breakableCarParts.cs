/*
 * Applies damage to a car's detachable parts on collision and drives its brake lights. Awake
 * caches the transforms, renderers and colliders of the assigned parts. OnCollisionEnter reads the
 * name of the car's own collider that was hit and acts on that name: it drops mirrors as loose
 * rigid bodies, hides lamps, or swaps bumper meshes and detaches a bumper after repeated hard
 * hits. Breaking a rear lamp sets a flag that Update reads, so that lamp's brake signal is no
 * longer switched on when the vertical axis is negative.
 */
using System;
using UnityEngine;

[Serializable]
public class breakableCarParts : MonoBehaviour
{
	private MeshFilter meshFilter;

	public Transform explosionPrefab;

	public int durability;

	public GameObject RightHeadLight;

	public GameObject LeftHeadLight;

	public GameObject RightRearLight;

	public GameObject LeftRearLight;

	public GameObject RightMirror;

	public GameObject LeftMirror;

	public GameObject FrontBumper;

	public int FrontBumperCollisionCount;

	public Mesh FrontBumperAlternateMesh;

	public GameObject RearBumper;

	public int RearBumperCollisionCount;

	public Mesh RearBumperAlternateMesh;

	public GameObject windows;

	public Texture brokenWindows;

	public GameObject brakeSignalRight;

	public GameObject brakeSignalLeft;

	private bool brakeSignalRightDestroyed;

	private bool brakeSignalLeftDestroyed;

	private MeshFilter FrontBumperTempMesh;

	private MeshFilter RearBumperTempMesh;

	private Transform FrontBumperTransform;

	private Transform RearBumperTransform;

	private Transform RightMirrorTransform;

	private Transform LeftMirrorTransform;

	private MeshRenderer RightHeadLightRenderer;

	private MeshRenderer LeftHeadLightRenderer;

	private MeshRenderer RightRearLightRenderer;

	private MeshRenderer LeftRearLightRenderer;

	private Collider RightHeadLightPhysbox;

	private Collider LeftHeadLightPhysbox;

	private Collider RightRearLightPhysbox;

	private Collider LeftRearLightPhysbox;

	public virtual void Awake()
	{
		FrontBumperTempMesh = (MeshFilter)FrontBumper.GetComponent(typeof(MeshFilter));
		RearBumperTempMesh = (MeshFilter)RearBumper.GetComponent(typeof(MeshFilter));
		brakeSignalRight.SetActive(false);
		brakeSignalLeft.SetActive(false);
		FrontBumperTransform = FrontBumper.transform;
		RearBumperTransform = RearBumper.transform;
		RightMirrorTransform = RightMirror.transform;
		LeftMirrorTransform = LeftMirror.transform;
		RightHeadLightRenderer = (MeshRenderer)RightHeadLight.GetComponent<Renderer>();
		LeftHeadLightRenderer = (MeshRenderer)LeftHeadLight.GetComponent<Renderer>();
		RightRearLightRenderer = (MeshRenderer)RightRearLight.GetComponent<Renderer>();
		LeftRearLightRenderer = (MeshRenderer)LeftRearLight.GetComponent<Renderer>();
		RightHeadLightPhysbox = RightHeadLight.GetComponent<Collider>();
		LeftHeadLightPhysbox = LeftHeadLight.GetComponent<Collider>();
		RightRearLightPhysbox = RightRearLight.GetComponent<Collider>();
		LeftRearLightPhysbox = LeftRearLight.GetComponent<Collider>();
	}

	public virtual void OnCollisionEnter(Collision other)
	{
		// With no contacts the point stays default and the name stays null. No part name then
		// matches, but the effect is still spawned, because null differs from every wheel name.
		ContactPoint contactPoint = default(ContactPoint);
		string colliderName = null;
		for (int i = 0; i < other.contacts.Length; i++)
		{
			// Every pass reads contacts[0], so the name and point always come from the first
			// contact, however many contacts there are.
			colliderName = other.contacts[0].thisCollider.name;
			contactPoint = other.contacts[0];
		}
		// Turns the effect so its up axis follows the contact normal.
		Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contactPoint.normal);
		Vector3 point = contactPoint.point;
		// Hits on the four wheel colliders, and hits from objects tagged nonDamage, spawn no
		// effect.
		if (colliderName != "WheelsFL" && colliderName != "WheelsFR" && colliderName != "WheelsRL" && colliderName != "WheelsRR" && other.gameObject.tag != "nonDamage")
		{
			UnityEngine.Object.Instantiate(explosionPrefab, point, rotation);
		}
		if (colliderName == "mirrorRight")
		{
			// Adding a rigid body and clearing the parent lets the mirror fall away under physics
			// on its own.
			RightMirror.AddComponent<Rigidbody>();
			RightMirrorTransform.parent = null;
		}
		if (colliderName == "mirrorLeft")
		{
			LeftMirror.AddComponent<Rigidbody>();
			LeftMirrorTransform.parent = null;
		}
		if (colliderName == "headlightRight")
		{
			// The lamp is hidden and its collider made a trigger, so it no longer blocks
			// physically while staying in the hierarchy.
			RightHeadLightRenderer.enabled = false;
			RightHeadLightPhysbox.isTrigger = true;
		}
		if (colliderName == "headlightLeft")
		{
			LeftHeadLightRenderer.enabled = false;
			LeftHeadLightPhysbox.isTrigger = true;
		}
		if (colliderName == "rearlightRight")
		{
			RightRearLightRenderer.enabled = false;
			RightRearLightPhysbox.isTrigger = true;
			// Marks the right brake signal so Update no longer switches it on.
			brakeSignalRightDestroyed = true;
		}
		if (colliderName == "rearlightLeft")
		{
			LeftRearLightRenderer.enabled = false;
			LeftRearLightPhysbox.isTrigger = true;
			brakeSignalLeftDestroyed = true;
		}
		// Bumper damage needs a relative speed above durability and a source not tagged nonDamage.
		// Each such hit adds one to the count.
		if (colliderName == "frontBumper" && other.relativeVelocity.magnitude > durability && other.gameObject.tag != "nonDamage")
		{
			FrontBumperCollisionCount++;
			// Every qualifying front hit swaps in the alternate mesh and also puts the broken
			// texture on the windows' material.
			FrontBumperTempMesh.mesh = FrontBumperAlternateMesh;
			windows.GetComponent<Renderer>().material.mainTexture = brokenWindows;
			// Counts 1 and 2 only change the mesh; from count 3 a rigid body is added and the
			// bumper is unparented.
			if (FrontBumperCollisionCount > 2 && other.relativeVelocity.magnitude > durability)
			{
				FrontBumper.AddComponent<Rigidbody>();
				FrontBumperTransform.parent = null;
			}
		}
		if (colliderName == "rearBumper" && other.relativeVelocity.magnitude > durability && other.gameObject.tag != "nonDamage")
		{
			RearBumperCollisionCount++;
			RearBumperTempMesh.mesh = RearBumperAlternateMesh;
			if (RearBumperCollisionCount > 2 && other.relativeVelocity.magnitude > durability)
			{
				RearBumper.AddComponent<Rigidbody>();
				RearBumperTransform.parent = null;
			}
		}
	}

	public virtual void Update()
	{
		// A negative vertical input lights each brake signal whose rear lamp is intact; any other
		// value turns both off.
		if (Input.GetAxis("Vertical") < 0)
		{
			if (!brakeSignalRightDestroyed)
			{
				brakeSignalRight.SetActive(true);
			}
			if (!brakeSignalLeftDestroyed)
			{
				brakeSignalLeft.SetActive(true);
			}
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
