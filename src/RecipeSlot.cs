/*
 * Shows one recipe in the crafting menu: the result's icon and an ingredient line such as "Wood: 5
 * Stone: 10". Pressing its button crafts the recipe into the linked player inventory.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class RecipeSlot : MonoBehaviour
{
    public PlayerInventory playerInventory;
    public GameObject icon;
    public GameObject iconReplace;
    public TMP_Text ingredients;
    public int recipeId;
    void Start()
    {
        GameObject ic = Instantiate(icon, transform);
        // The icon takes the placeholder object's position, then the result item's slot scale
        // enlarged 1.5 times and its slot rotation.
        ic.transform.position = iconReplace.transform.position;
        Vector3 scl = CraftingRegistry.singleton.recipes[recipeId].result.item.config.scale;
        ic.transform.localScale = new Vector3(scl.x*1.5f, scl.y * 1.5f, scl.z * 1.5f);
        ic.transform.eulerAngles = CraftingRegistry.singleton.recipes[recipeId].result.item.config.eulerAngles;
       


        ingredients.text = "Ingredients: \n";

        for (int i = 0; i < CraftingRegistry.singleton.recipes[recipeId].ingredients.Count; i++)
        {
            ingredients.text += CraftingRegistry.singleton.recipes[recipeId].ingredients[i].item.name + ": " + CraftingRegistry.singleton.recipes[recipeId].ingredients[i].count.ToString() + " ";
        }
    }

    public void CraftButtonPressed()
    {
        // `Craft` returns false, and changes nothing, when any ingredient is short.
        if(CraftingRegistry.singleton.recipes[recipeId].Craft(playerInventory))
        {
            Debug.Log("Player Successfully crafted item");
        }
        else
        {
            Debug.Log("Player Failed to craft item");
        }
    }
}
