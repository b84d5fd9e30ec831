/*
 * Ordered Transforms forming a route. ExecuteInEditMode makes Awake run in the editor too, where
 * it ensures path is a list.
 */
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class Spline : MonoBehaviour
{
    #region Spline Variables
    public List<Transform> path;
    public bool Duplicate;
    public bool Add;
    public Vector3 RotationDelta;
    [HideInInspector]
    public int Current;
    public Color RayColor = Color.white;
    public Color SphereColor = Color.white;
    public float DuplicationDelta = 3f;
    public float PosDelta = 3f;
    #endregion
    void Awake()
    {
        if (path == null || path.Count == 0)
        {
            path = new List<Transform>();
        }
    }
}
