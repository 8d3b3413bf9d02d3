using UnityEngine;
using UnityEngine.UI;

public class ApplyUI : MonoBehaviour
{
    // Link to the status gameobject to apply changes.
    public GameObject statusObj;

    // Called on click button. Applies selected buff from latched element.
    public void ApplyBuff()
    {
        // Get item from inventory.
        GameObject latchedObject = GameObject.Find("$latched");
        // The scene must always contain an object named "$latched" with an Image and a
        // DragableElementUI; Find returns null otherwise and this line throws.
        Image latchedImage = latchedObject.GetComponent<Image>();

        if (latchedImage.sprite != null)
        {
            // Identify item type, consume it.
            string itemIdentifier = latchedImage.sprite.name;
            int removeInvID = latchedObject.GetComponent<DragableElementUI>().inventoryID;
            bool shouldRemove = false;

            // Only the two potion sprite names do anything; any other latched item is dropped from
            // the cursor but stays in the inventory.
            switch (itemIdentifier)
            {
                case "health_potion":
                    shouldRemove = statusObj.GetComponent<PlayerState>().IncrementHP(4);
                    break;

                case "magicka_potion":
                    shouldRemove = statusObj.GetComponent<PlayerState>().IncrementMP(4);
                    break;
            }

            // Remove item from UI mask and player's inventory.
            latchedImage.sprite = null;
            latchedImage.enabled = false;

            // IncrementHP and IncrementMP return false when the stat was at its cap of 16 already, so
            // a potion used at full stats is not consumed.
            if (shouldRemove)
                GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInventory>().RemoveItem(removeInvID);
        }
    }
}
