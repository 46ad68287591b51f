using UnityEngine;

/// <summary>
/// A touch zone whose RectTransform anchors are fractions of the screen. A touch inside it gives
/// its tap count and its offset from the zone's centre, -1..1 on each axis.
/// </summary>
public class JoystickCS : MonoBehaviour {

	public Vector2 position;
	public int tapCount;

	RectTransform zone;

	void Start () {
		zone = GetComponent<RectTransform>();
	}

	void Update () {
		position = new Vector2(0, 0);
		tapCount = 0;
		Vector2 min = new Vector2(zone.anchorMin.x * Screen.width, zone.anchorMin.y * Screen.height);
		Vector2 max = new Vector2(zone.anchorMax.x * Screen.width, zone.anchorMax.y * Screen.height);
		foreach (Touch touch in Input.touches) {
			if (touch.position.x >= min.x && touch.position.x <= max.x && touch.position.y >= min.y && touch.position.y <= max.y) {
				tapCount = touch.tapCount;
				position = new Vector2(
					Mathf.Clamp((touch.position.x - (min.x + max.x) / 2f) / ((max.x - min.x) / 2f), -1f, 1f),
					Mathf.Clamp((touch.position.y - (min.y + max.y) / 2f) / ((max.y - min.y) / 2f), -1f, 1f));
			}
		}
	}
}
