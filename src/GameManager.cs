/*
 * Builds the item and crafting registries in `Awake`, so they exist before other scripts' `Start`
 * methods read them. It then registers five items, each with a prefab and its slot position,
 * rotation and scale. Metal Ore gets a cooking result, and one recipe is added: 5 of item 0 plus
 * 10 of item 1 make 1 of item 2. The ids passed to `getItem` must match the items registered
 * above, so the registration order matters.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameObject wood;
    public GameObject stone;
    public GameObject stonePickaxe;
    public GameObject metalOre;
    public GameObject metalBar;
    /// <summary>
    /// The type is looked up by name when the field is initialized. `Type.GetType` returns null if
    /// no type with that name can be found.
    /// </summary>
    public System.Type stonePickaxeWeapon = System.Type.GetType("StonePickaxe");
    public GameObject stonePickaxeHandItem;
    void Awake()
    {
        // Both constructors set their class's static `singleton`, so these bare `new` calls are
        // enough to make the registries reachable.
        new ItemRegistry();
        new CraftingRegistry();

        ItemInformation woodInformation = new ItemInformation(null, null, null);
        ItemRegistry.singleton.register("Wood", 69, woodInformation, wood, new ItemSlotConfig(new Vector3(0, 0, -10.5f), new Vector3(0, 0, 341.21985f), new Vector3(25, 25, 25)));

        ItemInformation stoneInformation = new ItemInformation(null, null, null);
        ItemRegistry.singleton.register("Stone", 69, stoneInformation, stone, new ItemSlotConfig(new Vector3(0, 0, -0.1f), new Vector3(0, 0, 341.21985f), new Vector3(50, 40, 50)));

        ItemInformation stonePickaxeInfo = new ItemInformation(stonePickaxeWeapon, stonePickaxeHandItem, null);
        ItemRegistry.singleton.register("Stone Pickaxe", 1, stonePickaxeInfo, stonePickaxe, new ItemSlotConfig(new Vector3(-8, -2.9f, -0.1f), new Vector3(62, -90, -90), new Vector3(100, 100, 100)));

        // The cooking result is built before Metal Bar exists. Its item is replaced at the
        // `getItem(3)` line below, once item 4 has been registered.
        CookableInfo cookableInfo = new CookableInfo(new ItemSlot(false,0) { count = 1, item = ItemRegistry.singleton.getItem(1) });
        ItemInformation metalOreInformation = new ItemInformation(null, null, cookableInfo);
        ItemRegistry.singleton.register("Metal Ore", 69, metalOreInformation, metalOre, new ItemSlotConfig(new Vector3(0, 0, -0.1f), new Vector3(0, 0, 341.21985f), new Vector3(50, 40, 50)));

        ItemInformation metalBarInformation = new ItemInformation(null, null, null);
        ItemRegistry.singleton.register("Metal Bar", 69, metalBarInformation, metalBar, new ItemSlotConfig(new Vector3(0, 0, -42.2f), new Vector3(20, 110, -25), new Vector3(100,100,100)));
        // This must run after Metal Bar is registered, because it reads item 4.
        ItemRegistry.singleton.getItem(3).info.cookable.result.item = ItemRegistry.singleton.getItem(4);


        //register recipe to craft stonePickaxe
        ItemSlot result = new ItemSlot(false, 2);
        result.count = 1;
        result.item = ItemRegistry.singleton.getItem(2);

        List<ItemSlot> ingredients = new List<ItemSlot>();
        ingredients.Add(new ItemSlot(false, 0));
        ingredients[0].count = 5;
        ingredients[0].item = ItemRegistry.singleton.getItem(0);
        ingredients.Add(new ItemSlot(false, 1));
        ingredients[1].count = 10;
        ingredients[1].item = ItemRegistry.singleton.getItem(1);

        // Section 0 decides which `RecipeSet` lists this recipe.
        CraftingRegistry.singleton.register(ingredients, result, 0);
    }
}
