using UnityEngine;

public class StonePickaxe : BaseWeapon
{
    // Start is called before the first frame update
    void Start()
    {
        // Start runs after deserialization, so these values replace whatever the inspector holds.
        displayName = "Stone Pickaxe";
        damage = 20;
        range = 3f;
        // Breaks defence up to 3; against defence 3 each hit removes 6.
        cantDestroy = 3f;
    }
}
