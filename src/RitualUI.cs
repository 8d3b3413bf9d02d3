using UnityEngine;
using UnityEngine.UI;

public class RitualUI : MonoBehaviour
{
    public Sprite defaultSprite;

    private Image uiImage;
    private GameObject player;
    private RitualManager ritualMngr;
    private int thisIndex;

    void Start()
    {
        uiImage = GetComponent<Image>();
        player = GameObject.FindGameObjectWithTag("Player");
        ritualMngr = GameObject.Find("Handler").GetComponent<RitualManager>();
        // The slot index is the last character of the object's name.
        thisIndex = int.Parse(name.Substring(name.Length - 1, 1));
    }

    // Called on button Click.
    public void ClickHandler()
    {
        // When the element is clicked, try to latch a latched item from player inventory.
        GameObject latchedObject = GameObject.Find("$latched");
        Image latchedImage = latchedObject.GetComponent<Image>();

        if (latchedImage.enabled)
        {
            int removeInvID = latchedObject.GetComponent<DragableElementUI>().inventoryID;
            bool shouldRemove = false;

            // Only allow picking of non-consumables.
            if (latchedImage.sprite.name != "health_potion" && latchedImage.sprite.name != "magicka_potion")
            {
                shouldRemove = true;

                // A filled slot gives its item back first, so it is not lost.
                if (uiImage.sprite != defaultSprite)
                    GiveItemBack();
                uiImage.sprite = latchedImage.sprite;

                // Item has latched; notify RitualManager.
                ritualMngr.UpdateItems(thisIndex, uiImage.sprite.name);
            }

            // Remove item from UI mask and player's inventory.
            latchedImage.sprite = null;
            latchedImage.enabled = false;

            if (shouldRemove)
                player.GetComponent<PlayerInventory>().RemoveItem(removeInvID);
        }
        else if(uiImage.sprite != defaultSprite)
        {
            // Replace current element with latched element.
            GiveItemBack();

            uiImage.sprite = defaultSprite;

            // Attribute has been removed; notify RitualManager.
            ritualMngr.UpdateItems(thisIndex, null);

        }
    }

    // Puts the slot's item back in the player's inventory.
    void GiveItemBack()
    {
        GameObject item = new GameObject();
        item.AddComponent<SpriteRenderer>().sprite = uiImage.sprite;
        // Disabled, so it is kept as the inventory's record and not shown.
        item.SetActive(false);
        player.GetComponent<PlayerInventory>().AddItem(item);
    }
}
