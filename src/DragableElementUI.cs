using UnityEngine;
using UnityEngine.UI;

public class DragableElementUI : MonoBehaviour
{
    public int inventoryID;

    void Update()
    {
        // Update latched element to cursor position if it is the image being latched;
        if (GetComponent<Image>().enabled)
            transform.position = Input.mousePosition;
    }
}
