/*
 * Plays the game scene through xUnit: each test builds a fresh scene in the constructor, drives it
 * with Input and Engine.Frame or Engine.Run, and asserts on the player's inventory, crafting,
 * furnace, stats, movement, camera and breakable objects. Press, Axis and Click set one input and
 * then run exactly one frame, so each assertion after them sees the state that frame produced.
 * Give and Fill write item slots directly, using the item ids that the first test pins down.
 * Parallel runs are turned off because the tests share static engine, input and registry state and
 * swap the global console writer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the scene that the example builds and plays it through the stand-in's
// frames and input, as a player would.
public class GameTests
{
    readonly GameObject player;
    readonly PlayerInventory inventory;
    readonly PlayerStats stats;
    readonly Transform mainCamera;

    /// <summary>
    /// xUnit constructs the class once per test, so every test gets a newly built scene followed by
    /// one frame. The player's first child is taken as the camera, and the scroll test takes its
    /// second child as the hand.
    /// </summary>
    public GameTests()
    {
        GameScene.Build();
        Engine.Frame();
        player = GameScene.Find("Player");
        inventory = player.GetComponent<PlayerInventory>();
        stats = player.GetComponent<PlayerStats>();
        mainCamera = player.transform.GetChild(0);
    }

    static void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.Frame();
    }

    static void Axis(string axis, float value)
    {
        Input.SetAxis(axis, value);
        Engine.Frame();
    }

    static void Click(string name)
    {
        // Fails the test with the button's name when GameScene.Click finds no such button;
        // otherwise one frame runs so the click's effect is visible.
        Assert.True(GameScene.Click(name), "no button " + name);
        Engine.Frame();
    }

    static string Text(string name) => GameScene.Find(name).GetComponent<TMP_Text>().text;
    static float Bar(string name) => GameScene.Find(name).GetComponent<Slider>().value;
    static BreakableObject Breakable(string name) => GameScene.Find(name).GetComponent<BreakableObject>();
    /// <summary>
    /// Matches instantiated drops by name, the item's name plus " drop(Clone)", whether a test
    /// spawned them or breaking an object did.
    /// </summary>
    static ItemDrop[] Drops(string item) => Object.FindObjectsOfType<ItemDrop>().Where(d => d.name == item + " drop(Clone)").ToArray();
    static GameObject WoodDrop => Breakable("Tree").drops[0].drop;

    static ItemDrop Spawn(GameObject template, int amount, Vector3 position)
    {
        // The template's own amount is overwritten, so each test sets exactly how much the drop
        // holds.
        ItemDrop drop = Object.Instantiate(template, position, Quaternion.identity).GetComponent<ItemDrop>();
        drop.stackedAmount = amount;
        return drop;
    }

    static void Fill(ItemSlot slot, int id, int count)
    {
        // Sets the slot's fields directly with no game logic, so no stack limit is applied. Give
        // indexes the player's inventory from 0, while the UI names the same slots from slot1.
        slot.empty = false;
        slot.item = ItemRegistry.singleton.getItem(id);
        slot.count = count;
    }

    void Give(int index, int id, int count) => Fill(inventory.inventory[index], id, count);

    static string Output(System.Action play)
    {
        var output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        // The finally restores the console even when the action throws, so a failed assertion
        // leaves later output unredirected.
        try { play(); } finally { System.Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void StartUpRegistersTheItemsAndThePickaxeRecipe()
    {
        // The ids that Give and Fill use across these tests follow this order: 0 Wood, 1 Stone, 2
        // Stone Pickaxe, 3 Metal Ore, 4 Metal Bar.
        string[] names = { "Wood", "Stone", "Stone Pickaxe", "Metal Ore", "Metal Bar" };
        Assert.Equal(names.Select((n, i) => (i, n)), names.Select((n, i) => (ItemRegistry.singleton.getItem(i).id, ItemRegistry.singleton.getItem(i).name)));
        Assert.Same(ItemRegistry.singleton.getItem(4), ItemRegistry.singleton.getItem(3).info.cookable.result.item);
        Assert.Equal(typeof(StonePickaxe), ItemRegistry.singleton.getItem(2).info.weapon);
        Recipe recipe = Assert.Single(CraftingRegistry.singleton.recipes);
        Assert.Equal(0, recipe.section);
        Assert.Equal(new[] { ("Wood", 5), ("Stone", 10) }, recipe.ingredients.Select(s => (s.item.name, s.count)));
        Assert.Equal(("Stone Pickaxe", 1), (recipe.result.item.name, recipe.result.count));
    }

    [Fact]
    public void TabOpensAndClosesTheInventoryAndFreesTheCursor()
    {
        Engine.Run(3);
        // While the inventory is closed, only the nine hotbar slots exist; opening it adds slots
        // up to slot36.
        Assert.NotNull(GameScene.Find("slot9"));
        Assert.Null(GameScene.Find("slot10"));
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));

        Press(KeyCode.Tab);
        Assert.All(Enumerable.Range(1, 36), i => Assert.NotNull(GameScene.Find("slot" + i)));
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        Quaternion facing = player.transform.rotation;
        // With the inventory open, mouse movement must not turn the player; after closing it, the
        // same input does.
        Axis("Mouse X", 10);
        Assert.True(player.transform.rotation == facing);

        Press(KeyCode.Tab);
        Assert.Null(GameScene.Find("slot10"));
        Assert.NotNull(GameScene.Find("slot9"));
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Axis("Mouse X", 10);
        Assert.False(player.transform.rotation == facing);
    }

    [Fact]
    public void ClicksMoveStacksThroughTheCursorAndMergeUpToTheMaxStack()
    {
        Engine.Run(3);
        Give(0, 0, 50);
        Give(1, 0, 30);
        Give(2, 1, 5);
        Press(KeyCode.Tab);
        CursorItem cursor = inventory.cursorItem;

        Click("slot1");
        Assert.True(inventory.inventory[0].empty);
        Assert.Equal((false, "Wood", 50), (cursor.empty, cursor.item.name, cursor.stack));
        // A pointer at (300, 200) must put the carried item's display at (345, 220), an offset of
        // +45 in x and +20 in y.
        Input.mousePosition = new Vector3(300, 200, 0);
        Engine.Frame();
        Assert.Equal((345f, 220f), (cursor.itemDisplay.transform.position.x, cursor.itemDisplay.transform.position.y));

        Click("slot12");
        Assert.Equal(("Wood", 50), (inventory.inventory[11].item.name, inventory.inventory[11].count));
        Assert.True(cursor.empty);

        // The cursor picks up slot 2's 30 Wood; dropping it on slot 12's 50 gives 80, so the slot
        // is capped at 69 and 11 stay on the cursor.
        Click("slot2");
        Click("slot12");
        Assert.Equal(69, inventory.inventory[11].count);
        Assert.Equal((false, 11), (cursor.empty, cursor.stack));

        // Stone is another item: the slot and the cursor stay as they were.
        Click("slot3");
        Assert.Equal(("Stone", 5), (inventory.inventory[2].item.name, inventory.inventory[2].count));
        Assert.Equal(("Wood", 11), (cursor.item.name, cursor.stack));
    }

    [Fact]
    public void EPicksUpTheNearestDropWithinThreeUnits()
    {
        Engine.Run(3);
        // At x = 5 the drop is expected to be out of pickup range, so the first E takes nothing.
        ItemDrop far = Spawn(WoodDrop, 5, new Vector3(5, 0.25f, 0));
        Press(KeyCode.E);
        Assert.True(inventory.inventory[0].empty);

        // The Wood at (1, 1) is nearer than the Stone at (-1.5, -1.5), so it goes first and the
        // Stone comes on the next press.
        ItemDrop near = Spawn(WoodDrop, 7, new Vector3(1, 0.25f, 1));
        Spawn(Breakable("Rock").drops[0].drop, 2, new Vector3(-1.5f, 0.25f, -1.5f));
        Press(KeyCode.E);
        Assert.Equal(("Wood", 7), (inventory.inventory[0].item.name, inventory.inventory[0].count));
        Assert.True(near == null);
        Press(KeyCode.E);
        Assert.Equal(("Stone", 2), (inventory.inventory[1].item.name, inventory.inventory[1].count));
        Assert.False(far == null);
    }

    [Fact]
    public void PickupFillsMatchingStacksAndLeavesTheRestOnTheGround()
    {
        Engine.Run(3);
        // Every slot starts full of Stone. Slot 3 then has room for 9 Wood (60 of 69) and slot 20
        // for 4 (65 of 69), so a drop of 20 gives 13 and keeps 7 on the ground.
        for (int i = 0; i < 36; i++) Give(i, 1, 69);
        Give(3, 0, 60);
        Give(20, 0, 65);
        ItemDrop drop = Spawn(WoodDrop, 20, new Vector3(1, 0.25f, 1));
        Press(KeyCode.E);
        Assert.Equal((69, 69), (inventory.inventory[3].count, inventory.inventory[20].count));
        Assert.Equal(7, drop.stackedAmount);
        Assert.False(drop == null);
    }

    [Fact]
    public void ScrollHoldsAHotbarSlotWithItsWeaponAndModel()
    {
        Engine.Run(3);
        Give(1, 2, 1);
        Transform hand = player.transform.GetChild(1);
        // Scrolling down from slot 0 stays at 0 rather than wrapping; each scroll up moves one
        // slot.
        Axis("Mouse ScrollWheel", -0.1f);
        Assert.Equal(0, inventory.handItem);

        Axis("Mouse ScrollWheel", 0.1f);
        Assert.Equal(1, inventory.handItem);
        Assert.Equal("Stone Pickaxe in hand(Clone)", hand.GetChild(0).name);
        Assert.IsType<StonePickaxe>(player.GetComponent<BaseWeapon>());

        // Slot 2 is empty, so the Fists come back and the hand holds no model.
        Axis("Mouse ScrollWheel", 0.1f);
        Assert.IsType<Fists>(player.GetComponent<BaseWeapon>());
        Assert.Equal(0, hand.childCount);
        // Ten more scrolls from slot 2 would reach 12, but they stop at 8, the last of the nine
        // hotbar slots.
        for (int i = 0; i < 10; i++) Axis("Mouse ScrollWheel", 0.1f);
        Assert.Equal(8, inventory.handItem);
    }

    [Fact]
    public void MouseHitsTheObjectAheadShowsItsHealthAndBreaksIt()
    {
        Engine.Run(3);
        BreakableObject tree = Breakable("Tree");
        // With bare hands, one hit takes the tree from 20 to 15, shown as "15/20" and a meter at
        // 0.75.
        Press(KeyCode.Mouse0);
        Assert.Equal(15, tree.health);
        Assert.Equal(("Tree", "15/20", 0.75f), (Text("Name"), Text("Count"), Bar("HealthMeter(Clone)")));

        for (int i = 0; i < 3; i++)
        {
            // The 0.6 s wait before each hit is expected to let that hit land. Three more hits of
            // 5 reach 0, and one extra frame passes before the test checks that the tree is gone
            // and a single Wood drop lies there.
            Engine.Run(0.6f);
            Press(KeyCode.Mouse0);
        }
        Engine.Frame();
        Assert.True(tree == null);
        Assert.Null(GameScene.Find("HealthMeter(Clone)"));
        Assert.Single(Drops("Wood"));
    }

    [Fact]
    public void HarderObjectsClangUntilTheStonePickaxeBreaksThem()
    {
        Engine.Run(3);
        BreakableObject rock = Breakable("Rock");
        // At 3 degrees per unit of Mouse X, as the mouse test shows, -30 turns the player 90
        // degrees the other way, toward the rock.
        Axis("Mouse X", -30);
        // Five bare-hand hits only clang and show no prompt; the sixth shows "You can't break
        // this", and the rock stays at 30.
        string heard = Output(() => { for (int i = 0; i < 5; i++) Press(KeyCode.Mouse0); });
        Assert.Equal(5, heard.Split("[sound] pickaxe clang").Length - 1);
        Assert.Equal("", Text("PromptText"));
        Press(KeyCode.Mouse0);
        Assert.Equal("You can't break this", Text("PromptText"));
        Assert.Equal(30, rock.health);

        Give(1, 2, 1);
        Axis("Mouse ScrollWheel", 0.1f);
        // Holding the Stone Pickaxe from slot 1, one hit takes 6 off the rock's 30.
        Press(KeyCode.Mouse0);
        Assert.Equal(24, rock.health);
    }

    [Fact]
    public void HealthMeterDisappearsFifteenSecondsAfterTheLastHit()
    {
        Engine.Run(3);
        // A second hit 10 s after the first restarts the 15 s timer, so the meter is still there
        // at 14.9 s and gone by 15.1 s.
        Press(KeyCode.Mouse0);
        Engine.Run(10);
        Press(KeyCode.Mouse0);
        Engine.Run(14.9f);
        Assert.NotNull(GameScene.Find("HealthMeter(Clone)"));
        Engine.Run(0.2f);
        Assert.Null(GameScene.Find("HealthMeter(Clone)"));
    }

    [Fact]
    public void TouchingDropsOfOneItemMergeIntoOne()
    {
        Engine.Run(3);
        // The Wood of 4 falls onto the Wood of 3 and they merge into 7. The Stone then falls onto
        // them but, being another item, stays its own drop of 2.
        Spawn(WoodDrop, 3, new Vector3(5, 0.25f, 5));
        Spawn(WoodDrop, 4, new Vector3(5, 3, 5));
        Spawn(Breakable("Rock").drops[0].drop, 2, new Vector3(5, 6, 5));
        Engine.Run(2);
        Assert.Equal(7, Assert.Single(Drops("Wood")).stackedAmount);
        Assert.Equal(2, Assert.Single(Drops("Stone")).stackedAmount);

        // Three stacked drops touch at once: the middle one is in two merges and is counted once.
        Random.InitState(0);
        // Amounts 1, 2 and 4 make any lost or twice-counted drop change the sum, which must be the
        // earlier 7 plus 7.
        for (int i = 0; i < 3; i++) Spawn(WoodDrop, 1 << i, new Vector3(-5, 0.25f + i * 0.5f, 5));
        Engine.Run(1);
        Assert.Equal(14, Drops("Wood").Sum(d => d.stackedAmount));
    }

    [Fact]
    public void CraftTakesIngredientsInSlotOrderAndGivesAStonePickaxe()
    {
        Engine.Run(3);
        // The Wood is split 3 and 4 around the Stone. The recipe's 5 Wood is taken in slot order,
        // all 3 from slot 0 and 2 from slot 2, leaving 2.
        Give(0, 0, 3);
        Give(1, 1, 10);
        Give(2, 0, 4);
        Press(KeyCode.Tab);
        Engine.Run(0.1f);
        Assert.Equal("Ingredients: \nWood: 5 Stone: 10 ", Text("Ingredients"));

        Click("Craft");
        // After crafting, the crafting menu's RecipeSet is expected to hold no inventory. The
        // pickaxe lands in slot 0, which its Wood left empty.
        Assert.Null(inventory.craftingMenu.GetComponent<RecipeSet>().inventory);
        Assert.Equal(("Stone Pickaxe", 1), (inventory.inventory[0].item.name, inventory.inventory[0].count));
        Assert.True(inventory.inventory[1].empty);
        Assert.Equal(2, inventory.inventory[2].count);

        // 2 Wood is too little: nothing changes.
        Engine.Run(0.1f);
        Click("Craft");
        Assert.Equal((1, true, 2), (inventory.inventory[0].count, inventory.inventory[1].empty, inventory.inventory[2].count));
    }

    [Fact]
    public void CraftedItemsPastTheMaxStackGoToTheNextSlot()
    {
        Engine.Run(3);
        // Slot 0 already holds a pickaxe, so the new one goes to slot 1, which the recipe emptied,
        // rather than onto slot 0.
        Give(0, 2, 1);
        Give(1, 0, 5);
        Give(2, 1, 10);
        Assert.True(CraftingRegistry.singleton.recipes[0].Craft(inventory));
        Assert.Equal(1, inventory.inventory[0].count);
        Assert.Equal(("Stone Pickaxe", 1), (inventory.inventory[1].item.name, inventory.inventory[1].count));

        // A recipe of 1 Stone for 4 Wood, its result slot's id not the item's: two find no room,
        // and the next craft still gives all four.
        var ingredients = new List<ItemSlot> { new ItemSlot(false, 0) { count = 1, item = ItemRegistry.singleton.getItem(1) } };
        CraftingRegistry.singleton.register(ingredients, new ItemSlot(false, 1) { count = 4, item = ItemRegistry.singleton.getItem(0) }, 0);
        // Slot 34 holds 67, leaving room for 2 of the first craft's 4 Wood. That craft uses one of
        // slot 35's 2 Stone and the second craft uses the other, emptying the slot so all four
        // Wood fit there.
        for (int i = 0; i < 35; i++) Give(i, 0, 69);
        Give(34, 0, 67);
        Give(35, 1, 2);
        Assert.True(CraftingRegistry.singleton.recipes[1].Craft(inventory));
        Assert.True(CraftingRegistry.singleton.recipes[1].Craft(inventory));
        Assert.Equal(("Wood", 69), (inventory.inventory[0].item.name, inventory.inventory[34].count));
        Assert.Equal(("Wood", 4), (inventory.inventory[35].item.name, inventory.inventory[35].count));
    }

    [Fact]
    public void FurnaceSmeltsOreIntoBarsBurningWood()
    {
        Engine.Run(3);
        Give(0, 0, 3);
        Give(1, 3, 13);
        Press(KeyCode.Tab);
        Assert.Equal(("Fuel", "Smelting", "Results"), (Text("FuelTitle"), Text("SmeltingTitle"), Text("ResultTitle")));
        // Slot 1's 3 Wood go to the first fuel slot and slot 2's 13 Metal Ore to the first cooking
        // slot, each carried on the cursor.
        Click("slot1");
        Click("FuelSlot0");
        Click("slot2");
        Click("CookingSlot0");
        Furnace furnace = Object.FindObjectsOfType<Furnace>()[0];

        // Progress near 0.5 at 2.5 s and one bar done by 5.1 s put a bar at about 5 s; one Wood
        // has burned by then.
        Engine.Run(2.5f);
        Assert.InRange(Bar("ProgressBar"), 0.4f, 0.6f);
        Assert.Equal(2, furnace.fuelSlots[0].count);
        Engine.Run(2.6f);
        Assert.Equal(("Metal Bar", 1), (furnace.resultSlots[0].item.name, furnace.resultSlots[0].count));
        // By 62.1 s, 12 bars are done with a 13th unfinished, and a second Wood has burned,
        // leaving 1.
        Engine.Run(57);
        Assert.Equal((1, 12), (furnace.fuelSlots[0].count, furnace.resultSlots[0].count));

        // Clicking the result slot with an empty cursor lifts all 12 bars onto it.
        Click("ResultSlot0");
        Assert.Equal(("Metal Bar", 12), (inventory.cursorItem.item.name, inventory.cursorItem.stack));
    }

    [Fact]
    public void FurnaceNeedsWoodAsFuelAndSomethingCookable()
    {
        Engine.Run(3);
        Furnace furnace = Object.FindObjectsOfType<Furnace>()[0];
        // Metal Ore with no fuel makes nothing.
        Fill(furnace.cookingSlots[0], 3, 2);
        Engine.Run(6);
        Assert.True(furnace.resultSlots[0].empty);

        // Stone is no fuel, so still nothing is made.
        Fill(furnace.fuelSlots[0], 1, 2);
        Engine.Run(6);
        Assert.True(furnace.resultSlots[0].empty);

        // This puts Wood in the second fuel slot and Stone in place of the ore. Stone is not
        // cookable, so nothing is made and both Wood stay unburned.
        Fill(furnace.fuelSlots[1], 0, 2);
        Fill(furnace.cookingSlots[0], 1, 2);
        Engine.Run(6);
        Assert.True(furnace.resultSlots[0].empty);
        Assert.Equal(2, furnace.fuelSlots[1].count);
    }

    [Fact]
    public void ClosestFurnaceIsTheNearestAtTheSceneRoot()
    {
        // Both furnaces are new root objects; the one at (1, 0, 1) is expected to win over the far
        // one and over the furnace the scene built.
        var near = new GameObject("Near Furnace");
        near.transform.position = new Vector3(1, 0, 1);
        near.AddComponent<Furnace>();
        new GameObject("Far Furnace").AddComponent<Furnace>().transform.position = new Vector3(20, 0, 20);
        Assert.Same(near.GetComponent<Furnace>(), GameScene.Find("Canvas").GetComponent<Inventory>().ClosestFurnace);
    }

    [Fact]
    public void StatBarsFollowTheStatsAndHungerDrainsWhileStaminaIsEmpty()
    {
        Engine.Run(3);
        // Bars show the value out of 100, so 75 gives 0.75 and "75/100".
        stats.health = 75;
        stats.hunger = 40;
        Engine.Frame();
        Assert.Equal((0.75f, "75/100", 0.4f, "40/100"), (Bar("HealthBar"), Text("HealthText"), Bar("HungerBar"), Text("HungerText")));

        // Stamina set to 1 is expected at 0.5 after 1 s, with hunger still 40. After 51 s more,
        // stamina is back near full and hunger has dropped by about 10.
        stats.stanima = 1;
        Engine.Run(1);
        Assert.Equal((0.5f, 40f), (System.MathF.Round(stats.stanima, 3), stats.hunger));
        Engine.Run(51);
        Assert.InRange(stats.stanima, 99, 100);
        Assert.InRange(stats.hunger, 29.9f, 30.1f);

        // With defence 2, damage of 30 takes 10 off the 75 health, leaving 65.
        stats.defence = 2;
        stats.Damage(30);
        Assert.Equal(65, stats.health, 3);
    }

    [Fact]
    public void AxesMoveSpaceJumpsOnlyFromTheGroundAndHardLandingsHurtAndShake()
    {
        Engine.Run(3);
        Rigidbody body = player.GetComponent<Rigidbody>();
        // Holding both axes for 0.5 s must move the player about 3.5 units in +x and in -z, about
        // 7 units a second on each axis.
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", -1);
        Engine.Run(0.5f);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Assert.InRange(player.transform.position.x, 3.4f, 3.6f);
        Assert.InRange(player.transform.position.z, -3.6f, -3.4f);

        // The first Space from the ground gives an upward speed above 10. A second Space in the
        // air must not renew it, so the speed keeps falling.
        Press(KeyCode.Space);
        Engine.Frame();
        float rising = body.velocity.y;
        Assert.True(rising > 10);
        Press(KeyCode.Space);
        Engine.Frame();
        Assert.True(body.velocity.y < rising);

        Engine.Run(4);
        player.transform.position = new Vector3(0, 30, -5);
        float health = stats.health, before = 0;
        // The player falls from y = 30 frame by frame, for at most 200 frames, and the loop keeps
        // the vertical speed of the frame before health drops. The loss must be that speed's size
        // minus 15, so landing at -20 costs 5.
        for (int i = 0; i < 200 && stats.health == health; i++)
        {
            before = body.velocity.y;
            Engine.Frame();
        }
        Assert.Equal(-before - 15, health - stats.health, 3);
        // The landing shakes the camera, which must settle back to level within 1.5 s.
        Assert.True(mainCamera.localRotation != Quaternion.identity);
        Engine.Run(1.5f);
        Assert.True(mainCamera.localRotation == Quaternion.identity);
    }

    [Fact]
    public void MouseTurnsThePlayerAndTiltsTheCameraWithinFortyFiveDegrees()
    {
        Engine.Run(3);
        // Each unit of Mouse X turns the player 3 degrees, and Mouse Y of -4 pitches the camera 12
        // degrees; a huge Mouse Y clamps the pitch at -45.
        Axis("Mouse X", 10);
        Assert.True(player.transform.rotation == Quaternion.Euler(0, 30, 0));
        Axis("Mouse Y", -4);
        Assert.True(mainCamera.localRotation == Quaternion.Euler(12, 0, 0));
        Axis("Mouse Y", 5000);
        Assert.True(mainCamera.localRotation == Quaternion.Euler(-45, 0, 0));
    }

    [Fact]
    public void ExplosionShakesReceiversInRangeMoreNearTheCentre()
    {
        // Receivers sit 5, 30 and 50 units along z from (10, 1, 10), and no sparks are printed in
        // the first 0.8 s.
        Transform[] receivers = new[] { 5, 30, 50 }.Select(distance =>
        {
            var go = new GameObject("Receiver " + distance);
            go.transform.position = new Vector3(10, 1, 10 + distance);
            go.AddComponent<StressReceiver>();
            return go.transform;
        }).ToArray();
        Assert.DoesNotContain("[particles] Sparks", Output(() => Engine.Run(0.8f)));

        // The largest angle each receiver reaches over 20 frames is kept, so the comparison does
        // not hang on one frame. Nearer receivers must turn more, and the one at 50 must not move
        // at all.
        float[] most = new float[3];
        string seen = Output(() =>
        {
            for (int i = 0; i < 20; i++)
            {
                Engine.Frame();
                for (int r = 0; r < 3; r++) most[r] = System.Math.Max(most[r], Quaternion.Angle(receivers[r].localRotation, Quaternion.identity));
            }
        });
        Assert.Contains("[particles] Sparks", seen);
        Assert.True(most[0] > most[1] && most[1] > 0);
        Assert.Equal(0, most[2]);
    }

    [Fact]
    public void BreakingRollsAmountsWithinRangeAndDifferentItemsWithoutRepeats()
    {
        Engine.Run(3);
        // A fixed seed makes the rolls repeatable. Thirty tree breaks must give Wood amounts of
        // exactly 2, 3 and 4, each seen at least once.
        Random.InitState(7);
        BreakableObject tree = Breakable("Tree"), rock = Breakable("Rock");
        for (int i = 0; i < 30; i++) tree.Break();
        Assert.Equal(new[] { 2, 3, 4 }, Drops("Wood").Select(d => d.stackedAmount).Distinct().OrderBy(a => a));

        // Each rock break gives one Stone drop and one Metal Ore drop, never two of the same item,
        // and ore amounts stay within 2 to 3.
        for (int i = 0; i < 10; i++) rock.Break();
        Assert.Equal((10, 10), (Drops("Stone").Length, Drops("Metal Ore").Length));
        Assert.All(Drops("Metal Ore"), d => Assert.InRange(d.stackedAmount, 2, 3));
    }
}
