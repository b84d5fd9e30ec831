/*
 * Holds the scene's splines. RaceManager finds this by its Paths tag, gives each car one spline
 * and uses the last spline as waypoints.
 */
using System.Collections.Generic;
using UnityEngine;
public class PathScript : MonoBehaviour
{
    #region Variables
    public List<Spline> Interfaces;
    public bool AddSpline;
    public bool AddSplineItem;
    public static PathScript Instance;
    #endregion
    #region  MonoBehaviour methods
    void Awake()
    {
        Instance=this;
    }
    void Start()
    {
        
    }
    #endregion
}
