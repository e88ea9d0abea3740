/*
 * Builds the health, hunger and prompt HUD at runtime under the assigned canvas, then mirrors the
 * stats onto it every frame. Start sets each stat to its maximum and calls CreateUI, which
 * replaces any inspector-assigned sliders, texts and prompt with new objects, so Update relies on
 * Start having run. Stamina drains steadily; once empty, hunger drains and a countdown refills
 * stamina. BaseWeapon reads attackSpeed and pickaxeCling from here and runs Prompt as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerStats : MonoBehaviour
{
    [SerializeField] private Color32 healthBarBackgroundColor;
    [SerializeField] private Color32 healthBarFillColor;
    [SerializeField] private Color32 hungerBarBackgroundColor;
    [SerializeField] private Color32 hungerBarFillColor;
    /// <summary>
    /// Overwritten by CreateUI with the prompt text it creates.
    /// </summary>
    [SerializeField] private TMP_Text promptText;


    public Slider healthSlider;
    public TMP_Text healthStatText;
    public Slider hungerSlider;
    public TMP_Text hungerStatText;
    public GameObject canvas;
    public AudioClip pickaxeCling;
    public Sprite uiSprite;


    public float maxHealth = 100;
    public float health;
    public float stanimaDecreaseFactor = 0.5f;
    public float stanima;
    public float maxStanima = 100;
    public float defence;

    public float maxHunger = 100;
    public float hunger;

    /// <summary>
    /// Multiplier on how fast BaseWeapon's cooldown refills; 2 halves the wait between swings.
    /// </summary>
    public float attackSpeed = 1f;

    /// <summary>
    /// Seconds left before empty stamina refills; starts at 50 and is set back to 50 after each
    /// refill.
    /// </summary>
    private float time = 50f;

    LayerMask ui;

    void Start()
    {
        // Holds the layer index, not a mask bit, which is why it is assigned straight to each
        // created object's layer.
        ui = LayerMask.NameToLayer("UI");

        // Setting the values for the stats
        health = maxHealth;
        hunger = maxHunger;
        stanima = maxStanima;

        // Instantiating the stat UI elements
        CreateUI();
    }

    void Update()
    {
        // Sliders keep their default 0 to 1 range, so the ratio is used; the text truncates, so
        // 57.8 of 100 shows "57/100".
        healthSlider.value = health / maxHealth;
        healthStatText.text = ((int)health).ToString() + "/" + ((int)maxHealth).ToString();

        hungerSlider.value = hunger / maxHunger;
        hungerStatText.text = ((int)hunger).ToString() + "/" + ((int)maxHunger).ToString();

        stanima -= (stanimaDecreaseFactor * Time.deltaTime);
        // At the default 0.5 per second a full 100 stamina lasts 200 s; then 50 s pass at zero,
        // costing 0.2 hunger per second, 10 in all, before stamina returns to maximum.
        if (stanima <= 0)
        {
            stanima = 0;
            time -= Time.deltaTime;
            hunger -= 0.2f * Time.deltaTime;
            if (time <= 0)
            {
                time = 50;
                stanima = maxStanima;
            }
        }
    }

    /// <summary>
    /// The time parameter hides the field of the same name and gives the seconds the message stays
    /// before the text is cleared.
    /// </summary>
    public IEnumerator Prompt(string message, float time)
    {
        promptText.text = message;
        yield return new WaitForSeconds(time);
        promptText.text = "";

    }

    // Does damage to the player
    public void Damage(float damage)
    {
        // Adding 1 keeps defence 0 from dividing by zero: 30 damage at defence 0 removes 30, at
        // defence 2 removes 10.
        health -= (damage / (defence + 1));
    }

    public void CreateUI()
    {
        #region Left-Bottom UI (Health & Hunger)
        GameObject ui_leftBottom_MainHolder = new GameObject("PlayerStatsUIHolder");
        ui_leftBottom_MainHolder.layer = ui;
        ui_leftBottom_MainHolder.transform.parent = canvas.transform;
        // Positions are canvas-local units; inside this holder the health bar sits 100 units below
        // the hunger bar.
        ui_leftBottom_MainHolder.transform.localPosition = new Vector3(875, -450, 0);
        ui_leftBottom_MainHolder.transform.localScale = new Vector3(1, 1, 1);

        healthSlider = CreateStatBar("HealthBar", ui_leftBottom_MainHolder,
            new Vector3(0, -100, 0), healthBarBackgroundColor, healthBarFillColor);
        // Parented to the slider so the number overlays its bar.
        healthStatText = CreateStatText("HealthText", healthSlider.transform);

        hungerSlider = CreateStatBar("HungerBar", ui_leftBottom_MainHolder, 
            new Vector3(0, 0, 0), hungerBarBackgroundColor, hungerBarFillColor);
        hungerStatText = CreateStatText("HungerText", hungerSlider.transform);

        #endregion

        #region Center-Top UI (Prompts)

        GameObject prompt = new GameObject("PromptText");
        prompt.layer = ui;
        prompt.transform.parent = canvas.transform;
        prompt.transform.localPosition = new Vector3(0, 650, 0);
        prompt.transform.localScale = new Vector3(1, 1, 1);

        TextMeshProUGUI text = prompt.AddComponent<TextMeshProUGUI>();
        // Negative left and right margins widen the text area 1000 units past each side of its
        // rect.
        text.margin = new Vector4(-1000, 0, -1000, 0);
        text.horizontalAlignment = HorizontalAlignmentOptions.Center;
        text.verticalAlignment = VerticalAlignmentOptions.Middle;
        text.fontSize = 62f;
        promptText = text;

        #endregion

    }

    Slider CreateStatBar(string name, GameObject playerStatsUIHolder, Vector3 localPosition, Color32 backgroundColor, Color32 fillColor)
    {
        GameObject ui_holder = new GameObject(name);
        ui_holder.layer = ui;
        ui_holder.transform.parent = playerStatsUIHolder.transform;
        ui_holder.transform.localPosition = localPosition;
        ui_holder.transform.localScale = new Vector3(1, 1, 1);

        // Background
        GameObject background = new GameObject("FillArea");
        background.layer = ui;
        background.transform.parent = ui_holder.transform;
        background.transform.localPosition = new Vector3(0, 0, 0);
        background.transform.localScale = new Vector3(1, 1, 1);

        // Adding the RectTransform before the Image turns this plain Transform into one, so
        // sizeDelta can set the 750 by 75 bar.
        RectTransform backgroundTransform = background.AddComponent<RectTransform>();
        Image backgroundImage = background.AddComponent<Image>();
        // The Mask clips the fill to the background's sprite shape.
        background.AddComponent<Mask>();
        backgroundImage.sprite = uiSprite;
        backgroundImage.color = backgroundColor;
        backgroundImage.type = Image.Type.Sliced;
        // Below 1, the multiplier draws the sliced sprite's borders larger, here twice their size.
        backgroundImage.pixelsPerUnitMultiplier = 0.5f;

        backgroundTransform.sizeDelta = new Vector2(750, 75);

        // Filler
        GameObject filler = new GameObject("Fill");
        filler.layer = ui;
        filler.transform.parent = background.transform;
        filler.transform.localPosition = new Vector3(0, 0, 0);
        filler.transform.localScale = new Vector3(1, 1, 1);

        Image fillerImage = filler.AddComponent<Image>();
        // Adding the Image already gave the filler a RectTransform, so it is fetched rather than
        // added.
        RectTransform fillerTransform = filler.GetComponent<RectTransform>();
        filler.AddComponent<Mask>();

        // Zero sizeDelta makes the fill match its anchors, which the Slider moves with its value.
        fillerTransform.sizeDelta = new Vector2(0, 0);
        fillerImage.sprite = uiSprite;
        fillerImage.color = fillColor;
        fillerImage.type = Image.Type.Sliced;
        fillerImage.pixelsPerUnitMultiplier = 0.5f;

        // Adding Slider
        Slider statSlider = ui_holder.AddComponent<Slider>();
        // Display only; the player can't drag the bar.
        statSlider.interactable = false;
        statSlider.fillRect = fillerTransform;

        return statSlider;
    }

    TMP_Text CreateStatText(string name, Transform parent)
    {
        try
        {
            GameObject statTextObj = new GameObject(name);
            statTextObj.layer = ui;
            statTextObj.transform.parent = parent;
            statTextObj.transform.localPosition = new Vector3(0, 0, 0);
            statTextObj.transform.localScale = new Vector3(1, 1, 1);

            TextMeshProUGUI statText = statTextObj.AddComponent<TextMeshProUGUI>();
            statText.fontSize = 62f;
            statText.horizontalAlignment = HorizontalAlignmentOptions.Right;
            statText.verticalAlignment = VerticalAlignmentOptions.Middle;
            statText.margin = new Vector4(-250, 0, -250, 0);

            return statText;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            return null;
        }
    }
}
