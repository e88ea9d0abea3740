/*
 * Runs a smelting station. Each frame Update decides whether it is burning. It uses one fuel item
 * at the start of each fuel cycle and, every smeltTime seconds of burning, turns one item from the
 * first cookable cooking slot into one item of its result in the result slots. The three slot
 * arrays are plain ItemSlot cells built in Start. SelectSlot moves stacks between them and the
 * player's cursor item by the same rules as PlayerInventory.SlotSelected, and ProcessBurnSuccess
 * and ProcessCookingSuccess change the counts and, when a player is linked, call its UI methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Furnace : MonoBehaviour
{
    /// <summary>
    /// Start replaces this list with only the item registered with id 0, so the ItemRegistry must
    /// already hold that item when this Start runs.
    /// </summary>
    public List<Item> fuelTypes;
    /// <summary>
    /// Start overwrites these three arrays with 2 fuel, 4 cooking and 4 result slots; Update reads
    /// fuelSlots[0] and fuelSlots[1] directly, so the fuel array needs at least two entries.
    /// </summary>
    public ItemSlot[] fuelSlots;
    public ItemSlot[] cookingSlots;
    public ItemSlot[] resultSlots;
    /// <summary>
    /// ProcessBurnSuccess and ProcessCookingSuccess check this for null, but SelectSlot reads it
    /// without a check, so it must be set before any furnace slot is clicked.
    /// </summary>
    public PlayerInventory playerInventory;

    /// <summary>
    /// Seconds of burning per finished item; smeltProgress counts up to it and is set back to 0
    /// once it is reached.
    /// </summary>
    public float smeltTime = 5f;
    public float smeltProgress = 0f;

    /// <summary>
    /// Seconds one fuel item lasts; fuelBurn at exactly 0 marks the start of a cycle, which is when
    /// Update takes fuel. With the defaults one fuel item covers about twelve finished items (60 /
    /// 5).
    /// </summary>
    public float fuelBurnTime = 60f;
    public float fuelBurn = 0f;

    /// <summary>
    /// Set by the second block of Update when fuel and a cookable item are both present, and
    /// cleared by the first block when either runs out.
    /// </summary>
    bool burning;

    // Start is called before the first frame update
    void Start() {
        // Slot ids are 0-based inside each array, so the same id exists in all three; SelectSlot
        // tells them apart by SlotType.
        fuelSlots = new ItemSlot[2];
        cookingSlots = new ItemSlot[4];
        resultSlots = new ItemSlot[4];

        fuelTypes = new List<Item>();
        fuelTypes.Add(ItemRegistry.singleton.getItem(0));

        for (int i = 0; i < fuelSlots.Length; i++) {
            fuelSlots[i] = new ItemSlot(true, i);
        }

        for (int i = 0; i < cookingSlots.Length; i++) {
            cookingSlots[i] = new ItemSlot(true, i);
        }

        for (int i = 0; i < resultSlots.Length; i++) {
            resultSlots[i] = new ItemSlot(true, i);
        }
    }

    // Update is called once per frame
    void Update() {
        // The burning block runs first in a frame; the block further down then recomputes burning
        // for the next frame.
        if (burning == true) {
            bool cookable = false;

            // When no cooking slot holds an item with cookable info, burning stops at once,
            // without spending fuel or advancing smeltProgress or fuelBurn.
            for (int i = 0; i < cookingSlots.Length; i++) {
                if (!cookingSlots[i].empty) {
                    if (cookingSlots[i].item.info.cookable != null) {
                        cookable = true;
                    }
                }
            }

            if (cookable == false) {
                burning = false;
                return;
            }

            // fuelBurn is 0 only before the first burning frame and right after a cycle wraps
            // below, so one fuel item is used per fuelBurnTime seconds of burning.
            if (fuelBurn == 0) {
                int fuel = -1;

                // Picks the first non-empty fuel slot whose item id matches the id of any fuel
                // type.
                for (int i = 0; i < fuelSlots.Length; i++) {
                    if (!fuelSlots[i].empty) {
                        for (int j = 0; j < fuelTypes.Count; j++) {
                            if (fuelSlots[i].item.id == fuelTypes[j].id) {
                                fuel = i;
                                break;
                            }
                        }

                        if (fuel != -1) {
                            break;
                        }
                    }
                }

                // No usable fuel: burning stops and fuelBurn stays 0, so fuel is taken at once the
                // next time burning starts.
                if (fuel == -1) {
                    burning = false;
                    fuelBurn = 0;
                    return;
                } else {
                    Debug.Log("burned");
                    ProcessBurnSuccess(fuel);
                }
            }

            // smeltProgress only grows on frames that passed the checks above and is not cleared
            // when burning stops that way, so partial progress carries over to the next burn.
            smeltProgress += Time.deltaTime;

            if (smeltProgress >= smeltTime) {
                Debug.Log("problem cooking");
                int cook = -1;

                // The first cookable slot from index 0 is the one cooked, so with several cookable
                // stacks slot 0 is used up before slot 1 is touched.
                for (int i = 0; i < cookingSlots.Length; i++) {
                    if (!cookingSlots[i].empty) {
                        if (cookingSlots[i].item.info.cookable != null) {
                            cook = i;
                            break;
                        }
                    }
                }

                if (cook == -1) {
                    Debug.Log("problem cooking");
                    burning = false;
                    smeltProgress = 0f;
                    ProcessCookingSuccess(-1 , 0);
                    return;
                } else {
                    Debug.Log("cooked");
                    // The result id is taken from the cookable info's result slot;
                    // ProcessCookingSuccess takes one item from the cooking slot and adds one item
                    // of that id to the result slots.
                    ProcessCookingSuccess(cook, cookingSlots[cook].item.info.cookable.result.item.id);
                }
            }

            // Resets after a finished item and drops any overshoot: 5.02 seconds with smeltTime 5
            // becomes 0, not 0.02.
            if (smeltProgress >= smeltTime) {
                smeltProgress = 0;
            }

            // fuelBurn grows after the fuel check, so on the frame fuel is taken it leaves 0 and
            // no more fuel is taken until it wraps at fuelBurnTime.
            fuelBurn += Time.deltaTime;

            if (fuelBurn >= fuelBurnTime) {
                fuelBurn = 0;
            }
        }

        // Runs every frame, burning or not. When both fuel slots are empty burning is left as it
        // is, so a running cycle continues until fuelBurn wraps and the fuel search above finds
        // nothing.
        if (!fuelSlots[0].empty || !fuelSlots[1].empty) {
            bool matchedFuel = false;

            for (int i = 0; i < fuelSlots.Length; i++) {
                if (!fuelSlots[i].empty) {
                    for (int j = 0; j < fuelTypes.Count; j++) {
                        // Compares Item references; slots filled from the registry's getItem hold
                        // the same object that Start put in fuelTypes.
                        if (fuelSlots[i].item == fuelTypes[j]) {
                            matchedFuel = true;
                        }
                    }
                }
            }

            bool cookable = false;

            for (int i = 0; i < cookingSlots.Length; i++) {
                if (!cookingSlots[i].empty) {
                    if (cookingSlots[i].item.info.cookable != null) {
                        cookable = true;
                    }
                }
            }

            // Burning needs both a fuel item and a cookable item; if either is missing, the
            // burning block is skipped on the next frame.
            if (matchedFuel && cookable) {
                burning = true;
            } else {
                burning = false;
            }
        }
    }

    /// <summary>
    /// Handles a click on the furnace slot with this id and type, using the player's cursor item as
    /// a hand. An occupied slot with an empty cursor gives the whole stack to the cursor. Same-id
    /// stacks merge into the slot and any excess stays on the cursor. Different ids change nothing.
    /// An empty slot takes the cursor's stack. Each change ends by calling cursorItem.render, then
    /// build and CreateFurnaceUI on inventoryObject.
    /// </summary>
    public void SelectSlot(int id, SlotType type) {
        if (type == SlotType.CookingSlots) {
            for (int i = 0; i < cookingSlots.Length; i++) {
                ItemSlot slot = cookingSlots[i];

                Debug.Log(slot.id);

                if (slot.id == id) {
                    if (!slot.empty) {
                        if (playerInventory.cursorItem.empty) {
                            slot.empty = true;
                            playerInventory.cursorItem.empty = false;
                            playerInventory.cursorItem.item = slot.item;
                            slot.item = null;
                            // The count moves to the cursor and the slot is zeroed, keeping empty
                            // slots at count 0, which the placing branches need because they add
                            // to slot.count.
                            playerInventory.cursorItem.stack = slot.count;
                            slot.count = 0;
                        
                            playerInventory.cursorItem.render();
                            playerInventory.inventoryObject.build(playerInventory.background,
                                playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                            playerInventory.inventoryObject.CreateFurnaceUI();
                            
                            break;
                        } else {
                            // Only same-id stacks merge; otherwise the break below leaves the slot
                            // and the cursor unchanged.
                            if (slot.item.id == playerInventory.cursorItem.item.id) {
                                slot.empty = false;
                                playerInventory.cursorItem.empty = true;
                                slot.item = playerInventory.cursorItem.item;
                                playerInventory.cursorItem.item = null;
                                slot.count += playerInventory.cursorItem.stack;

                                // Overflow: stack recovers the slot's count before the merge and
                                // needStack is the room that was left. Example with maxStack 64,
                                // slot 50, cursor 20: count 70, stack 50, needStack 14, the cursor
                                // keeps 6 and the slot holds 64.
                                if (slot.count > slot.item.maxStack) {
                                    int stack = slot.count - playerInventory.cursorItem.stack;
                                    int needStack = slot.item.maxStack - stack;

                                    playerInventory.cursorItem.stack -= needStack;
                                    slot.count = slot.item.maxStack;
                                    playerInventory.cursorItem.empty = false;
                                    playerInventory.cursorItem.item = slot.item;
                                }

                                playerInventory.cursorItem.render();
                                playerInventory.inventoryObject.build(playerInventory.background,
                                    playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                                playerInventory.inventoryObject.CreateFurnaceUI();
                            
                                break;
                            }

                            break;
                        }
                    } else {
                        // With both the slot and the cursor empty nothing happens, and the loop
                        // runs on without another slot matching this id.
                        if (!playerInventory.cursorItem.empty) {
                            slot.empty = false;
                            playerInventory.cursorItem.empty = true;
                            slot.item = playerInventory.cursorItem.item;
                            playerInventory.cursorItem.item = null;
                            // Adds to count rather than assigning it, so this depends on an empty
                            // slot holding count 0.
                            slot.count += playerInventory.cursorItem.stack;
                            
                            // The same overflow split as above, for a cursor stack larger than
                            // maxStack.
                            if (slot.count > slot.item.maxStack) {
                                int stack = slot.count - playerInventory.cursorItem.stack;
                                int needStack = slot.item.maxStack - stack;

                                playerInventory.cursorItem.stack -= needStack;
                                slot.count = slot.item.maxStack;
                                playerInventory.cursorItem.empty = false;
                                playerInventory.cursorItem.item = slot.item;
                            }

                            playerInventory.cursorItem.render();
                            playerInventory.inventoryObject.build(playerInventory.background,
                                playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                            playerInventory.inventoryObject.CreateFurnaceUI();
                            
                            break;
                        }
                    }
                }
            }
            Debug.Log("Cooking Slot " + id.ToString() + " was clicked!");
        } else if (type == SlotType.FuelSlots) {
            // Fuel slots follow the cooking-slot rules; any item can be placed here, and Update
            // burns only items that match a fuel type.
            for (int i = 0; i < fuelSlots.Length; i++) {
                ItemSlot slot = fuelSlots[i];

                Debug.Log(slot.id);

                if (slot.id == id) {
                    if (!slot.empty) {
                        if (playerInventory.cursorItem.empty) {
                            slot.empty = true;
                            playerInventory.cursorItem.empty = false;
                            playerInventory.cursorItem.item = slot.item;
                            slot.item = null;
                            playerInventory.cursorItem.stack = slot.count;
                            slot.count = 0;
                        
                            playerInventory.cursorItem.render();
                            playerInventory.inventoryObject.build(playerInventory.background,
                                playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                            playerInventory.inventoryObject.CreateFurnaceUI();
                            
                            break;
                        } else {
                            if (slot.item.id == playerInventory.cursorItem.item.id) {
                                slot.empty = false;
                                playerInventory.cursorItem.empty = true;
                                slot.item = playerInventory.cursorItem.item;
                                playerInventory.cursorItem.item = null;
                                slot.count += playerInventory.cursorItem.stack;
                                
                                if (slot.count > slot.item.maxStack) {
                                    int stack = slot.count - playerInventory.cursorItem.stack;
                                    int needStack = slot.item.maxStack - stack;

                                    playerInventory.cursorItem.stack -= needStack;
                                    slot.count = slot.item.maxStack;
                                    playerInventory.cursorItem.empty = false;
                                    playerInventory.cursorItem.item = slot.item;
                                }

                                playerInventory.cursorItem.render();
                                playerInventory.inventoryObject.build(playerInventory.background,
                                    playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                                playerInventory.inventoryObject.CreateFurnaceUI();
                            
                                break;
                            }

                            break;
                        }
                    } else {
                        if (!playerInventory.cursorItem.empty) {
                            slot.empty = false;
                            playerInventory.cursorItem.empty = true;
                            slot.item = playerInventory.cursorItem.item;
                            playerInventory.cursorItem.item = null;
                            slot.count += playerInventory.cursorItem.stack;
                            
                            if (slot.count > slot.item.maxStack) {
                                int stack = slot.count - playerInventory.cursorItem.stack;
                                int needStack = slot.item.maxStack - stack;

                                playerInventory.cursorItem.stack -= needStack;
                                slot.count = slot.item.maxStack;
                                playerInventory.cursorItem.empty = false;
                                playerInventory.cursorItem.item = slot.item;
                            }

                            playerInventory.cursorItem.render();
                            playerInventory.inventoryObject.build(playerInventory.background,
                                playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                            playerInventory.inventoryObject.CreateFurnaceUI();
                            
                            break;
                        }
                    }
                }
            }

            Debug.Log("Fuel Slot " + id.ToString() + " was clicked!");
        } else if (type == SlotType.ResultSlots) {
            // Result slots use the same rules, so items can also be placed into them from the
            // cursor; cooked results are then stacked onto such a slot only when the ids match.
            for (int i = 0; i < resultSlots.Length; i++) {
                ItemSlot slot = resultSlots[i];

                Debug.Log(slot.id);

                if (slot.id == id) {
                    if (!slot.empty) {
                        if (playerInventory.cursorItem.empty) {
                            slot.empty = true;
                            playerInventory.cursorItem.empty = false;
                            playerInventory.cursorItem.item = slot.item;
                            slot.item = null;
                            playerInventory.cursorItem.stack = slot.count;
                            slot.count = 0;
                        
                            playerInventory.cursorItem.render();
                            playerInventory.inventoryObject.build(playerInventory.background,
                                playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                            playerInventory.inventoryObject.CreateFurnaceUI();

                            
                            break;
                        } else {
                            if (slot.item.id == playerInventory.cursorItem.item.id) {
                                slot.empty = false;
                                playerInventory.cursorItem.empty = true;
                                slot.item = playerInventory.cursorItem.item;
                                playerInventory.cursorItem.item = null;
                                slot.count += playerInventory.cursorItem.stack;

                                if (slot.count > slot.item.maxStack) {
                                    int stack = slot.count - playerInventory.cursorItem.stack;
                                    int needStack = slot.item.maxStack - stack;

                                    playerInventory.cursorItem.stack -= needStack;
                                    slot.count = slot.item.maxStack;
                                    playerInventory.cursorItem.empty = false;
                                    playerInventory.cursorItem.item = slot.item;
                                }

                                playerInventory.cursorItem.render();
                                playerInventory.inventoryObject.build(playerInventory.background,
                                    playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                                playerInventory.inventoryObject.CreateFurnaceUI();
                            
                                break;
                            }

                            break;
                        }
                    } else {
                        if (!playerInventory.cursorItem.empty) {
                            slot.empty = false;
                            playerInventory.cursorItem.empty = true;
                            slot.item = playerInventory.cursorItem.item;
                            playerInventory.cursorItem.item = null;
                            slot.count += playerInventory.cursorItem.stack;
                            
                            if (slot.count > slot.item.maxStack) {
                                int stack = slot.count - playerInventory.cursorItem.stack;
                                int needStack = slot.item.maxStack - stack;

                                playerInventory.cursorItem.stack -= needStack;
                                slot.count = slot.item.maxStack;
                                playerInventory.cursorItem.empty = false;
                                playerInventory.cursorItem.item = slot.item;
                            }

                            playerInventory.cursorItem.render();
                            playerInventory.inventoryObject.build(playerInventory.background,
                                playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                            playerInventory.inventoryObject.CreateFurnaceUI();
                            
                            break;
                        }
                    }
                }
            }

            Debug.Log("Result Slot " + id.ToString() + " was clicked!");
        }
    }

    /// <summary>
    /// Takes one item from cooking slot id, skipped when id is -1, and adds one item of resultId to
    /// the first result slot, from index 0, that is empty or already holds resultId. An emptied
    /// cooking slot gets item null as well as empty true.
    /// </summary>
    void ProcessCookingSuccess(int id, int resultId) {
        if (id != -1) {
            cookingSlots[id].count -= 1;

            if (cookingSlots[id].count == 0) {
                cookingSlots[id].empty = true;
                cookingSlots[id].item = null;
            }
        }

        // An empty slot earlier in the array wins over a matching one later: with slot 0 empty and
        // slot 1 holding the same result, a new stack starts in slot 0.
        for (int i = 0; i < resultSlots.Length; i++) {
            if (resultSlots[i].empty) {
                resultSlots[i].empty = false;
                resultSlots[i].item = ItemRegistry.singleton.getItem(resultId);
                resultSlots[i].count += 1;

                // Cooking works with no player linked; only these UI calls are skipped then.
                if (playerInventory != null) {
                    playerInventory.inventoryObject.build(playerInventory.background,
                        playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                    playerInventory.inventoryObject.CreateFurnaceUI();
                }

                break;
            } else if (resultSlots[i].item.id == resultId) {
                resultSlots[i].count += 1;

                if (playerInventory != null) {
                    playerInventory.inventoryObject.build(playerInventory.background,
                        playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
                    playerInventory.inventoryObject.CreateFurnaceUI();
                }

                break;
            }
        }
    }

    /// <summary>
    /// Takes one fuel item from fuelSlots[id] and clears the slot when its count reaches 0; Update
    /// passes only an index whose slot it found non-empty.
    /// </summary>
    void ProcessBurnSuccess(int id) {
        fuelSlots[id].count -= 1;
        
        if (fuelSlots[id].count == 0) {
            fuelSlots[id].empty = true;
            fuelSlots[id].item = null;
        }

        if (playerInventory != null) {
            playerInventory.inventoryObject.build(playerInventory.background,
                playerInventory.inventory, playerInventory, playerInventory.craftingMenu);
            playerInventory.inventoryObject.CreateFurnaceUI();
        }
    }
}

/// <summary>
/// Marks an item as cookable through ItemInformation.cookable; Furnace.Update reads only
/// result.item.id, so result and its item must be set.
/// </summary>
public class CookableInfo {
    public CookableInfo(ItemSlot result) {
        this.result = result;
    }

    public ItemSlot result;
}
