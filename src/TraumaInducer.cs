using UnityEngine;
using System.Collections;

/// <summary>
/// Plays its particle systems after a delay, then pushes stress into every StressReceiver within
/// Range, strongest at the centre.
/// </summary>
public class TraumaInducer : MonoBehaviour
{
    [Tooltip("Seconds to wait before trigerring the explosion particles and the trauma effect")]
    public float Delay = 1;
    [Tooltip("Maximum stress the effect can inflict upon objects Range([0,1])")]
    public float MaximumStress = 0.6f;
    [Tooltip("Maximum distance in which objects are affected by this TraumaInducer")]
    public float Range = 45;

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the wait delays the explosion without
    /// blocking the frame.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(Delay);

        //Starting the particles/effects of the explosion
        PlayParticles();

        //Loops trough all the objects of the scene
        GameObject[] objects = FindObjectsOfType<GameObject>();
        // Only objects that exist and are active when the delay ends are found. Example with Range
        // 45 and MaximumStress 0.6: an object 22.5 away gets (1 - 0.5^2) * 0.6 = 0.45, one at the
        // centre gets 0.6, and one past 45 gets nothing.
        for (int i = 0; i < objects.Length; i++)
        {
            StressReceiver receiver = objects[i].GetComponent<StressReceiver>();

            //Affects only objects with the StressReceiver class
            if (receiver == null) continue;
            else
            {
                //Finds the distance between the object and the TraumaInducer
                float dist = Vector3.Distance(transform.position, objects[i].transform.position);

                //Conditions that tell when the stress will be 0
                if (dist > Range) continue; 

                //Changes the range of 'Range parameter' to [0,1] so its
                //easier to work with it
                float distPercent = Mathf.Clamp01(dist / Range);

                //Calculates the stress that will reach the object
                //by using the '1-x^2' function with the distance between the
                //object and the TraumaInducer as the 'x' parameter.
                //And then multiplies the obtained value with the
                //'MaximumStress' variable
                float stress = (1 - Mathf.Pow(distPercent, 2)) * MaximumStress;
                //Booom Induce the stress to the object
                receiver.InduceStress(stress);
            }
        }
    }

    void PlayParticles()
    {
        //Acceses to every child of the gameObject and its sons
        ParticleSystem[] sons = transform.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < sons.Length; i++)
        {
            sons[i].Play();
        }

        ParticleSystem me = this.GetComponent<ParticleSystem>();
        if (me != null)
            me.Play();
    }
}
