/*
 * Downloads a per-platform XML list of games and picks one whose id matches a random number from 1
 * to 3. It then downloads that game's thumbnail, builds a sprite and fills the promo text. Update
 * shows promoObject only after the thumbnail has loaded and while hide is false.
 * GameManager.EndGame clears hide through the static instance.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using UnityEngine.UI;

public class CrossPromoNewGUI : MonoBehaviour
{
	public static CrossPromoNewGUI instance;
	
	private int id;
	private string promoText;
	private string thumbURL;
	private string link;
	public bool hide;
	
	private bool loaded;
	public GameObject promoObject;
	public Image promoImage;
	public Text promoTextField;
	
	private Texture2D image;

	private string text;
	
	public string crossPromoXMLUrlIOS = "http://promo.example/crosspromo/android.xml";
	public string crossPromoXMLUrlWeb = "http://promo.example/crosspromo/android.xml";
	public string crossPromoXMLUrlAndroid = "http://promo.example/crosspromo/android.xml";
	
	
	
	void Awake()
	{
		instance = this;
	}

	IEnumerator Start() {
		WWW www;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			www = new WWW(crossPromoXMLUrlAndroid); 
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			www = new WWW(crossPromoXMLUrlIOS); 
		}
		else
		{
			www = new WWW(crossPromoXMLUrlWeb); 
		}
		
		yield return www;
		
		
		// A failed download is only logged, so loaded stays false and the promo never appears.
		if (www.error == null) {
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops LoadXml from resolving external DTDs or entities.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(www.text);
			// Expects a root games element with game children.
			ProcessGames(xmlDoc.SelectNodes("games/game"));
		} else {
			Debug.Log("ERROR: "+ www.error);
		}
	}
	
	void ProcessGames(XmlNodeList nodes) {
		
		
		// Random.Range gives a value from 1 to 3.99, and the floor maps it to 1, 2 or 3. For
		// example, 2.7 becomes 2 and matches the node with id "2".
		double total = (double)UnityEngine.Random.Range(1f, 3.99f);
		
		double rounded = Math.Floor(total);
		
		foreach (XmlNode node in nodes) {
			
			// If no id matches, nothing loads. A non-numeric id makes Convert.ToInt16 throw.
			if (rounded == Convert.ToInt16(node.Attributes.GetNamedItem("id").Value))
			{
				
				promoText = node.SelectSingleNode("promoText").InnerText; 
				thumbURL = node.SelectSingleNode("thumbURL").InnerText; 
				link = node.SelectSingleNode("Link").InnerText; 
				
				text = promoText;
				
				// The coroutine is started by name, so it must match the setThumb method exactly.
				StartCoroutine("setThumb");
			}
			
			
		}
		
		
		
		
	}
	IEnumerator setThumb() {
		WWW www = new WWW(thumbURL); 
		yield return www;
		
		image = www.texture;
		loaded = true;
		
		// The sprite covers the whole texture, with a centred pivot and 1 pixel per unit.
		promoImage.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f), 1.0f);
		promoTextField.text = text;
		
	}
	
	void Update()
	{
		promoObject.SetActive(!hide && loaded);
	}
	
	public void LinkPromoGame()
	{
		Application.OpenURL(link);
	}
	
}
