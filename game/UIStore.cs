/*
 * Runs the store carousel: one preview object is shown at a time, Switch steps through them with
 * wrap-around, and SelectButton either makes the shown object the chosen one or buys it. Lock
 * flags, credits and the chosen index persist in PlayerPrefs under "SelectionObject"+index,
 * "Credits" and "SelectedObject", and the choice is also passed to Utility. RedoUI refreshes the
 * credits text and the select button held by UIElementsMainMenu after each change.
 */
using System.Xml.Serialization;
using UnityEngine;

public class UIStore : MonoBehaviour {


    /// <summary>
    /// locked is hidden from the inspector because Awake recomputes it from PlayerPrefs.
    /// </summary>
    [System.Serializable]
    public struct SelectionObject
    {
        public GameObject gameObject;
        public string name;
        [HideInInspector]
        public bool locked;
        public int creditCost;
    }

    /// <summary>
    /// Set in Awake, so the store that woke last is the one reachable here.
    /// </summary>
    public static UIStore instance;

    public int selectionId;
    /// <summary>
    /// currentSelection is the object on display; setObject is the one actually chosen.
    /// </summary>
    public int currentSelection;
    [SerializeField]
    public SelectionObject[] objects;
    public int setObject;
    public int credits;

    UIElementsMainMenu ui;

	// Use this for initialization
	void Awake ()
    {
        instance = this;
        ui = UIElementsMainMenu.instance;
        credits = PlayerPrefs.GetInt("Credits");
        int currentObject = 0;

        for (int i = 0; i < objects.Length; i++ )
        {
            objects[i].gameObject.SetActive(false);
            // Hides every object and centres it on x and z while keeping its height.
            objects[i].gameObject.transform.localPosition = new Vector3(0, objects[i].gameObject.transform.localPosition.y, 0);

            // Object 0 is always unlocked; any other needs a non-zero saved flag.
            if (i == 0 || PlayerPrefs.GetInt("SelectionObject" + i) != 0)
            {
                objects[i].locked = false;
            }
            else
            {
                objects[i].locked = true;
            }
        }

        currentObject = PlayerPrefs.GetInt("SelectedObject");
        // A saved index outside the array falls back to object 0.
        if (currentObject < 0 || currentObject >= objects.Length)
        {
            currentObject = 0;
        }
        // SelectObject hides objects[currentSelection] first, still 0 from the field default here,
        // then shows the saved one; SetSelection then writes it back as chosen.
        SelectObject(currentObject);
        currentSelection = currentObject;
        SetSelection();
        RedoUI();
        
	}

    void SelectObject(int i)
    {
        objects[currentSelection].gameObject.SetActive(false);

        currentSelection = i;
        objects[currentSelection].gameObject.SetActive(true);
        RedoUI();
    }

    bool IsCurrentSelectionLocked()
    {
        return objects[currentSelection].locked;
    }

    int CurrentSelectionCost()
    {
        return objects[currentSelection].creditCost;
    }

    string CurrentSelectionName()
    {
        return objects[currentSelection].name;
    }
    /// <summary>
    /// Buying does not choose the object; e.g. 500 credits and a cost of 300 leaves 200, and a
    /// second press selects it.
    /// </summary>
    void CurrentSelectionUnlock()
    {
        objects[currentSelection].locked = false;
        PlayerPrefs.SetInt("SelectionObject" + currentSelection, 1);
        credits -= CurrentSelectionCost();
        PlayerPrefs.SetInt("Credits", credits);
    }

    /// <summary>
    /// Moves one way with wrap-around, e.g. 4 objects, index 3 plus 1 shows 0.
    /// </summary>
    public void Switch(int i)
    {
        int newSelection = currentSelection + i;
        if (newSelection >= objects.Length)
        {
            newSelection = 0;
        }
        else if (newSelection < 0)
        {
            newSelection = objects.Length - 1;
        }
        SelectObject(newSelection);
    }

    void RedoUI()
    {
        ui.creditsText.text = "Credits: " + credits;
        

        // The chosen object's button is disabled and reads "Selected".
        if (currentSelection == setObject)
        {
            ui.selectButton.interactable = false;
            ui.selectButtonText.text = "Selected";
        }
        else
        {
            
            // Reduces to: enabled when unlocked, or when locked and credits cover the cost.
            ui.selectButton.interactable = (IsCurrentSelectionLocked() && credits >= CurrentSelectionCost()) || !IsCurrentSelectionLocked();
            // A locked object shows its price, e.g. "Unlock: 300".
            ui.selectButtonText.text = IsCurrentSelectionLocked() ? "Unlock: " + CurrentSelectionCost() : "Select";
        }
    }

    void SetSelection()
    {
        Utility.instance.SetSelection(currentSelection);
        setObject = currentSelection;
        PlayerPrefs.SetInt("SelectedObject", currentSelection);
    }

    public void SelectButton()
    {
        // Unlocked: choose it; locked and affordable: unlock only; locked and too dear: nothing
        // changes apart from the refresh.
        if (!IsCurrentSelectionLocked())
        {
            SetSelection();
        }
        else
        {
            if (credits >= CurrentSelectionCost())
            {
                CurrentSelectionUnlock();
            }
        }
        RedoUI();
    }
}
