/*
 * Base for UI views: shows or hides GO_Content and switches the interactable flag of every button
 * in arrayButtons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewBase : MonoBehaviour
{
    #region REFERENCES

    public GameObject GO_Content;
    
    public List<Button> arrayButtons;
        
    #endregion
    
    #region DEFAULT

    protected virtual void Init() { }

    public virtual void ViewEnable()
	{
        GO_Content.SetActive(true);
    }
	
	public virtual void ViewDisable()
	{
        GO_Content.SetActive(false);
    }

    public void EnableButtons(bool on)
    {
        // Expects arrayButtons to be non-null; an empty list does nothing.
        for (int i = 0; i < arrayButtons.Count; ++i)
        {
            arrayButtons[i].interactable = on;
        }
    }

    public void AddButtonToList(GameObject go)
    {
        // The list is created on first use, and objects without a Button component are skipped.
        if (arrayButtons == null)
        {
            arrayButtons = new List<Button>();
        }

        if (go.GetComponent<Button>() != null)
        {
            arrayButtons.Add(go.GetComponent<Button>());
        }
    }

    #endregion
}
