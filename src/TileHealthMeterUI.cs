/*
 * Shows a single health meter under `UI` that removes itself after `timeToDisappear` seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class TileHealthMeterUI : MonoBehaviour
{
    public Transform UI;
    public GameObject meterPrefab;
    public TileHealthMeter meter;
    public bool instantiated = false;
    public float timeToDisappear=15;

    public void Remove()
    {
        // The flag makes a second removal, from the timer or a caller, do nothing.
        if (instantiated == false) return;
        Debug.Log("Removing UI");
        instantiated = false;
        Destroy(meter.gameObject);
        meter = null;
        // Stops a pending removal timer, so it cannot later remove a meter created afterwards.
        StopAllCoroutines();
    }
    public void Show(string name, int health, int maxHealth)
    {
        string countText;

        // When a meter already exists, it is updated in place and its timer restarted, so repeated
        // calls keep one meter visible.
        if (instantiated == true)
        {
            countText = health.ToString() + "/" + maxHealth.ToString();
            meter.Edit(name, countText, health, maxHealth);
            StopAllCoroutines();
            StartCoroutine(Disappear());
            return;
        }


        GameObject go = Instantiate<GameObject>(meterPrefab, UI);
        meter = go.transform.GetComponent<TileHealthMeter>();
        countText = health.ToString() + "/" + maxHealth.ToString();
        meter.Edit(name, countText, health, maxHealth);
        instantiated = true;
        StartCoroutine(Disappear());
    }

    public IEnumerator Disappear()
    {
        yield return new WaitForSeconds(timeToDisappear);
        // This runs only if `Show` has not restarted the timer during the wait.
        Remove();
    }

}
