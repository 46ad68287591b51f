/*
 * Reads gas, brake and steering from the scene's MobileControls each frame and sends them as
 * SetSteering, SetGas and SetBrake messages to components on its own GameObject. It also eases the
 * HUD health bar toward the Health ratio. Disable reports the car to GameManager as destroyed.
 */
using UnityEngine;

public class CarPlayer : MonoBehaviour {

	Vector3 input;
	MobileControls mC;
	Rigidbody m_rigidbody;
	UIElements ui;
	Health health;

	void Start () 
	{
		mC = GameObject.Find("MobileControls").GetComponent<MobileControls>();
		m_rigidbody = GetComponent<Rigidbody>();
		ui = UIElements.instance;
		health = GetComponent<Health>();
	}

	void Update () {
		input = Vector3.zero;
		input.x = mC.steering.position.x;
		// Gas wins over brake when both are tapped.
		if (mC.gas.tapCount >= 1)
			input.y = 1f;
		else if (mC.brake.tapCount >= 1) {
			input.y = -1f;
			// While the car moves forward in its own space, brake sets input.z so SetBrake gets
			// true; otherwise y stays -1 and the car reverses.
			if (transform.InverseTransformDirection(m_rigidbody.velocity).z > 0) input.z = 1f;
			else input.y = -1f;
		}

		gameObject.SendMessage("SetSteering",input.x);
		gameObject.SendMessage("SetGas",input.y);
		gameObject.SendMessage("SetBrake",input.z == 0 ? false : true);

		// The HUD bar moves at most 0.1 per second toward curHealth / maxHealth.
		ui.healthBarImage.fillAmount = Mathf.MoveTowards(ui.healthBarImage.fillAmount, (float)health.curHealth / (float)health.maxHealth, Time.deltaTime * 0.1f);

	}
	public void Disable()
	{
		gameObject.SendMessage("DisableCarControl");
		GameManager.instance.DestroyedCar(gameObject);
		Destroy(this);
	}
}
