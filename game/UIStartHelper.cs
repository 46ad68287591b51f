/*
 * On Awake, optionally zeroes the RectTransform offsets so it fills its anchors, then deactivates
 * the object when disable is set.
 */
using UnityEngine;

public class UIStartHelper : MonoBehaviour {

    public bool resetPosition = true;
    public bool disable = true;
    // Use this for initialization
    void Awake () {
        if (resetPosition)
        {
            RectTransform r = GetComponent<RectTransform>();
            r.offsetMax = r.offsetMin = new Vector2(0, 0); 
        }
        gameObject.SetActive(!disable);
        
	}

}
