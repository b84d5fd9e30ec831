/*
 * Holds start point indices and car positions; Init only activates the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartPoint : MonoBehaviour
{
    public List<int> StartPoints;
    public List<Transform> CarPositions;

    public void Init()
    {
        gameObject.SetActive(true);
    }
}
