/*
 * Builds the level-select pages at start, as children of this object: one page per levelsPerPage
 * levels, each holding anchored buttons. Buttons up to the unlocked index saved under the
 * PlayerPrefs key "level" get the unlocked sprite, a number label and a click listener; the rest
 * get the locked sprite and no label. A click passes the button's name, its 1-based level number,
 * to LoadLevel, which parses it and asks Utility to load that scene. Only the first page starts
 * visible, and Select steps between pages with wrap-around while updating the course label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml.Serialization;

public class UILevelSelection : MonoBehaviour {

    public GameObject[] selectionUIs;
    public UnityEngine.UI.Text course;
    
    //Variables
    public int levels;
    public int levelsPerRow;
    public int levelsPerPage;
    public float xStart;
    public float yStart;
    public float xSpacing;
    public float ySpacing;
    public float levelButtonSize;
    public Sprite levelButtonTextureUnlocked;
    public Sprite levelButtonTextureLocked;
    public Font font;
    public int fontSize;

    /// <summary>
    /// Index of the page currently shown.
    /// </summary>
    int selected;

	//Script Elements
    void Start()
    {
        //Count how many pages of levels there should be;
        int selectionUISize = Mathf.CeilToInt((float)levels / (float)levelsPerPage);
        selectionUIs = new GameObject[selectionUISize];

        //Set up the base UIElement
        for (int i = 0; i < selectionUISize; i++ )
        {
            GameObject g = new GameObject("" + i);
            g.transform.parent = this.transform;

            //Add Rect Transform
            RectTransform r = g.AddComponent<RectTransform>();
            // Stretches the page over its parent with zero offsets, so the buttons' anchors are
            // fractions of the whole parent.
            r.anchorMin = Vector3.zero;
            r.anchorMax = Vector3.one;
            r.anchoredPosition = Vector3.zero;
            r.sizeDelta = Vector3.zero;
            r.localScale = Vector3.one;

            // Missing key reads as 0, so only the first level is open on a fresh install.
            int levelsUnlocked = PlayerPrefs.GetInt("level");

            for (int j = 0; j < levelsPerPage; j++)
            {
                // j is turned into the level's global index for the rest of the body and set back
                // from currentLevel at the end, so the loop still counts page-local slots; e.g.
                // page 1 with 12 per page turns slot 3 into index 15.
                int currentLevel = j;
                j = i * levelsPerPage + j;

                // Leaves the page early once the last level is placed, so the final page may hold
                // fewer buttons.
                if (j >= levels)
                    break;
                
                //Set up the level selections
                GameObject levelSelection = new GameObject("" + (j + 1));
                levelSelection.transform.parent = g.transform;

                //Add Rect Transform
                r = levelSelection.AddComponent<RectTransform>();
                levelSelection.AddComponent<CanvasRenderer>();
               
                Image imageComponent = levelSelection.AddComponent<Image>();

                imageComponent.preserveAspect = true;
                
                Button btn = levelSelection.AddComponent<Button>();

                // Index 0 is always open; with 2 saved, indices 0 to 2 (levels 1 to 3) are
                // unlocked.
                if (j <= levelsUnlocked || j == 0)
                {
                    imageComponent.sprite = levelButtonTextureUnlocked;

                    //Add Listener
                    btn.onClick.RemoveAllListeners();
                    // The lambda reads btn.name at click time, so level 16's button passes "16" to
                    // LoadLevel.
                    btn.onClick.AddListener(() => { LoadLevel(btn.name); });
                }
                else
                    imageComponent.sprite = levelButtonTextureLocked;

                // Layout uses the page-local slot, so every page starts at the same spot: column
                // is slot % levelsPerRow and row is slot / levelsPerRow (already whole in integer
                // division); e.g. 4 per row, slot 5 gives column 1 and row 1, so x = xStart +
                // (levelButtonSize + xSpacing).
                float x = xStart + (currentLevel % levelsPerRow) * levelButtonSize + (currentLevel % levelsPerRow) * xSpacing;
                float y = yStart - Mathf.FloorToInt(currentLevel / levelsPerRow) * levelButtonSize + Mathf.FloorToInt(currentLevel / levelsPerRow) * ySpacing;

                // Position and size are set through anchors alone, so x, y and levelButtonSize are
                // fractions of the page.
                r.anchorMin = new Vector2(x, y);
                r.anchorMax = new Vector2(x + levelButtonSize, y + levelButtonSize);
                r.anchoredPosition = Vector3.zero;
                r.sizeDelta = Vector3.zero;
                r.localScale = Vector3.one;

                //Add Text
                GameObject text = new GameObject("Text");
                text.transform.parent = levelSelection.transform;

                r = text.AddComponent<RectTransform>();
                text.AddComponent<CanvasRenderer>();
                UnityEngine.UI.Text textComponent = text.AddComponent<UnityEngine.UI.Text>();
                // Locked buttons keep an empty label.
                if (j <= levelsUnlocked || j == 0)
                    textComponent.text = (currentLevel + 1) + "";
                // Falls back to the built-in Arial font when none is assigned.
                textComponent.font = font == null ? Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font : font;
                textComponent.alignment = TextAnchor.MiddleCenter;
                textComponent.fontSize = fontSize;
                textComponent.resizeTextForBestFit = true;

                Outline t = text.AddComponent<Outline>();

                r.anchorMin = new Vector2(0f, 0f);
                r.anchorMax = new Vector2(1f, 1f);
                r.anchoredPosition = Vector3.zero;
                r.sizeDelta = Vector3.zero;
                r.localScale = Vector3.one;

                j = currentLevel;
            }
            selectionUIs[i] = g;
        }
        // Needs at least one page, so levels must be positive or indexing the first page fails.
        selected = 0;
        foreach (GameObject g in selectionUIs)
        {
            g.SetActive(false);
        }

        selectionUIs[selected].SetActive(true);

    }

    /// <summary>
    /// A name that does not parse leaves l at 0, which loads scene 0; otherwise level n loads build
    /// index n.
    /// </summary>
    public void LoadLevel(string s)
    {
        int l;
        int.TryParse(s, out l);
        Utility.instance.LoadLevel(l);
    }

    /// <summary>
    /// i is a page step; stepping below 0 wraps to the last page and past the end wraps to page 0,
    /// e.g. 3 pages, page 2 plus 1 shows page 0.
    /// </summary>
    public void Select(int i)
    {
        selectionUIs[selected].SetActive(false);
        selected += i;
        if (selected <= -1)
        {
            selected = selectionUIs.Length - 1;
        }
        if (selected >= selectionUIs.Length)
        {
            selected = 0;
        }
        selectionUIs[selected].SetActive(true);

        Animator animator = selectionUIs[selected].GetComponent<Animator>();
        // Plays the state named "1" only when the page has an Animator.
        if (animator != null)
            animator.Play("1");
        // Label is 1-based, so page 0 shows "Course 1".
        course.text = "Course " + (selected + 1);
    }

    /// <summary>
    /// Waits t seconds of scaled time, then sets the object's active state to a.
    /// </summary>
    IEnumerator SetActiveAfterTime(GameObject g, float t, bool a)
    {
        yield return new WaitForSeconds(t);
        g.SetActive(a);
    }

}
