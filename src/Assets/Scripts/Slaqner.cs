/*
 * Lights Glows one at a time, one every Seconds. Once all are lit, it turns off the first, waits,
 * turns off each in turn one per frame, and starts over. Glows must not be empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Slaqner : MonoBehaviour
{
    public List<SpriteRenderer> Glows;
    public float Seconds=0.15f;
    void Start()
    {
        StartCoroutine(Anim());
    }
    IEnumerator Anim()
    {
        int index = 0;
        while (true)
        {
            if (index == Glows.Count)
            {
                Glows[0].enabled = false;
                yield return new WaitForSeconds(Seconds);
                foreach (var glow in Glows)
                {
                    glow.enabled = false;
                    yield return null;
                }
                index = 0;
            }

            Glows[index].enabled = true;

            index++;
            yield return new WaitForSeconds(Seconds);
        }
    }

}
