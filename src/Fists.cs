using UnityEngine;

public class Fists : BaseWeapon
{
    // Start is called before the first frame update
    void Start()
    {
        // Start runs after deserialization, so these values replace whatever the inspector holds.
        displayName = "Fists";
        damage = 5;
        range = 3f;
        // Fists refuse anything with defence above 1.
        cantDestroy = 1f;
    }
}
