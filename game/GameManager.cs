/*
 * Tracks the cars tagged "Car" in activeCars and ends the round when a car is destroyed. A
 * destroyed AI car wins the round once one car remains. A destroyed car without CarAI loses it.
 * The playing flag keeps only the first Win or Lose. Winning stores the highest cleared level and
 * adds credits in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameManager : MonoBehaviour {

	public static GameManager instance;
	public int cars;
	public WaypointGroup waypointGroup;
	public List<Transform> activeCars;
	public Transform[] waypoints;
	public bool playing;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// The count and the spawn list come from the same tag. Transforms already in activeCars
		// are skipped and their names are printed.
		cars = GameObject.FindGameObjectsWithTag("Car").Length;
		waypoints = waypointGroup.GetPositions();
		GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag ("Car");
		playing = true;
		foreach (GameObject spawnPoint in spawnPoints) {
			if( !activeCars.Contains( spawnPoint.transform ) ){
				activeCars.Add (spawnPoint.transform);
			}
			else{
				print( spawnPoint.name );
			}
		}
	}

	public void DestroyedCar(GameObject g)
	{
		RemoveCar(g.transform);
		if( g.GetComponent<CarAI>() != null) {
			// Count is checked after removal, so 1 means a single car is left in activeCars.
			if(activeCars.Count == 1) Win();
		}
		else Lose();
	}

	void EndGame()
	{
		playing = false;
		UIElements.instance.menuIngame.SetActive(false);
		GameObject.Find("MobileControls").SetActive(false);
		if( CrossPromoNewGUI.instance != null)
			CrossPromoNewGUI.instance.hide = false;
		Utility.instance.Interstitial();
	}

	public void Win()
	{
		if(playing)
		{
			EndGame();

			// Saves the highest scene index won as "level".
			if(PlayerPrefs.GetInt("level") < Application.loadedLevel)
			{
				PlayerPrefs.SetInt("level",Application.loadedLevel);
			}

			int cur = PlayerPrefs.GetInt("Credits");
			// Credits scale with the scene index; for example, winning scene 3 adds 300.
			cur += Application.loadedLevel * 100;
			PlayerPrefs.SetInt("Credits",cur);


			UIElements.instance.menuWin.SetActive(true);

			// With levelCount 5, scene 3 shows "Cleared Level 3". Scene 4 shows "Cleared All
			// Levels" and hides the next button.
			UIElements.instance.clearedLevelText.text = Application.loadedLevel + 1 < Application.levelCount
				? "Cleared Level " + Application.loadedLevel
					: "Cleared All Levels";
			UIElements.instance.creditsGainedText.text = "+" + Application.loadedLevel * 100 + " Credits";

			if( Application.loadedLevel + 1 >= Application.levelCount)
			{
				UIElements.instance.nextLevelButton.gameObject.SetActive(false);
			}
		}
	}

	public void Lose()
	{
		if(playing){
			EndGame();
			UIElements.instance.menuGameOver.SetActive(true);
		}
	}

	void RemoveCar(Transform g)
	{
		activeCars.Remove(g);
	}

	public void AddCar(Transform g)
	{
		// Creates the list when needed, so AddCar works before Start.
		if( activeCars == null ) activeCars = new List<Transform>();
		activeCars.Add(g);
	}
}
