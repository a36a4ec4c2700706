/*
 * Shows how many won chests are left after the current one and the image of the last chest in the
 * player's list. Example: 3 won chests show "CHESTS LEFT: 2" and the chest at index 2. With one
 * chest or fewer, the counter is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestsCount : MonoBehaviour
{
    public Text Text_Chests;
    public Image Image_Chest;

    // Methods
    public void UpdateCount()
    {
        int count = ManagerGame.Instance.Player.GetWonChestsCount();
        Text_Chests.text = "CHESTS LEFT: " + (count - 1);

        if (1 < count)
        {
            // The last chest in the list is shown; the case above keeps count - 1 a valid index
            // that is at least 1.
            DataWonChest dataChest = ManagerGame.Instance.Player.GetChestAt(count - 1);

            string spriteName = "chest_" + ManagerGame.Instance.ChestIDToIndex(dataChest.ChestID);
            string path = "Chests/Images";

            Image_Chest.sprite = ManagerResources.GetSpriteByName(path, spriteName);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
