/*
 * Holds integer health for a car and, when hb is set, a floating bar under the "Healthbars" object
 * that follows the car on screen. ChangeHealth clamps every change. Reaching zero runs Die once:
 * it hides the bar, attaches smoke and calls Disable on CarAI or, failing that, CarPlayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Health : MonoBehaviour {

	public int maxHealth;
	public int curHealth;
	public GameObject smokePrefab;
	bool alive;

	public Vector3 healthBarOffset;
	Camera cam;
	Image healthbar;
	RectTransform healthbarBackground;
	public GameObject hb;

	void Start () {
		curHealth = maxHealth;
		alive = true;

		cam = Camera.main;

		// Without a bar prefab, no bar is built and Update returns early.
		if( hb == null ) return;
		GameObject healthBarGameObject = Instantiate(hb) as GameObject;
		healthBarGameObject.transform.SetParent(GameObject.Find("Healthbars").transform, false);

		healthbarBackground = healthBarGameObject.GetComponent<RectTransform>();
		healthbarBackground.localScale = Vector3.one;
		healthbarBackground.offsetMin = new Vector2(0, 0);
		healthbarBackground.offsetMax = new Vector2(0, 0);
		// The prefab's first child must hold the fill Image.
		healthbar = healthBarGameObject.transform.GetChild(0).gameObject.GetComponent<Image>();
		healthbarBackground.gameObject.SetActive(true);
	}

	void Update()
	{
		if(hb == null || !alive) return;
		// The fill moves at most 0.2 per second toward curHealth / maxHealth.
		healthbar.fillAmount = Mathf.MoveTowards(healthbar.fillAmount, (float)curHealth / (float)maxHealth, Time.deltaTime * .2f);
		Vector3 pos = cam.WorldToScreenPoint(transform.position);

		pos -= healthBarOffset;

		// Anchors are fractions of the screen, giving a box 0.25 wide centred on the car. For
		// example, x = 480 on a 960-pixel screen spans 0.375 to 0.625.
		healthbarBackground.anchorMin = new Vector2(pos.x/Screen.width-.125f,pos.y/Screen.height+0.05f);
		healthbarBackground.anchorMax = healthbarBackground.anchorMin + new Vector2(.25f,.1f);
		healthbarBackground.offsetMin = new Vector2(0, 0);
		healthbarBackground.offsetMax = new Vector2(0,0);

		// pos.z is the car's distance from the camera, so the scale stays between 0.5 and 0.6; 55
		// units gives 0.55.
		healthbarBackground.localScale = Vector3.one * Mathf.Clamp(pos.z / 100f, .5f, .6f);
	}


	public void ChangeHealth(int h)
	{
		// For example, 10 + (-15) clamps to 0 and triggers Die.
		curHealth = Mathf.Clamp(curHealth + h, 0, maxHealth);
		if(curHealth <= 0) Die();
	}

	void Die()
	{
		// The alive flag stops later zero-health hits from spawning more smoke or disabling the
		// car again.
		if(alive)
		{
			if( healthbarBackground != null )
				healthbarBackground.gameObject.SetActive(false);
			alive = false;
			(Instantiate(smokePrefab, transform.position, Quaternion.identity) as GameObject).transform.parent = transform;
			if(gameObject.GetComponent<CarAI>() != null) gameObject.GetComponent<CarAI>().Disable();
			else if(gameObject.GetComponent<CarPlayer>() != null) gameObject.GetComponent<CarPlayer>().Disable();
		}
	}
}
