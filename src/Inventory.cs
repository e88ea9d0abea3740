/*
 * Builds and tears down a uGUI inventory screen in code. build creates a see-through panel, one
 * button per ItemSlot and a copy of a crafting-menu prefab, and on later calls destroys and
 * recreates the slots and menu from the new array. open shows the panel and, when the furnace
 * found by ClosestFurnace is within 4.5 units of the given object, attaches it and builds a
 * furnace panel beside the inventory; close removes that panel and hides the inventory. Slot
 * buttons forward clicks to PlayerInventory.SlotSelected or Furnace.SelectSlot, and Update feeds
 * the furnace's smelting ratio into the progress slider. build must run before open, close or
 * CreateFurnaceUI, since they all use the panel it creates.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Panel holding the slots from index 9 on plus the crafting menu copy; null until the first
    /// build, and that null test picks build's create or rebuild branch.
    /// </summary>
    private GameObject createdInventory;

    /// <summary>
    /// Set by open just before CreateFurnaceUI and cleared by DestroyFurnaceUI; both methods refuse
    /// to run while it is null.
    /// </summary>
    private Furnace furnace;
    /// <summary>
    /// Sprite from the last build call, reused as the tiled background of the furnace panel and its
    /// slots.
    /// </summary>
    private Sprite background;

    /// <summary>
    /// Handed to slot buttons, the crafting menu copy and the attached furnace.
    /// </summary>
    private PlayerInventory playerInventory;

    /// <summary>
    /// Progress bar of the current furnace panel; Update writes to it only while both this and
    /// furnace are set.
    /// </summary>
    private Slider furnaceProgress;

    /// <summary>
    /// Root of the furnace panel, a child of the inventory panel, destroyed as a whole by
    /// DestroyFurnaceUI.
    /// </summary>
    private GameObject createdFurnaceUI;

    /// <summary>
    /// Holds a layer index rather than a bit mask, and is assigned to icons and counters through
    /// LayerMask's int conversion.
    /// </summary>
    private LayerMask ui;

    private bool isOpen;

    /// <summary>
    /// Resolved here, so icons built before Start runs get layer 0, the field's default.
    /// </summary>
    private void Start() {
        ui = LayerMask.NameToLayer("UI");
    }

    public void Update()
    {
        // A progress of 3 against a smelt time of 6 gives 0.5 and fills half the bar; the slider
        // keeps its default 0 to 1 range and clamps values to it.
        if (furnace != null && furnaceProgress != null) {
            furnaceProgress.value = furnace.smeltProgress / furnace.smeltTime;
        }
    }

    /// <summary>
    /// Takes the full slot array: entries 0 to 8 become a hotbar row directly under this object, so
    /// it stays visible while the panel is hidden, and the rest go inside the panel.
    /// </summary>
    public void build(Sprite background, ItemSlot[] slots, PlayerInventory _inventory, GameObject craftingMenu) {
        this.background = background;
        playerInventory = _inventory;
        if (createdInventory == null) {
            // Instantiate copies a fresh GameObject and leaves the template at the scene root;
            // clean at the end of build removes those leftovers.
            createdInventory = Instantiate(new GameObject(), transform);
            createdInventory.name = "inventory";

            // Adding Image swaps the plain Transform for a RectTransform, which the sizeDelta line
            // below relies on, so this must come first.
            Image inventoryImage = createdInventory.AddComponent<Image>();
            inventoryImage.type = Image.Type.Tiled;
            inventoryImage.color = new Color(1f,1f,1f,0.4f);
            createdInventory.GetComponent<RectTransform>().sizeDelta = new Vector2(1250,1000);
            // CreateFurnaceUI shifts the panel to x -350 and DestroyFurnaceUI restores this
            // position.
            createdInventory.transform.localPosition = new Vector2(0,150);

            inventoryImage.sprite = background;
            createdInventory.SetActive(false);

            createSlots(createdInventory,slots,_inventory,background);

            // A copy of the prefab is created, and RecipeSet.inventory is written on the copy,
            // leaving the prefab asset untouched.
            GameObject _craftingMenu = Instantiate(craftingMenu,createdInventory.transform);

            _craftingMenu.GetComponent<RecipeSet>().inventory = _inventory;

        }
        else {
            // Hotbar slots live under this object, not the panel, so they are counted here and
            // removed in a second pass.
            int count = gameObject.transform.childCount;
            // Removes every panel child: the slots from index 9 on, the previous crafting menu
            // copy and any furnace panel. Destroy takes effect at the end of the frame, so
            // GetChild(i) still sees the original order during the loop.
            for (int i = 0; i < createdInventory.transform.childCount; i++) {
                Destroy(createdInventory.transform.GetChild(i).GetComponent<Image>());
                Destroy(createdInventory.transform.GetChild(i).gameObject);
            }


            for (int i = 0; i < count; i++) {

                // Only names containing lowercase "slot" match, which are the hotbar slots named
                // by createSlots; the "inventory" panel itself is kept.
                if (gameObject.transform.GetChild(i).name.Contains("slot")) {
                    Destroy(gameObject.transform.GetChild(i).GetComponent<Image>());
                    Destroy(gameObject.transform.GetChild(i).gameObject);
                } 
            }

            createSlots(createdInventory,slots,_inventory,background);
            GameObject _craftingMenu = Instantiate(craftingMenu,createdInventory.transform);

            _craftingMenu.GetComponent<RecipeSet>().inventory = _inventory;
        }
        // Runs after both branches to drop the root-level templates left by the Instantiate(new
        // GameObject()) calls.
        clean();
         
        
    }

    /// <summary>
    /// Recomputed on each read. It scans only the active scene's root objects that carry a Furnace
    /// themselves, so furnaces nested under a parent are not found.
    /// </summary>
    public Furnace ClosestFurnace {
        get {
            GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();
            var furnaces = new System.Collections.Generic.List<Furnace>();

            for (int i = 0; i < rootObjects.Length; i++) {
                if (rootObjects[i].GetComponent<Furnace>() != null) {
                    furnaces.Add(rootObjects[i].GetComponent<Furnace>());
                }
            }

            // Distances are measured from this component's object, not from the object passed to
            // open. The first furnace is the starting candidate and only a strictly shorter
            // distance replaces it, so ties keep the earlier root.
            int closestID = -1;
            for (int i = 0; i < furnaces.Count; i++)
            {
                float distanceI, distanceClosest;
                if (closestID == -1) {
                    closestID = i;
                    continue;
                }

                distanceI = Vector3.Distance(furnaces[i].gameObject.transform.position,gameObject.transform.position);
                distanceClosest = Vector3.Distance(furnaces[closestID].gameObject.transform.position,gameObject.transform.position);

                if (distanceI < distanceClosest) {
                    closestID = i;
                }
            }

            // Null when no root furnace exists.
            return closestID != -1 ? furnaces[closestID] : null;

        }
    }

    /// <summary>
    /// Needs build to have created the panel and furnace to be set. The icons show the furnace's
    /// slot contents as they are at the moment of the call.
    /// </summary>
    public void CreateFurnaceUI() {
        if (furnace == null) {
            Debug.LogError("No furnace assigned");
            return;
        }

        // Gives the furnace the player inventory while its panel is up; DestroyFurnaceUI clears it
        // again.
        furnace.playerInventory = playerInventory;

        // Shifts the inventory panel left so the pair fits. The panel spans -625 to 625 locally,
        // and the 700-wide furnace panel at x 1000 spans 650 to 1350, leaving a 25 unit gap.
        createdInventory.GetComponent<RectTransform>().localPosition = new Vector2(-350, 150);

        GameObject cooking = new GameObject("cooking");
        // new GameObject(name) is created and parented directly, so unlike Instantiate it leaves
        // no root template behind.
        cooking.transform.parent = createdInventory.transform;
        cooking.transform.localPosition = new Vector3(1000,0,0);
        cooking.transform.localScale = new Vector3(1,1,1);

        // Image turns the Transform into a RectTransform, which is why GetComponent below finds
        // one.
        Image image = cooking.AddComponent<Image>();
        RectTransform rect = cooking.GetComponent<RectTransform>();
        image.sprite = background;
        image.color = new Color(1f,1f,1f,0.4f);
        image.type = Image.Type.Tiled;
        rect.sizeDelta = new Vector2(700,1000);

        createdFurnaceUI = cooking;

        GameObject furnaceTitle = new GameObject("title");
        furnaceTitle.transform.parent = cooking.transform;
        furnaceTitle.transform.localPosition = new Vector3(0,450,0);
        furnaceTitle.transform.localScale = new Vector3(1,1,1);

        TextMeshProUGUI furnaceTitleText = furnaceTitle.AddComponent<TextMeshProUGUI>();
        furnaceTitleText.horizontalAlignment = HorizontalAlignmentOptions.Center;
        furnaceTitleText.verticalAlignment = VerticalAlignmentOptions.Middle;
        furnaceTitleText.fontSize = 62;
        furnaceTitleText.margin = new Vector4(-200,0,-200,0);
        furnaceTitleText.text = "Furnace";

        GameObject fuelSlotTitle = new GameObject("FuelTitle");
        fuelSlotTitle.transform.parent = cooking.transform;
        fuelSlotTitle.transform.localPosition = new Vector3(-225,250,0);
        fuelSlotTitle.transform.localScale = new Vector3(1,1,1);

        TextMeshProUGUI fuelTitle = fuelSlotTitle.AddComponent<TextMeshProUGUI>();
        fuelTitle.horizontalAlignment = HorizontalAlignmentOptions.Center;
        fuelTitle.verticalAlignment = VerticalAlignmentOptions.Middle;
        fuelTitle.fontSize = 52;
        fuelTitle.text = "Fuel";


        // Fuel slots form one row at y 250, centred for two: x is -62.5 + 125·i, so index 0 sits
        // at -62.5 and index 1 at 62.5; a third would land at 187.5.
        for (int i = 0; i < furnace.fuelSlots.Length; i++)
        {

            GameObject _slot = new GameObject("FuelSlot"+i.ToString());
            _slot.transform.parent = cooking.transform;
            _slot.transform.localPosition = new Vector3(-62.5f + 125f*i,250,0);
            _slot.transform.localScale = new Vector3(1,1,1);

            Image slotImage = _slot.AddComponent<Image>();
            Button slotButton = _slot.AddComponent<Button>();
            slotImage.type = Image.Type.Tiled;
            slotImage.sprite = background;

            // Icon and counter follow the same steps as createSlots: the item's slotPrefab is
            // placed by its config, and a black count appears only for stacks above one.
            if (!furnace.fuelSlots[i].empty) {
                Debug.Log("filled Slot");
                GameObject icon = Instantiate(furnace.fuelSlots[i].item.slotPrefab, _slot.transform);
                icon.name = "icon";
                icon.transform.localPosition = furnace.fuelSlots[i].item.config.position;
                icon.transform.localEulerAngles = furnace.fuelSlots[i].item.config.eulerAngles;
                icon.transform.localScale = furnace.fuelSlots[i].item.config.scale;
                icon.layer = ui;

                if (furnace.fuelSlots[i].count > 1 ) {
                    GameObject _amount = Instantiate(new GameObject(), _slot.transform);
                    _amount.name = "counter";
                    _amount.transform.localPosition = new Vector2(45,-45);
                    _amount.layer = ui;

                    _amount.AddComponent<RectTransform>();
                    _amount.AddComponent<CanvasRenderer>();
                    _amount.AddComponent<MeshRenderer>();
                    TextMeshProUGUI _text = _amount.AddComponent<TextMeshProUGUI>();
                    _text.alignment = TextAlignmentOptions.Center;
                    _text.fontSize = 45;
                    _text.color = new Color(0,0,0);
                    _text.text = furnace.fuelSlots[i].count.ToString();
                }
            }

            // Copied so each listener keeps its own index, because the C# for-loop variable is
            // shared by all closures.
            int id = i;

            // The lambda reads the furnace field at click time, not the furnace present when the
            // panel was built.
            slotButton.onClick.AddListener(()=> {furnace.SelectSlot(id,SlotType.FuelSlots);});

        }

            GameObject cookingSlotTitle = new GameObject("SmeltingTitle");
            cookingSlotTitle.transform.parent = cooking.transform;
            cookingSlotTitle.transform.localPosition = new Vector3(-225,-12.5f,0);
            cookingSlotTitle.transform.localScale = new Vector3(1,1,1);

            TextMeshProUGUI cookingTitle = cookingSlotTitle.AddComponent<TextMeshProUGUI>();
            cookingTitle.horizontalAlignment = HorizontalAlignmentOptions.Center;
            cookingTitle.verticalAlignment = VerticalAlignmentOptions.Middle;
            cookingTitle.fontSize = 52;
            cookingTitle.margin = new Vector4(-30,0,-30,0);
            cookingTitle.text = "Smelting";

        // Two slots per row: x = i % 2 and y = i / 2, with row 0 at y 50 and each further row 125
        // lower, so index 3 sits at (62.5, -75).
        for (int i = 0; i < furnace.cookingSlots.Length; i++)
        {

            GameObject _slot = new GameObject("CookingSlot"+i.ToString());
            _slot.transform.parent = cooking.transform;

            int y = i/ 2;

            int x = i % 2;

            _slot.transform.localPosition = new Vector3(-62.5f + 125f*x,50 - 125*y,0);
            _slot.transform.localScale = new Vector3(1,1,1);

            Image slotImage = _slot.AddComponent<Image>();
            Button slotButton = _slot.AddComponent<Button>();
            slotImage.type = Image.Type.Tiled;
            slotImage.sprite = background;

            if (!furnace.cookingSlots[i].empty) {
                Debug.Log("filled Slot");
                GameObject icon = Instantiate(furnace.cookingSlots[i].item.slotPrefab, _slot.transform);
                icon.name = "icon";
                icon.transform.localPosition = furnace.cookingSlots[i].item.config.position;
                icon.transform.localEulerAngles = furnace.cookingSlots[i].item.config.eulerAngles;
                icon.transform.localScale = furnace.cookingSlots[i].item.config.scale;
                icon.layer = ui;

                if (furnace.cookingSlots[i].count > 1 ) {
                    GameObject _amount = Instantiate(new GameObject(), _slot.transform);
                    _amount.name = "counter";
                    _amount.transform.localPosition = new Vector2(45,-45);
                    _amount.layer = ui;

                    _amount.AddComponent<RectTransform>();
                    _amount.AddComponent<CanvasRenderer>();
                    _amount.AddComponent<MeshRenderer>();
                    TextMeshProUGUI _text = _amount.AddComponent<TextMeshProUGUI>();
                    _text.alignment = TextAlignmentOptions.Center;
                    _text.fontSize = 45;
                    _text.color = new Color(0,0,0);
                    _text.text = furnace.cookingSlots[i].count.ToString();
                }
            }

            int id = i;

            slotButton.onClick.AddListener(()=> {furnace.SelectSlot(id,SlotType.CookingSlots);});

        }

            GameObject resultSlotTitle = new GameObject("ResultTitle");
            resultSlotTitle.transform.parent = cooking.transform;
            resultSlotTitle.transform.localPosition = new Vector3(-225,-312.5f,0);
            resultSlotTitle.transform.localScale = new Vector3(1,1,1);

            TextMeshProUGUI resultTitle = resultSlotTitle.AddComponent<TextMeshProUGUI>();
            resultTitle.horizontalAlignment = HorizontalAlignmentOptions.Center;
            resultTitle.verticalAlignment = VerticalAlignmentOptions.Middle;
            resultTitle.fontSize = 52;
            resultTitle.text = "Results";
        
        // Same two-column grid starting at y -250, so index 2 sits at (-62.5, -375).
        for (int i = 0; i < furnace.resultSlots.Length; i++)
        {

            GameObject _slot = new GameObject("ResultSlot"+i.ToString());
            _slot.transform.parent = cooking.transform;

            int y = i/ 2;

            int x = i % 2;

            _slot.transform.localPosition = new Vector3(-62.5f + 125f*x,-250f - 125*y,0);
            _slot.transform.localScale = new Vector3(1,1,1);

            Image slotImage = _slot.AddComponent<Image>();
            Button slotButton = _slot.AddComponent<Button>();
            slotImage.type = Image.Type.Tiled;
            slotImage.sprite = background;

            if (!furnace.resultSlots[i].empty) {
                Debug.Log("filled Slot");
                GameObject icon = Instantiate(furnace.resultSlots[i].item.slotPrefab, _slot.transform);
                icon.name = "icon";
                icon.transform.localPosition = furnace.resultSlots[i].item.config.position;
                icon.transform.localEulerAngles = furnace.resultSlots[i].item.config.eulerAngles;
                icon.transform.localScale = furnace.resultSlots[i].item.config.scale;
                icon.layer = ui;

                if (furnace.resultSlots[i].count > 1 ) {
                    GameObject _amount = Instantiate(new GameObject(), _slot.transform);
                    _amount.name = "counter";
                    _amount.transform.localPosition = new Vector2(45,-45);
                    _amount.layer = ui;

                    _amount.AddComponent<RectTransform>();
                    _amount.AddComponent<CanvasRenderer>();
                    _amount.AddComponent<MeshRenderer>();
                    TextMeshProUGUI _text = _amount.AddComponent<TextMeshProUGUI>();
                    _text.alignment = TextAlignmentOptions.Center;
                    _text.fontSize = 45;
                    _text.color = new Color(0,0,0);
                    _text.text = furnace.resultSlots[i].count.ToString();
                }
            }

            int id = i;

            slotButton.onClick.AddListener(()=> {furnace.SelectSlot(id,SlotType.ResultSlots);});

        }

        // y -162.5 is midway between the cooking grid's second row (-75) and the first result row
        // (-250).
        GameObject progressBar = new GameObject("ProgressBar");
        progressBar.transform.parent = cooking.transform;
        progressBar.transform.localPosition = new Vector3(0,-162.5f,0);
        progressBar.transform.localScale = new Vector3(1,1,1);

        GameObject fillArea = new GameObject("FillArea");
        fillArea.transform.parent = progressBar.transform;
        fillArea.transform.localPosition = new Vector3(0,0,0);
        fillArea.transform.localScale = new Vector3(1,1,1);
        RectTransform fillAreaRect = fillArea.AddComponent<RectTransform>();
        Image backGround = fillArea.AddComponent<Image>();
        // The mask clips the fill to this 100 by 15 grey area.
        fillArea.AddComponent<Mask>();
        backGround.color = new Color(0.5f,0.5f,0.5f);
        backGround.type = Image.Type.Tiled;
        backGround.pixelsPerUnitMultiplier = 0.5f;
        fillAreaRect.sizeDelta = new Vector2(100,15);

        GameObject fill = new GameObject("Fill");
        fill.transform.parent = fillArea.transform;
        fill.transform.localPosition = new Vector3(0,0,0);
        fill.transform.localScale = new Vector3(1,1,1);
        Image foreground = fill.AddComponent<Image>();
        RectTransform foregroundRect = fill.GetComponent<RectTransform>();
        fill.AddComponent<Mask>();
        // Zero size makes the fill match its anchors exactly; the Slider moves those anchors with
        // its value, so the fill covers that share of the grey area's width.
        foregroundRect.sizeDelta = new Vector2(0,0);
        foreground.color = new Color(1,1,1);
        foreground.type = Image.Type.Tiled;
        foreground.pixelsPerUnitMultiplier = 0.5f;

        Slider slider = progressBar.AddComponent<Slider>();
        // Not interactable, so the player cannot drag it and only Update sets the value.
        slider.interactable = false;
        slider.fillRect = foregroundRect;

        this.furnaceProgress = slider;

        // The stack counters above used Instantiate(new GameObject()), whose root templates are
        // removed here.
        clean();
    }

    /// <summary>
    /// close calls this every time. With no furnace attached it only logs an error and returns, and
    /// close still hides the panel.
    /// </summary>
    public void DestroyFurnaceUI() {
        if (furnace == null) {
            Debug.LogError("No furnace assigned");
            return;
        }

        furnace.playerInventory = null;
        furnace = null;
        // Clearing these stops Update from writing progress.
        furnaceProgress = null;

        // Destroying the root takes all its slots, titles and bar with it.
        Destroy(createdFurnaceUI);

        createdInventory.GetComponent<RectTransform>().localPosition = new Vector2(0, 150);
    }

    /// <summary>
    /// self is used only for the reach test; the furnace is still picked by its distance from this
    /// component's object. A furnace 4.0 units from self gets a panel, one at 5.0 does not, and the
    /// inventory opens either way.
    /// </summary>
    public void open(GameObject self) {
        Furnace furnace = ClosestFurnace;
        if (furnace != null) {
            var dis = Vector3.Distance(furnace.gameObject.transform.position, self.transform.position);
            Debug.Log(dis);
            if (dis < 4.5f) {
                this.furnace = furnace;

                CreateFurnaceUI();
            }
        }

        createdInventory.SetActive(true);
        isOpen = true;
    }

    public void close() {
        DestroyFurnaceUI();
        createdInventory.SetActive(false);
        isOpen = false;
    }

    public bool getOpen() {
        return this.isOpen;
    }

    /// <summary>
    /// Slots 0 to 8 go under this object and 9 on under the panel. Names and SlotSelected ids are
    /// 1-based, so index 0 is "slot1" and reports 1.
    /// </summary>
    private void createSlots(GameObject inventory,ItemSlot[] slots,PlayerInventory _inventory, Sprite background) {
        for (int i = 0; i < slots.Length; i++)
        {
            GameObject _slot;

            if (i > 8) {
                _slot = Instantiate(new GameObject(),inventory.transform);
            }
            else {
                _slot = Instantiate(new GameObject(), this.transform);
            }

            Image slotImage = _slot.AddComponent<Image>();
            Button slotButton = _slot.AddComponent<Button>();

            slotImage.sprite = background;
            slotImage.type = Image.Type.Tiled;



            _slot.name = "slot"+(i+1).ToString();
            if (i < 9)
            {
                // calculatePosition puts indices 0 to 8 in a row at y -375 from x -500 to 500. The
                // offset moves that row to x 200 to 1200 at y -650 in this object's space, outside
                // the panel, so index 0 lands at (200, -650).
                _slot.transform.localPosition = calculatePosition(i);
                _slot.transform.localPosition = new Vector2(_slot.transform.localPosition.x + 700,_slot.transform.localPosition.y - 275);
            }
            else {
                // Relative to the panel: index 9 at (-500, -250), index 35 at (500, 0).
                _slot.transform.localPosition = calculatePosition(i);
            }

            if (!slots[i].empty) {
                Debug.Log("filled Slot");
                GameObject icon = Instantiate(slots[i].item.slotPrefab,_slot.transform);
                icon.name = "icon";
                icon.transform.localPosition = slots[i].item.config.position;
                icon.transform.localEulerAngles = slots[i].item.config.eulerAngles;
                icon.transform.localScale = slots[i].item.config.scale;
                icon.layer = ui;

                // Only stacks above one get a counter, placed at the slot's lower right.
                if (slots[i].count > 1 ) {
                    GameObject _amount = Instantiate(new GameObject(), _slot.transform);
                    _amount.name = "counter";
                    _amount.transform.localPosition = new Vector2(45,-45);
                    _amount.layer = ui;

                    // AddComponent<RectTransform> replaces the Transform the copy had, so the text
                    // is laid out in UI space.
                    _amount.AddComponent<RectTransform>();
                    _amount.AddComponent<CanvasRenderer>();
                    _amount.AddComponent<MeshRenderer>();
                    TextMeshProUGUI _text = _amount.AddComponent<TextMeshProUGUI>();
                    _text.alignment = TextAlignmentOptions.Center;
                    _text.fontSize = 45;
                    _text.color = new Color(0,0,0);
                    _text.text = slots[i].count.ToString();
                }
            }

            int id = i;

            slotButton.onClick.AddListener(()=> {_inventory.SlotSelected(id+1);});
        }
    }

    /// <summary>
    /// Matches the default name that new GameObject() gives, so every template left at the root by
    /// Instantiate(new GameObject(), ...) is destroyed, along with any other root object of exactly
    /// that name. Copies carry a (Clone) suffix or a new name and are not matched.
    /// </summary>
    private void clean() {
        GameObject[] objects = SceneManager.GetActiveScene().GetRootGameObjects();
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i].name == "New Game Object") {
                Destroy(objects[i]);
            }
        }
    }

    /// <summary>
    /// Nine columns per row: the column is index % 9 - 4 (so -4 to 4), the row is index / 9 - 3,
    /// and both are scaled by 125. Index 20 gives (2 - 4, 2 - 3)·125 = (-250, -125).
    /// </summary>
    private Vector2 calculatePosition(int _index) {
        int j = _index / 9;
        return new Vector2(_index % 9 - 4, j -3) * 125f;
    }
}
