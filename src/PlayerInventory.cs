/*
 * Keeps ten item slots parallel to hudElements, stacking items that share a sprite into one slot
 * with a count shown as text, and shows or hides each slot's button image as it fills or empties.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInventory : MonoBehaviour 
{
    public GameObject[] hudElements;

    private GameObject[] items;
    private int[] itemCounts;

    void Start()
    {
        items = new GameObject[10];
        itemCounts = new int[items.Length];

    }

    public void AddItem(GameObject newItem)
    {
        // Items are matched by sprite reference, so two pickups with the same sprite stack.
        Sprite sprite = newItem.GetComponent<SpriteRenderer>().sprite;

        // Iterate through items, find existing one and increment count instead.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                Sprite itemSprite = items[i].GetComponent<SpriteRenderer>().sprite;

                if (itemSprite == sprite)
                {
                    modifyCount(i, 1);
                    return;
                }
            }   
        }

        // NEW; find empty slot if so, update UI and set count.
        for (int i = 0; i < items.Length; i++)
        {
            // If all ten slots hold other kinds of item, the new item is not stored.
            if(items[i] == null)
            {
                items[i] = newItem;
                SwapUIImage(sprite ,i);
                modifyCount(i, 1);
                return;
            }
        }
    }

    public void RemoveItem(int index)
    {
        // A count of 1 drops to 0 below, so the slot is emptied and its image hidden first.
        if(itemCounts[index] == 1)
        {
            items[index] = null;
            SwapUIImage(null, index);
        }

        modifyCount(index, -1);

    }

    void SwapUIImage(Sprite sprite, int index)
    {
        // hudElements needs at least ten entries, one per slot index.
        Image imageComponent = hudElements[index].GetComponent<Image>();

        imageComponent.sprite = sprite;
        if (sprite != null)
        {
            imageComponent.color = new Color(255, 255, 255, 255); // Show image.
            hudElements[index].GetComponent<Button>().interactable = true;
        }
            
        else
        {
            imageComponent.color = new Color(255, 255, 255, 0); // Hide image.
            hudElements[index].GetComponent<Button>().interactable = false;
        }
    }

    void modifyCount(int index, int value)
    {
        itemCounts[index] += value;

        // A count of zero shows blank text rather than 0.
        string count = itemCounts[index] != 0 ? itemCounts[index].ToString() : string.Empty;
        hudElements[index].GetComponentInChildren<Text>().text = count;
    }

	
}
