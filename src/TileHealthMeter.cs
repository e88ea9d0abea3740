/*
 * Updates a health bar with a name, a count label and a fill of health divided by maxHealth. For
 * example, 30 of 60 gives 0.5.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TileHealthMeter : MonoBehaviour
{
    public TMP_Text displayNameText;
    public TMP_Text healthCountText;
    public Slider healthMeterSlider;

    public void Edit(string displayName, string healthCount, float health, float maxHealth)
    {
        healthMeterSlider.value = health / maxHealth;
        displayNameText.text = displayName;
        healthCountText.text = healthCount;
    }
      
}
