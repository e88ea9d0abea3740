/*
 * Fills one crafting menu page with a `RecipeSlot` for each registered recipe whose section equals
 * `setNumber`.
 */
using UnityEngine;

public class RecipeSet : MonoBehaviour
{
    public PlayerInventory inventory;
    public Transform content;
    public int setNumber;

    public GameObject recipeSlot;
    void Start()
    {
        for(int i = 0; i < CraftingRegistry.singleton.recipes.Count; i++)
        {
            if(CraftingRegistry.singleton.recipes[i].section == setNumber)
            {
                RecipeSlot cslot = Instantiate(recipeSlot, content).GetComponent<RecipeSlot>();
                cslot.icon = CraftingRegistry.singleton.recipes[i].result.item.slotPrefab;
                cslot.playerInventory = inventory;
                // The id is the recipe's index in the registry list, so recipes must not be
                // reordered or removed after this runs.
                cslot.recipeId = i;
            }
        }
    }
}
