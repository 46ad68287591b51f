/*
 * Holds the three joysticks that CarPlayer reads for gas, brake and steering.
 */
using UnityEngine;

public class MobileControls : MonoBehaviour {

	public JoystickCS gas;
	public JoystickCS brake;
	public JoystickCS steering;
}
