/*
 * Shows a chest's sprite in a UI Image, loaded by the chest's index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemChestOnLine : MonoBehaviour{

	public Image Image_Chest;
	public CanvasGroup canvasGroup;

	public void SetChest(Chests chestID){
		Image_Chest.sprite = ManagerResources.GetSpriteByName("Chests/Images", "chest_" + ManagerGame.Instance.ChestIDToIndex(chestID));
	}
}
