/*
 * Holds an object's health and loot table, rolls which drops appear and how many of each, and when
 * health reaches zero spawns them and destroys itself. Weapons call hit, which scales damage down
 * by defenceMeter; Update sees health at or below zero and calls Break. Break rolls the loot
 * again, so the roll made in Start is replaced then.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakableObject : MonoBehaviour
{
    public string displayName = "Default Breakable Object Display Name";
    public float defenceMeter = 0f;

    /// <summary>
    /// With the default of 0 the object breaks on its first Update, so health must be set positive.
    /// </summary>
    public int health = 0;

    public int maxHealth;

    public bool dropAll = false;

    public List<TileDrop> drops = new List<TileDrop>();
    public List<GameObject> inventory = new List<GameObject>();

    /// <summary>
    /// Used only when dropAll is false; picks are distinct, so the retry loop ends only while this
    /// stays at or below the number of distinct drops.
    /// </summary>
    public int amountOfDifferentItems = 0;

    public Vector3 dropPosition = new Vector3(0, 0, 0);
    public bool dropPositionSameAsTransformPosition;

    // Start is called before the first frame update
    void Start()
    {
        if (dropPositionSameAsTransformPosition) 
        {
            dropPosition = transform.position;
        }


        if (dropAll)
        {
            for(int i = 0; i < drops.Count; i++)
            {
                // Integer Random.Range excludes its max, hence the +1: min 2 and max 4 give 2, 3
                // or 4.
                int itemDropAmount = Random.Range(drops[i].min, drops[i].max + 1);
                // The amount is written onto the referenced drop object itself, so objects
                // instantiated from it in Break carry that stack size.
                drops[i].drop.GetComponent<ItemDrop>().stackedAmount = itemDropAmount;
                inventory.Add(drops[i].drop);
            }
        }
        else
        {
            for (int i = 0; i < amountOfDifferentItems; i++) 
            {
                int itemDropIndex = Random.Range(0, drops.Count);
                // Draws again until the entry is not yet in inventory.
                while(AlreadyInInventory(itemDropIndex))
                {
                    itemDropIndex = Random.Range(0, drops.Count);
                }

                int itemDropAmount = Random.Range(drops[itemDropIndex].min, drops[itemDropIndex].max + 1);
                drops[itemDropIndex].drop.GetComponent<ItemDrop>().stackedAmount = itemDropAmount;
                inventory.Add(drops[itemDropIndex].drop);
            }
        }
    }

    private void Update()
    {
        if (health <= 0)
        {
            Break();
        }
    }

    /// <summary>
    /// Returns true when drops[i] is already in inventory.
    /// </summary>
    bool AlreadyInInventory(int i)
    {
        bool isNotUnique = false;

        List<ItemDrop> dropItemDrops = new List<ItemDrop>();

        for(int t = 0; t < inventory.Count; t++) 
        {
            dropItemDrops.Add(inventory[t].GetComponent<ItemDrop>());
        }

        for(int t = 0; t < dropItemDrops.Count; t++) 
        {
            // Compares ItemDrop component references, so two entries pointing at the same drop
            // object count as one item.
            if(drops[i].drop.GetComponent<ItemDrop>() == dropItemDrops[t]) 
            {
                isNotUnique = true;
                break;
            }

            if (isNotUnique)
            {
                break;
            }
        }

        return isNotUnique;
    }

    public void Break()
    {
        // Clears the Start roll so drops are not doubled.
        inventory = new List<GameObject>();
        if (dropAll)
        {
            for (int i = 0; i < drops.Count; i++)
            {
                int itemDropAmount = Random.Range(drops[i].min, drops[i].max + 1);
                drops[i].drop.GetComponent<ItemDrop>().stackedAmount = itemDropAmount;
                inventory.Add(drops[i].drop);
            }
        }
        else
        {
            for (int i = 0; i < amountOfDifferentItems; i++)
            {
                int itemDropIndex = Random.Range(0, drops.Count);
                while (AlreadyInInventory(itemDropIndex))
                {
                    itemDropIndex = Random.Range(0, drops.Count);
                }

                int itemDropAmount = Random.Range(drops[itemDropIndex].min, drops[itemDropIndex].max + 1);
                drops[itemDropIndex].drop.GetComponent<ItemDrop>().stackedAmount = itemDropAmount;
                inventory.Add(drops[itemDropIndex].drop);
            }
        }

        for (int i = 0; i < inventory.Count; i++)
        {
            Instantiate(inventory[i], dropPosition, Quaternion.identity);
            // Each spawned drop sits 20 units above the previous one; from (0,0,0) they appear at
            // y 0, 20, 40.
            dropPosition = new Vector3(dropPosition.x, dropPosition.y + 20, dropPosition.z);
        }

        Destroy(gameObject);

    }

    // Hit the game object and return health
    public int hit(int _removedHealth) 
    {
        // The clamp is stored, so a defenceMeter of 0 stays 1 afterwards, including in
        // BaseWeapon's cantDestroy check.
        if(defenceMeter < 1) {
            defenceMeter = 1;
        }

        // Float division then truncation: 20 damage at defence 3 removes 6, and 5 damage at
        // defence 10 removes 0.
        health -= (int)(_removedHealth / defenceMeter);

        return health;
    }
}
