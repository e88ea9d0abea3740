/*
 * Holds the item data model and the player's inventory. ItemRegistry gives out sequential ids that
 * double as list indexes, so getItem(id) is a direct lookup used by the furnace and by pickups.
 * Item holds the data of one kind of item, and ItemInformation adds the weapon component type,
 * hand model prefab and cookable result that PlayerInventory and Furnace read. ItemSlot is one
 * mutable stack cell. PlayerInventory owns 36 slots, swaps the held model and weapon as the scroll
 * wheel moves over the first nine, moves stacks to and from the cursor on clicks and picks up the
 * nearest ItemDrop on E, while ItemDrop merges touching drops of the same id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The constructor makes the newest instance the static singleton that Furnace and PlayerInventory
/// use, so items registered on an earlier instance can no longer be reached through it.
/// </summary>
public class ItemRegistry {
	public static ItemRegistry singleton;
	List<Item> itemList = new List<Item>();

	public ItemRegistry() {
		singleton = this;
	} 

	/// <summary>
	/// Each id is the previous item's id plus one, starting at 0, and items are never removed, so
	/// an item's id equals its index in itemList: the third registration gets id 2 and sits at
	/// itemList[2].
	/// </summary>
	public void register(string name, int maxStack, ItemInformation info, GameObject slotPrefab, ItemSlotConfig config) {

		Item item = new Item();

		if (itemList.Count == 0) {
			item.id = 0;
		} else {
			item.id = itemList[itemList.Count - 1].id + 1;
		}

		item.name = name;
        item.maxStack = maxStack;
	    item.info = info;
	    item.slotPrefab = slotPrefab;
	    item.config = config;
	    itemList.Add(item);
	}

	/// <summary>
	/// Depends on id being the list index; an id outside 0..Count-1 makes the List indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Item getItem(int id) {
		return itemList[id];
	}
}

public class Item {
	public int id;
	public string name;
    public int maxStack;
	public GameObject slotPrefab;
    public ItemInformation info;
    public ItemSlotConfig config;
}

/// <summary>
/// PlayerInventory adds weapon as a component type when the item is selected and instantiates
/// handItem under the player's second child; a non-null cookable lets Furnace cook the item.
/// </summary>
public class ItemInformation {
    public System.Type weapon = null;
    public GameObject handItem = null;

    public ItemInformation(System.Type weapon, GameObject handItem, CookableInfo cookable) {
        this.weapon = weapon;
        this.handItem = handItem;
        this.cookable = cookable;
    }

    public CookableInfo cookable = null;

    /// <summary>
    /// Only logs an error here, so a call that reaches this base method means no override handled
    /// it.
    /// </summary>
    public virtual void Pullout() {
        Debug.LogError("Pullout must be overrided");
    }

    /// <summary>
    /// Creates a new T with its parameterless constructor and copies into it the writable public
    /// properties declared on T's base type, reading them from this. Public fields are not copied,
    /// and this must be an instance of that base type or the reflection reads throw.
    /// </summary>
    public T As<T>() {
        var type = typeof(T);
        var obj = System.Activator.CreateInstance(type);

        var otherType = type.BaseType;
        if (otherType != null)
        {
            var properties = otherType.GetProperties();
            foreach(var property in properties)
            {
                if (property.CanWrite) 
                    property.SetValue(obj, property.GetValue(this, null), null);
            }
        }

        return (T) obj;
    }
}

/// <summary>
/// The code that edits slots keeps empty in step with item and count, setting item null and count 0
/// when a slot is emptied; id is the value click handlers match, which need not be the array index.
/// </summary>
public class ItemSlot {
    public ItemSlot(bool _empty, int _id) {
        empty = _empty;
		id = _id;
	}

    public bool empty;
    public int id;
    public int count;
    public Item item;
}

/// <summary>
/// Position, rotation angles and scale kept per item in Item.config.
/// </summary>
public class ItemSlotConfig {
    public ItemSlotConfig(Vector3 _position, Vector3 _eulerAngles, Vector3 _scale) {
        position = _position;
        eulerAngles = _eulerAngles;
        scale = _scale;
    }

    public Vector3 position;
    public Vector3 eulerAngles;
    public Vector3 scale;
}

public class PlayerInventory : MonoBehaviour {
    public ItemSlot[] inventory;
    public GameObject canvas;
    public Sprite background;
    public CursorItem cursorItem;
    public Inventory inventoryObject;
    public GameObject craftingMenu;
    /// <summary>
    /// handItem is the selected inventory index, kept in 0..8 by the scroll wheel, so the first
    /// nine slots act as the hotbar.
    /// </summary>
    public int hotbar;
    public int handItem;

    // Start is called before the first frame update
    void Start()
    {
        // Slot ids run 1..36 while array indexes run 0..35; SlotSelected matches by id, so a click
        // on id 1 edits inventory[0].
        inventory = new ItemSlot[36];
		for (int j = 0; j < inventory.Length; j++) {
			inventory[j] = new ItemSlot(true, j + 1);
		}
		// Both helpers are added to the canvas object at runtime, and cursorItem is assigned only
		// after the first build call.
		this.inventoryObject = canvas.AddComponent<Inventory>();

		inventoryObject.build(background, inventory, this, craftingMenu);
		this.cursorItem = canvas.AddComponent<CursorItem>();
    }

    // Update is called once per frame
    void Update()
    {
        // PlayerMovement also reacts to Tab and toggles mouse look and the cursor lock on the same
        // press.
        if (Input.GetKeyDown(KeyCode.Tab)) {
            if (inventoryObject.getOpen()) {
                inventoryObject.close();
            } else {
                inventoryObject.open(gameObject);
            }
        }

        // Scrolling forward moves the selection up and stops at 8; at 8 the equip steps below
        // still run again for the same slot.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f) // forward
        {
            if (handItem < 8) {
                handItem++;
            }
            
            // A selected slot with no item removes any weapon component and held models and falls
            // back to Fists; the return also skips the E pickup check for this frame.
            if (inventory[handItem].item == null) {
                Destroy(GetComponent<BaseWeapon>());

                if (transform.GetChild(1).childCount > 0) {
                    // Destroy is deferred to the end of the frame, so childCount stays the same
                    // while this loop runs and every child is visited.
                    for (int i = 0; i < transform.GetChild(1).childCount; i++) {
                        Destroy(transform.GetChild(1).GetChild(i).gameObject);
                    }
                }

                gameObject.AddComponent<Fists>();
                return;
            } else {
                if (inventory[handItem].item.info.handItem == null) {
                    if (transform.GetChild(1).childCount > 0) {
                        for (int i = 0; i < transform.GetChild(1).childCount; i++) {
                            Destroy(transform.GetChild(1).GetChild(i).gameObject);
                        }
                    }
                } else {
                    if (transform.GetChild(1).childCount > 0) {
                        for (int i = 0; i < transform.GetChild(1).childCount; i++) {
                            Destroy(transform.GetChild(1).GetChild(i).gameObject);
                        }
                    }

                    // The held model is a fresh instance of the item's handItem prefab, parented
                    // under the player's second child.
                    Instantiate(inventory[handItem].item.info.handItem, transform.GetChild(1));
                }

                // The weapon component is swapped only when the item names a weapon type;
                // otherwise the current one stays.
                if (inventory[handItem].item.info.weapon != null) {
                    Destroy(GetComponent<BaseWeapon>());
                    gameObject.AddComponent(inventory[handItem].item.info.weapon);
                }
            }
        } else if (Input.GetAxis("Mouse ScrollWheel") < 0f) // backwards
        {
            // Scrolling backward stops at 0.
            if (handItem > 0) {
                handItem--;
            }
            
            // Scrolling backward onto an empty slot clears the held model and weapon as the
            // forward branch does.
            if (inventory[handItem].item == null) {
                Destroy(GetComponent<BaseWeapon>());
                for (int i = 0; i < transform.GetChild(1).childCount; i++) {
                    Destroy(transform.GetChild(1).GetChild(i).gameObject);
                }
                gameObject.AddComponent<Fists>();
                return;
            }

            if (inventory[handItem].item.info.handItem == null) {
                if (transform.GetChild(1).childCount > 0) {
                    for (int i = 0; i < transform.GetChild(1).childCount; i++) {
                        Destroy(transform.GetChild(1).GetChild(i).gameObject);
                    }
                }
            } else {
                if (transform.GetChild(1).childCount > 0) {
                    for (int i = 0; i < transform.GetChild(1).childCount; i++) {
                        Destroy(transform.GetChild(1).GetChild(i).gameObject);
                    }
                }

                Instantiate(inventory[handItem].item.info.handItem, transform.GetChild(1));
            }

            if (inventory[handItem].item.info.weapon != null) {
                Destroy(GetComponent<BaseWeapon>());
                gameObject.AddComponent(inventory[handItem].item.info.weapon);
            }
        }

        // E picks up only the single nearest drop, and only when it is closer than 3 units.
        if (Input.GetKeyDown(KeyCode.E)) {
            ItemDrop drop = ClosestDrop;
            if (drop == null) return;
            float distance = Vector3.Distance(drop.gameObject.transform.position, gameObject.transform.position);

            if (distance < 3) {
                pickup(drop);
            }

            Debug.Log(distance);
        }
    }

    /// <summary>
    /// Searches only root objects of the active scene, so drops parented under another object are
    /// not found. Returns the nearest drop, the earlier one on ties, or null when there are none.
    /// </summary>
    private ItemDrop ClosestDrop {
        get {
            GameObject[] objects = SceneManager.GetActiveScene().GetRootGameObjects();

            List<ItemDrop> drops = new List<ItemDrop>();
            for (int i = 0; i < objects.Length; i++) {
                if (objects[i].GetComponent<ItemDrop>() != null) {
                    drops.Add(objects[i].GetComponent<ItemDrop>());
                }
            }

            int closestNumber = -1;
            for (int i = 0; i < drops.Count; i++) {
                if (closestNumber == -1) {
                    closestNumber = i;
                } else {
                    float distance = Vector3.Distance(drops[i].gameObject.transform.position, gameObject.transform.position);
                    float distanceClosest = Vector3.Distance(drops[closestNumber].gameObject.transform.position, gameObject.transform.position);

                    if (distance < distanceClosest) {
                        closestNumber = i;
                    }
                }
            }

            if (closestNumber != -1)
                return drops[closestNumber];
            else
                return null;
        }
    }

    /// <summary>
    /// The same stack rules as Furnace.SelectSlot, applied to the 36 inventory slots. Overflow
    /// example with maxStack 10, slot 7, cursor 5: count 12, stack 7, needStack 3, the cursor keeps
    /// 2 and the slot holds 10.
    /// </summary>
    public void SlotSelected(int _slotSelected) {
        for (int i = 0; i < inventory.Length; i++) {
            ItemSlot slot = inventory[i];
            Debug.Log(slot.id);

            if (slot.id == _slotSelected) {
                if (!slot.empty) {
                    if (cursorItem.empty) {
                        slot.empty = true;
                        cursorItem.empty = false;
                        cursorItem.item = slot.item;
                        slot.item = null;
                        cursorItem.stack = slot.count;
                        slot.count = 0;
                       
                        cursorItem.render();
                        inventoryObject.build(background, inventory, this, craftingMenu);
                        inventoryObject.CreateFurnaceUI();

                        break;
                    } else {
                        // Differing ids fall through to the outer break and nothing changes.
                        if (slot.item.id == cursorItem.item.id) {
                            slot.empty = false;
                            cursorItem.empty = true;
                            slot.item = cursorItem.item;
                            cursorItem.item = null;
                            slot.count += cursorItem.stack;

                            if (slot.count > slot.item.maxStack) {
                                int stack = slot.count - cursorItem.stack;
                                int needStack = slot.item.maxStack - stack;

                                cursorItem.stack -= needStack;
                                slot.count = slot.item.maxStack;
                                cursorItem.empty = false;
                                cursorItem.item = slot.item;
                            }

                            cursorItem.render();
                            inventoryObject.build(background, inventory, this, craftingMenu);
                            inventoryObject.CreateFurnaceUI();

                            break;
                        }

                        break;
                    }
                } else {
                    if (!cursorItem.empty) {
                        slot.empty = false;
                        cursorItem.empty = true;
                        slot.item = cursorItem.item;
                        cursorItem.item = null;
                        slot.count += cursorItem.stack;
                       
                        if (slot.count > slot.item.maxStack) {
                            int stack = slot.count - cursorItem.stack;
                            int needStack = slot.item.maxStack - stack;

                            cursorItem.stack -= needStack;
                            slot.count = slot.item.maxStack;
                            cursorItem.empty = false;
                            cursorItem.item = slot.item;
                        }

                        cursorItem.render();
                        inventoryObject.build(background, inventory, this, craftingMenu);
                        inventoryObject.CreateFurnaceUI();

                        break;
                    }
                }
            }
        }

        Debug.Log("Slot " + _slotSelected.ToString() + " was clicked!");
    }

    /// <summary>
    /// Fills slots from index 0, using any slot that is empty or holds the drop's id, so an empty
    /// slot before a matching one gets the items first. An overflowing slot is capped at maxStack,
    /// the rest stays on the drop and the scan continues. When the amount fits, the drop is zeroed
    /// and the scan stops.
    /// </summary>
    public void pickup(ItemDrop drop) {
        for (int i = 0; i < inventory.Length; i++) {
            ItemSlot slot = inventory[i];
            
            if (slot.empty || slot.item.id == drop.id) {
                slot.item = ItemRegistry.singleton.getItem(drop.id);
                slot.empty = false;
                slot.count += drop.stackedAmount;

                // Example with maxStack 64: slot 60 plus drop 10 gives 70, stack 60, needStack 4,
                // so the drop keeps 6 and the slot holds 64; a slot already at 64 gives needStack
                // 0 and takes nothing.
                if (slot.count > slot.item.maxStack) {
                    int stack = slot.count - drop.stackedAmount;
                    int needStack = slot.item.maxStack - stack;
                    
                    drop.stackedAmount -= needStack;
                    slot.count = slot.item.maxStack;
                } else {
                    drop.stackedAmount = 0;
                    break;
                }
            }
        }
        inventoryObject.build(background, inventory, this, craftingMenu);

        // When no slot had room for everything, the drop stays in the world with the reduced
        // stackedAmount.
        if (drop.stackedAmount <= 0) {
            Destroy(drop.gameObject);
        }
    }
}

/// <summary>
/// A world item carrying an item id and an amount; same-id drops that collide merge into one.
/// </summary>
public class ItemDrop : MonoBehaviour
{
    /// <summary>
    /// Not serialized, so it starts at 0 and is not saved with the object; 0 means no number has
    /// been chosen yet.
    /// </summary>
    [System.NonSerialized] public int stackChoiceNumber;
    public int id;
    public int stackedAmount;
    
    void OnCollisionEnter(Collision collision)
    {
        ItemDrop drop = collision.collider.GetComponent<ItemDrop>();
        if (drop == null)
        {
            return;
        }

        // Only drops with the same item id go on to merge.
        if (drop.id != id)
        {
            return;
        }

        StartCoroutine(MakeDecision(drop));
    }
    
    /// <summary>
    /// Both colliding drops run this coroutine, so each picks a random number for the other until
    /// the two numbers are nonzero and different. Only the drop holding the larger number absorbs
    /// the other, which means exactly one merge happens per pair. A drop touching two others can
    /// see its number changed between their decisions, so an absorbed drop is emptied and absorbs
    /// nothing itself: no amount is counted twice or lost.
    /// </summary>
    IEnumerator MakeDecision(ItemDrop drop)
    {
        while (stackChoiceNumber < 1 || drop.stackChoiceNumber < 1 || drop.stackChoiceNumber == stackChoiceNumber)
        {
            // Random.Range with int arguments excludes the upper bound, so the numbers run from 1
            // to 999999.
            drop.stackChoiceNumber = Random.Range(1, 1000000);
            
            // Waits frame by frame until the other drop's coroutine has given this drop a number.
            while (stackChoiceNumber == 0)
            {
                yield return null;
            }
            
            // Equal numbers are both cleared so the loop draws again.
            if (drop.stackChoiceNumber == stackChoiceNumber)
            {
                drop.stackChoiceNumber = 0;
                stackChoiceNumber = 0;
            }
        }
        
        // Example: with numbers 700 and 300, the 700 drop adds the other's amount and destroys it,
        // while the 300 drop's coroutine finds 700 < 300 false and does nothing.
        if (drop.stackChoiceNumber < stackChoiceNumber && stackedAmount > 0)
        {
            stackedAmount += drop.stackedAmount;
            drop.stackedAmount = 0;
            Destroy(drop.gameObject);
        }
    }
}
public class TileDrop : MonoBehaviour
{
    public GameObject drop;
    public int min, max;
}
