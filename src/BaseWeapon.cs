/*
 * Fires a raycast from the main camera on each ready left click and, when it meets a
 * BreakableObject, takes health off through its hit method and shows the result on a
 * TileHealthMeterUI on the same GameObject. A cooldown counter refills at PlayerStats.attackSpeed
 * per second and caps at delay, and only a landed hit resets it. Objects whose defenceMeter
 * exceeds cantDestroy just play a cling sound and, after repeated attempts, show a prompt.
 * PlayerStats and TileHealthMeterUI must sit on this same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseWeapon : MonoBehaviour
{
    public string displayName = "Base Display Name";
    public int damage = 1;
    public float range = 1f;
    public float delay = 0.5f;
    public float cantDestroy = 1000000000f;    // Cant destroy if defenceMeter is greater than value

    private float time = 0.5f;

    /// <summary>
    /// Counts blocked swings against objects too strong for this weapon since the last prompt.
    /// </summary>
    private int tries = 0;
    private AudioSource pickaxeClingSource;

    void Awake()
    {
        // Starting at delay lets the first click act at once.
        time = delay;

        pickaxeClingSource = gameObject.AddComponent<AudioSource>();
        pickaxeClingSource.clip = GetComponent<PlayerStats>().pickaxeCling;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0) && time >= delay)
        {
            RaycastHit hit;
            // Bit 7 inverted: the ray hits every layer except layer 7.
            LayerMask layerMask = 1 << 7;
            layerMask = ~layerMask;

            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward), out hit, range, layerMask))
            {
                BreakableObject hitObj = hit.transform.GetComponent<BreakableObject>();

                if (hitObj != null) 
                {
                    if(hitObj.defenceMeter > cantDestroy)
                    {
                        tries++;
                        pickaxeClingSource.Play();

                        if(tries > 5)
                        {
                            StartCoroutine(GetComponent<PlayerStats>().Prompt("You can't break this", 3));
                            tries = 0;
                        }
                        // Returning here leaves time untouched, so a blocked swing costs no
                        // cooldown.
                        return;
                    }

                    // Do damage to object
                    int objectHealth = hitObj.hit(damage);
                    transform.GetComponent<TileHealthMeterUI>().Show(hitObj.displayName, objectHealth, hitObj.maxHealth);

                    Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward) * hit.distance, Color.green);
                    Debug.Log("Hit hittable");

                    if(objectHealth <= 0)
                    {
                        transform.GetComponent<TileHealthMeterUI>().Remove();
                    }
                    

                    // Only a damaging hit starts the cooldown; misses and non-breakable targets
                    // can be retried on the next frame.
                    time = 0f;
                }
                else
                {
                    Debug.Log("Hit non-hittable");
                    Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward) * hit.distance, Color.yellow);
                }
            }
            else
            {
                Debug.Log("Nothing Hit");
                Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.TransformDirection(Vector3.forward) * hit.distance, Color.red);
            }
        }
        // Example: delay 0.5 and attackSpeed 2 refill in 0.25 s; the clamp keeps extra idle time
        // from banking faster swings.
        time += GetComponent<PlayerStats>().attackSpeed * Time.deltaTime;
        if (time >= delay)
        {
            time = delay;
        }

    }
}
