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
        int iIndex = 0;
        while (true)
        {
            if (iIndex == Glows.Count)
            {
                Glows[0].enabled = false;
                yield return new WaitForSeconds(Seconds);
                foreach (var glow in Glows)
                {
                    glow.enabled = false;
                    yield return null;
                }
                iIndex = 0;
            }

            Glows[iIndex].enabled = true;

            iIndex++;
            yield return new WaitForSeconds(Seconds);
        }
    }

}
