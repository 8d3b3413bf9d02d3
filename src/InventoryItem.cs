/*
 * Copies this slot's sprite onto the shared "$latched" image at the cursor and records the slot
 * index, which ApplyUI and RitualUI later pass to RemoveItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
    private Image imageComponent;
    public int inventoryID; 

    void Start()
    {
        imageComponent = GetComponent<Image>();

    }

    public void LatchItem()
    {

        // Latch item sprite to item UI.
        if (imageComponent.sprite != null)
        {
            // An empty slot has no sprite, so clicking it latches nothing.
            GameObject latch = GameObject.Find("$latched");
            latch.GetComponent<Image>().enabled = true;
            latch.GetComponent<Image>().sprite = imageComponent.sprite;
            latch.transform.position = Input.mousePosition;
            latch.GetComponent<DragableElementUI>().inventoryID = inventoryID;
        }

    }

}
