/*
 * Hides every car in the array, then shows the one at PlayerPrefs index SelectedObject. The main
 * camera's cameraController then targets that car, and any failure there is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreSelection : MonoBehaviour {
	public GameObject[] cars;

	void Start (){
		foreach(GameObject car in cars){
			car.SetActive(false);
		}

		cars[PlayerPrefs.GetInt("SelectedObject")].SetActive(true);

		try{
			Camera.main.gameObject.GetComponent<cameraController>().target = cars[PlayerPrefs.GetInt("SelectedObject")].transform;
		}
		catch{

		}
	}
}
