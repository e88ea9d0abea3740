/*
 * Holds one recipe, which is a list of ingredient stacks, a result stack and a menu section. It
 * also crafts the recipe against a player's inventory. `Craft` first totals the matching items
 * with `ListHadItems` and stops if any amount falls short. It then takes ingredients from the
 * inventory slots in order, puts the result into matching or empty slots, and rebuilds the
 * inventory UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class Recipe
{
    public ItemSlot result;
    public List<ItemSlot> ingredients;
    public int section;

    /// <summary>
    /// Returns one entry per ingredient, in the same order, holding the total of that item across
    /// the whole inventory. For example, two Wood stacks of 3 and 4 give a Wood entry of 7.
    /// </summary>
    public List<ItemSlot> ListHadItems(ItemSlot[] inventory)
    {
        List<ItemSlot> itemsHad = new List<ItemSlot>();
        for (int i = 0; i < ingredients.Count; i++)
        {
            itemsHad.Add(new ItemSlot(false, i));
            itemsHad[i].count = 0;
            itemsHad[i].item = ItemRegistry.singleton.getItem(ingredients[i].item.id);
        }


        for (int i = 0; i < inventory.Length; i++)
        {

            for (int ii = 0; ii < itemsHad.Count; ii++)
            {
                // An empty inventory slot ends the inner loop, so that slot adds nothing to any
                // total.
                if (inventory[i].empty || itemsHad[ii].empty) break;
                Debug.Log("inventory: " + (inventory[i].item == null).ToString());
                Debug.Log("items had: " + (itemsHad[ii].item == null).ToString());
                if (inventory[i].item.id == itemsHad[ii].item.id)
                {
                    itemsHad[ii].count += inventory[i].count;
                }
            }
        }


        return itemsHad;
    }
    public bool Craft(PlayerInventory self)
    {
        List<ItemSlot> itemsHad = ListHadItems(self.inventory);

        bool canCraft = true;
        for (int ii = 0; ii < itemsHad.Count; ii++)
        {
            Debug.Log(itemsHad[ii].count.ToString() + "<" + ingredients[ii].count.ToString());
            // The index `ii` lines up with `ingredients`, because `ListHadItems` builds its
            // entries in ingredient order.
            if (itemsHad[ii].count < ingredients[ii].count) canCraft = false;
        }

        if (canCraft == false) return false;

        for (int i = 0; i < ingredients.Count; i++)
        {
            int amountLeft = ingredients[i].count;

            // Stacks are drained from the first slot onward. For example, needing 5 Wood from
            // stacks of 3 and 4 empties the first stack, leaving 2 still needed, and then cuts the
            // second stack to 2.
            for (int ii = 0; ii < self.inventory.Length; ii++)
            {
                if (self.inventory[ii].empty) continue;
                

                

                    if (ingredients[i].item.id == self.inventory[ii].item.id)
                    {
                        if (self.inventory[ii].count >= amountLeft)
                        {
                            self.inventory[ii].count -= amountLeft;
                            amountLeft = 0;
                            if (self.inventory[ii].count == 0)
                            {
                                self.inventory[ii].empty = true;
                                self.inventory[ii].item = null;
                                self.inventory[ii].count = 0;
                            }
                        }
                        else
                        {
                            amountLeft -= self.inventory[ii].count;
                            self.inventory[ii].empty = true;
                            self.inventory[ii].item = null;
                            self.inventory[ii].count = 0;
                        }
                    }
                
                Debug.Log("required left: " + ingredients[i].item.id.ToString() + " " + amountLeft.ToString());
                if (amountLeft <= 0) break;
            }
        }

        //Creates the item

        int amountBeforeCraft = result.count;

        for (int i = 0; i < self.inventory.Length; i++)
        {
            ItemSlot slot = self.inventory[i];
            // Slots holding a different item are skipped. The first empty slot or matching stack
            // takes the result.
            if (!slot.empty && slot.item.id != result.item.id) continue;

            slot.item = ItemRegistry.singleton.getItem(result.item.id);
            slot.empty = false;
            slot.count += result.count;

            if (slot.count > slot.item.maxStack)
            {
                // `addAmount` is the stack's count before the result was added. For example, with
                // `maxStack` 10, a stack of 9 and a result of 3: the count becomes 12,
                // `amountCanReceive` is 1, the stack is capped at 10, and the 2 left over go on to
                // the next slot.
                int addAmount = slot.count - result.count;
                int amountCanReceive = slot.item.maxStack - addAmount;

                result.count -= amountCanReceive;
                slot.count = slot.item.maxStack;
            }
            else
            {
                // The whole result fitted, so no more slots are needed.
                break;
            }
        }
        // Restores the recipe's own result count, which was lowered while carrying overflow, so
        // later crafts give the full amount, also when no slot was left for the rest.
        result.count = amountBeforeCraft;
        // Redraws the inventory so the UI shows the slots changed above.
        self.inventoryObject.build(self.background, self.inventory,self,self.craftingMenu);

        return true;
    }
}
