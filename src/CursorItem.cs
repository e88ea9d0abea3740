/*
 * Carries the item picked up from an inventory slot under the mouse pointer. The `render` method
 * keeps a display object in step with the `empty` flag, and `Update` moves that object each frame.
 * The object is built once from the item's slot prefab and placement settings, and it is destroyed
 * when the cursor empties.
 */
using UnityEngine;

public class CursorItem : MonoBehaviour
{
    public GameObject itemDisplay;
    public Item item;
    public int stack;
    public int slotNumber;
    public bool empty = true;

    public void render()
    {
        Debug.Log("render");
        if(empty==true)
        {
            if(itemDisplay!=null)
            {
                Destroy(itemDisplay);
            }
        }
        else
        {
            if(itemDisplay==null)
            {
                // The display is built only when none exists. Calling render again while not empty
                // keeps the current object, even if `item` has changed since.
                itemDisplay = Instantiate(item.slotPrefab, transform);
                itemDisplay.AddComponent<RectTransform>();
                itemDisplay.transform.localPosition = item.config.position;
                itemDisplay.transform.localEulerAngles = item.config.eulerAngles;
                itemDisplay.transform.localScale = item.config.scale;
                itemDisplay.layer = LayerMask.NameToLayer("UI");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (empty == false&&itemDisplay!=null)
        {
            // The object sits 45 pixels right of and 20 pixels above the pointer.
            Vector3 difference = new Vector3(45, 20, 0);
            Vector3 pos = Input.mousePosition + difference;
            itemDisplay.transform.position = UICamera().ScreenToWorldPoint(pos);
            // The conversion to world space also changes depth. Restoring the configured local z
            // keeps the item at its usual depth on the UI camera.
            itemDisplay.transform.localPosition = new Vector3(itemDisplay.transform.localPosition.x, itemDisplay.transform.localPosition.y, item.config.position.z);
        }


    }
    Camera UICamera()
    {
        Camera[] cams = Camera.allCameras;

        for (int i = 0; i < cams.Length; i++)
        {
            if (cams[i].gameObject.name == "UIRenderer") return cams[i];
        }
        // Returns null when no camera is named `UIRenderer`.
        return null;
    }
}
