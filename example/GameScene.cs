// The host's part of the engine: builds in code the scene that a scene file would hold, with blank
// placeholders for art. Objects are configured while inactive, then activated, GameManager first,
// so that every Awake sees its fields.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class GameScene
{
    static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent == null) go.SetActive(false); else go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    // What the inspector would set on a private serialized field.
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    public static void Build()
    {
        Engine.Reset();
        Sprite sprite = new Sprite { name = "ui" };

        // Templates: an inactive root, so that they take no part until cloned.
        Transform templates = Make("Templates").transform;
        GameObject Item(string name)
        {
            GameObject go = Make(name, templates);
            Make(name + " model", go.transform);
            return go;
        }
        GameObject Drop(int id, string item)
        {
            GameObject go = Make(item + " drop", templates);
            go.AddComponent<ItemDrop>().id = id;
            go.AddComponent<Rigidbody>();
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            Make(item + " model", go.transform);
            return go;
        }
        GameObject wood = Item("Wood"), stone = Item("Stone"), pickaxe = Item("Stone Pickaxe"), ore = Item("Metal Ore"), bar = Item("Metal Bar");
        GameObject woodDrop = Drop(0, "Wood"), stoneDrop = Drop(1, "Stone"), oreDrop = Drop(3, "Metal Ore");

        GameObject meter = Make("HealthMeter", templates, new Vector3(0, 400, 0));
        TileHealthMeter tileMeter = meter.AddComponent<TileHealthMeter>();
        tileMeter.displayNameText = Make("Name", meter.transform, new Vector3(0, 50, 0)).AddComponent<TextMeshProUGUI>();
        tileMeter.healthCountText = Make("Count", meter.transform).AddComponent<TextMeshProUGUI>();
        tileMeter.healthMeterSlider = meter.AddComponent<Slider>();

        GameObject recipeSlot = Make("RecipeSlot", templates);
        RecipeSlot slot = recipeSlot.AddComponent<RecipeSlot>();
        slot.iconReplace = Make("Icon", recipeSlot.transform, new Vector3(-150, 0, 0));
        slot.ingredients = Make("Ingredients", recipeSlot.transform).AddComponent<TextMeshProUGUI>();
        Make("Craft", recipeSlot.transform, new Vector3(150, 0, 0)).AddComponent<Button>().onClick.AddListener(slot.CraftButtonPressed);

        GameObject craftingMenu = Make("CraftingMenu", templates, new Vector3(-450, 300, 0));
        RecipeSet recipeSet = craftingMenu.AddComponent<RecipeSet>();
        recipeSet.content = Make("Content", craftingMenu.transform).transform;
        recipeSet.recipeSlot = recipeSlot;

        GameObject gameManager = Make("GameManager");
        GameManager manager = gameManager.AddComponent<GameManager>();
        manager.wood = wood;
        manager.stone = stone;
        manager.stonePickaxe = pickaxe;
        manager.metalOre = ore;
        manager.metalBar = bar;
        manager.stonePickaxeHandItem = Make("Stone Pickaxe in hand", templates);

        GameObject ground = Make("Ground", null, new Vector3(0, -0.5f, 0));
        ground.tag = "ground";
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        Make("UIRenderer").AddComponent<Camera>();
        GameObject canvas = Make("Canvas");

        // The player spawns above the ground and lands.
        GameObject player = Make("Player", null, new Vector3(0, 30, 0));
        player.layer = 7;
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        PlayerStats stats = player.AddComponent<PlayerStats>();
        stats.canvas = canvas;
        stats.pickaxeCling = new AudioClip { name = "pickaxe clang" };
        stats.uiSprite = sprite;
        Set(stats, "healthBarBackgroundColor", new Color32(60, 0, 0, 255));
        Set(stats, "healthBarFillColor", new Color32(220, 30, 30, 255));
        Set(stats, "hungerBarBackgroundColor", new Color32(60, 40, 0, 255));
        Set(stats, "hungerBarFillColor", new Color32(220, 150, 30, 255));
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.hitGround = new AudioClip { name = "landing thud" };
        movement.look = player.AddComponent<CameraLook>();
        PlayerInventory inventory = player.AddComponent<PlayerInventory>();
        inventory.canvas = canvas;
        inventory.background = sprite;
        inventory.craftingMenu = craftingMenu;
        player.AddComponent<Fists>();
        TileHealthMeterUI meterUI = player.AddComponent<TileHealthMeterUI>();
        meterUI.UI = canvas.transform;
        meterUI.meterPrefab = meter;
        GameObject mainCamera = Make("Main Camera", player.transform, new Vector3(0, 0.5f, 0));
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        movement.receiver = mainCamera.AddComponent<StressReceiver>();
        Make("Hand", player.transform, new Vector3(0.5f, 0, 0.5f));

        // A tree ahead and one behind drop their wood on one spot, a boulder on the right drops
        // stone, a harder rock on the left stone and metal ore.
        Breakable("Tree", new Vector3(0, 2, 2.5f), new Vector3(1, 4, 1), 1, 20, new Vector3(0, 1, 1.4f), 0, (woodDrop, 2, 4));
        Breakable("Back Tree", new Vector3(0, 2, -2.5f), new Vector3(1, 4, 1), 1, 20, new Vector3(0, 1, 1.4f), 0, (woodDrop, 4, 6));
        Breakable("Boulder", new Vector3(2.5f, 1, 0), new Vector3(1, 2, 1), 1, 10, new Vector3(1.4f, 1, 0), 0, (stoneDrop, 10, 12));
        Breakable("Rock", new Vector3(-2.5f, 1, 0), new Vector3(1, 2, 1), 3, 30, new Vector3(-1.4f, 1, 0), 2, (stoneDrop, 3, 5), (oreDrop, 2, 3));

        Make("Furnace", null, new Vector3(3, 1, 3)).AddComponent<Furnace>();
        GameObject explosion = Make("Explosion", null, new Vector3(10, 1, 10));
        explosion.AddComponent<TraumaInducer>();
        Make("Sparks", explosion.transform).AddComponent<ParticleSystem>();

        gameManager.SetActive(true);
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            if (root.name != "Templates") root.SetActive(true);
    }

    static void Breakable(string name, Vector3 position, Vector3 size, float defence, int health, Vector3 dropPosition,
        int amountOfDifferentItems, params (GameObject drop, int min, int max)[] drops)
    {
        GameObject go = Make(name, null, position);
        go.AddComponent<BoxCollider>().size = size;
        BreakableObject breakable = go.AddComponent<BreakableObject>();
        breakable.displayName = name;
        breakable.defenceMeter = defence;
        breakable.health = breakable.maxHealth = health;
        breakable.dropPosition = dropPosition;
        breakable.dropAll = amountOfDifferentItems == 0;
        breakable.amountOfDifferentItems = amountOfDifferentItems;
        foreach ((GameObject drop, int min, int max) in drops)
        {
            TileDrop tileDrop = go.AddComponent<TileDrop>();
            tileDrop.drop = drop;
            tileDrop.min = min;
            tileDrop.max = max;
            breakable.drops.Add(tileDrop);
        }
    }

    // The active objects in hierarchy order, depth first, each with its depth.
    public static IEnumerable<(GameObject go, int depth)> Active(GameObject from = null, int depth = 0)
    {
        IEnumerable<GameObject> level = from == null ? SceneManager.GetActiveScene().GetRootGameObjects() : new[] { from };
        foreach (GameObject go in level)
        {
            if (!go.activeSelf) continue;
            yield return (go, depth);
            for (int i = 0; i < go.transform.childCount; i++)
                foreach ((GameObject, int) child in Active(go.transform.GetChild(i).gameObject, depth + 1)) yield return child;
        }
    }

    public static GameObject Find(string name)
    {
        foreach ((GameObject go, int _) in Active()) if (go.name == name) return go;
        return null;
    }

    // The event system's click on the active object NAME that has a Button.
    public static bool Click(string name)
    {
        foreach ((GameObject go, int _) in Active())
        {
            Button button = go.GetComponent<Button>();
            if (go.name != name || button == null) continue;
            button.onClick.Invoke();
            return true;
        }
        return false;
    }
}
