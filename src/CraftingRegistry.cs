using System.Collections.Generic;

public class CraftingRegistry
{
    public static CraftingRegistry singleton;
    public List<Recipe> recipes = new List<Recipe>();

    /// <summary>
    /// Each new instance takes over the shared singleton, so the latest one holds the recipes other
    /// scripts read.
    /// </summary>
    public CraftingRegistry()
    {
        singleton = this;
    }

    //Make all of the neccesary stuff to store the new recipe
    public void register(List<ItemSlot> ingredients, ItemSlot result, int section)
    {
        Recipe newRecipe = new Recipe();
        newRecipe.result = result;
        newRecipe.ingredients = ingredients;
        newRecipe.section = section;
        // A recipe's index in this list is the recipeId that RecipeSet gives each RecipeSlot.
        recipes.Add(newRecipe);
    }
}
