/*
 * Runs a four-car lap race. Awake spawns the player and three random AI cars at the level's start
 * point, gives each car its own spline and keeps them disabled until EnableCars. Waypoint triggers
 * go through CheckWaypoint (ChangeWaypoint does similar bookkeeping given the car itself). It
 * advances a car's waypoint count, records in LapWaypoints the furthest waypoint reached in each
 * lap, and counts laps. Every half second CheckPlace ranks cars by lap, then by distance, and
 * rewrites _cars in place order. The first car to finish LapMax laps decides win or loss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// One entry per lap, holding the furthest waypoint any car has reached in that lap and its index.
/// CheckPlace measures every car on that lap against the waypoint after it.
/// </summary>
[Serializable]
public class RaceLapWaypoint
{
    public int Lap;
    public Transform Waypoint;
    public int Index;

    public RaceLapWaypoint(int lap, Transform waypoint)
    {
        Lap = lap;
        Waypoint = waypoint;
        Index = 0;
    }

    public void Set(Transform waypoint, int index)
    {
        Waypoint = waypoint;
        Index = index;
    }
}

public class RaceManager : MonoBehaviour
{
    #region Race Manager Variables
    public List<GameObject> AiCars;
    public List<StartPoint> StartPoints;
    private PathScript _paths;
    public List<RaceLapWaypoint> LapWaypoints;
    /// <summary>
    /// The last spline in Interfaces; its path is the shared waypoint sequence used for lap
    /// counting.
    /// </summary>
    private Spline _waypoints;
    public List<List<Car>> PlacesList;
    public int CurrentLap;
    /// <summary>
    /// CheckPlace rebuilds this list in place order, so a car's position in it is its race place
    /// minus one.
    /// </summary>
    public List<Car> _cars;
    public static RaceManager Instance;
    private Transform CurrentWaypoint;
    public int CurrentWaypointIndex;
    public Car CurrentCar;
    /// <summary>
    /// Index of the last waypoint (path.Count - 1); reaching it completes a lap.
    /// </summary>
    private int _waypointsCount;
    public float startTime;
    private List<List<Car>> splittedList;
    #endregion

    #region Monobehaviour Methods
    void Awake()
    {
        Instance = this;
        StartPoints[GameTools.CurrentLevel.StartPointIndex].Init();
        for (int i = 0; i < StartPoints.Count; i++)
        {
            if (i == GameTools.CurrentLevel.StartPointIndex) continue;

            StartPoints[i].gameObject.SetActive(false);
        }

        PlacesList = new List<List<Car>>();

        
    _cars=new List<Car>();
    int PlayerIndex = 0;
        _paths = GameObject.FindGameObjectWithTag("Paths").GetComponent<PathScript>();
        _waypoints = _paths.Interfaces[_paths.Interfaces.Count - 1];
        _waypointsCount = _waypoints.path.Count-1;
        LapWaypoints = new List<RaceLapWaypoint>();
        
        for (int i = 0; i < GameTools.CurrentLevel.LapMax; i++)
        {
            // Laps are numbered from 1, so LapWaypoints[i].Lap is i + 1, and every lap starts at
            // the first waypoint with index 0.
            LapWaypoints.Add(new RaceLapWaypoint(i + 1, _waypoints.path[0]));
        }

        
        for (int i = 0; i < 4; i++)
        {
            if (i == PlayerIndex)
            {
                    _cars.Add((Instantiate(GameManager.Instance.PlayerCars[GameManager.Instance.PlayerCarIndex]) as GameObject).GetComponent<Car>());
                    _cars.Last().name = "Player";
                    _cars.Last().MiniMap.material.color = GameManager.Instance.MiniMapColors[i];
            }
                    
            else
            {
                // Random.Range with ints excludes the maximum, so this picks 0 to 8 and AiCars
                // needs at least nine entries.
                var randomIndex = Random.Range(0, 9);
                _cars.Add((Instantiate(AiCars[randomIndex]) as GameObject).GetComponent<Car>());
                // Instantiate appends "(Clone)", seven characters, which are cut off and replaced
                // by the slot number, so "Van(Clone)" in slot 2 becomes "Van2". CheckWaypoint
                // finds cars by this name.
                _cars.Last().name = _cars.Last().name.Remove(_cars.Last().name.Length - 7, 7) + i;
                _cars.Last().MiniMap.material.color = GameManager.Instance.MiniMapColors[i];
            }
        }
        
        // AI cars are tuned from the player car instantiated above: 5 less top speed and 10 less
        // torque.
        var top = Acar.Instance.TopSpeed-5;
        var torque = Acar.Instance.MaxTorque-10;

        for (var i = 0; i < _cars.Count; i++)
        {
            // Car i follows Interfaces[i], so there must be at least as many splines as cars.
            // IndexOf gives i unless the same spline appears earlier, and that index picks the
            // start path object.
            _cars[i].TheSpline = _paths.Interfaces[i];
            if(_cars[i] is AICar)
            {
                _cars[i].TheSpline.Current =1;
                var index = StartPoints[GameTools.CurrentLevel.StartPointIndex].StartPoints[_paths.Interfaces.IndexOf(_cars[i].TheSpline)];
                (_cars[i] as AICar).DetailsForAi.CurrentPathObject = index;
                _cars[i].TopSpeed = top;
                _cars[i].MaxTorque = torque;
            }
            else
            {
                _cars[i].TheSpline.Current =1;
                var index = StartPoints[GameTools.CurrentLevel.StartPointIndex].StartPoints[_paths.Interfaces.IndexOf(_cars[i].TheSpline)];
                (_cars[i] as Acar).CurrentPathObject = index;
                _cars[i].transform.position += Vector3.up*0.5f;
            }
            _cars[i].transform.position = StartPoints[GameTools.CurrentLevel.StartPointIndex].CarPositions[i].position;
            _cars[i].transform.rotation = StartPoints[GameTools.CurrentLevel.StartPointIndex].CarPositions[i].rotation;
            _cars[i].enabled = false;
        }
        AiCars.Clear();
        splittedList=new List<List<Car>>();
       AdmobAd.Instance().HideBannerAd(); 
    }

    void Start()
    {
        // Started by name so that StopCoroutine("CheckPlace") in CheckWaypoint can stop it.
        StartCoroutine("CheckPlace");
        _paths.enabled = false;
        startTime=Time.time;
    }
    #endregion


    public void EnableCars()
    {
        for (var i = 0; i < _cars.Count; i++)
        {
            _cars[i].enabled = true;
        }
    }

    /// <summary>
    /// Counts one more waypoint for sender without checking which index was hit. The lap record
    /// moves only when sender passes it, with its stored index clamped to the last waypoint. With
    /// 11 waypoints (_waypointsCount 10), the tenth call completes a lap.
    /// </summary>
    public void ChangeWaypoint(int index, Car sender)
    {
        sender.CurrentWaypoint++;
        foreach (var lapWaypoint in LapWaypoints)
        {
            if (sender.Lap == lapWaypoint.Lap)
            {
                if (sender.CurrentWaypoint > lapWaypoint.Index)
                {
                    lapWaypoint.Set(_waypoints.path[index], Mathf.Clamp(sender.CurrentWaypoint, 0, _waypointsCount));
                }
                break;
            }
        }
        if (sender.CurrentWaypoint == _waypointsCount)
        {
            sender.Lap++;
            // Past the last lap the race ends: the player finishing shows the win window, and any
            // other car shows the game-over window. CurrentWaypoint is left unchanged.
            if (sender.Lap > GameTools.CurrentLevel.LapMax)
            {
                if(sender is Acar)
                {
                    AdMob_Manager.Instance.showInterstitial(false);
                    GameplayUI.Instance.WinWindow.SetActive(true);
                }else{
                    AdMob_Manager.Instance.showInterstitial(false);
                    GameplayUI.Instance.GameOverWindow.SetActive(true);
                }
                
                return;
            }
            sender.CurrentWaypoint = 0;
            if (CurrentLap < sender.Lap)
            {
                CurrentLap++;
            }
        }
    }

    #region Coroutines
    public IEnumerator CheckPlace()
    {
        while (true)
        {
            // Groups cars by lap, highest lap first, reusing splittedList on each pass. A car
            // whose Lap matches no LapWaypoints entry lands in no group and is left out when _cars
            // is rebuilt below.
            splittedList.Clear();
            for (var i = LapWaypoints.Count - 1; i >= 0; i--)
            {
                splittedList.Add(new List<Car>());
                for (var j = 0; j < _cars.Count; j++)
                {
                    if (_cars[j].Lap == LapWaypoints[i].Lap)
                    {
                        splittedList[splittedList.Count - 1].Add(_cars[j]);
                    }
                }
            }

            for (var i = 0; i < _cars.Count; i++)
            {
                for (var j = 0; j < LapWaypoints.Count; j++)
                {
                    if (_cars[i].Lap != LapWaypoints[j].Lap) continue;

                    // Squared distance to the waypoint after the lap record, wrapping to path[0]
                    // after the last one. All cars on a lap share this target, so nearer means
                    // ahead: with record index 4 the target is path[5], and squared distance 9
                    // ranks before 25.
                    _cars[i].DistanceFromWaypoint = LapWaypoints[j].Index == _waypointsCount ?
                        (_waypoints.path[0].position - _cars[i].transform.position).sqrMagnitude
                        : 
                        (_waypoints.path[LapWaypoints[j].Index + 1].position - _cars[i].transform.position).sqrMagnitude;
                }
            }

            for (var i = 0; i < splittedList.Count; i++)
            {
                splittedList[i] = splittedList[i].OrderBy(c => c.DistanceFromWaypoint).ToList();
            }

            _cars.Clear();
            
            for (var i = 0; i < splittedList.Count; i++)
            {
                 for (var j = 0; j < splittedList[i].Count; j++)
                 {
                     _cars.Add(splittedList[i][j]);
                 }
            }

            for (var i = 0; i < _cars.Count; i++)
            {
                if(_cars[i] is Acar)
                {
                    // The player's place and laps go to the HUD, and AI places go to each car's
                    // own label. The place total is fixed at 4.
                    GameplayUI.Instance.PlaceLabel.text = string.Format("Place {0} / 4\nLaps {1} / {2}", _cars.IndexOf(_cars[i]) + 1, _cars[i].Lap, GameTools.CurrentLevel.LapMax);
                }else{
                     _cars[i].PlaceText.text=_cars.IndexOf(_cars[i])+1+"";
                }
            }
           
           

            yield return new WaitForSeconds(.5f);
        }
    }


    #endregion

    /// <summary>
    /// If no car has carName, ind stays 0 and the first car in _cars, the current leader, is used.
    /// </summary>
    public void CheckWaypoint(int index, string carName)
    {
        var ind = 0;
        for (int i = 0; i < _cars.Count; i++)
        {
            if(_cars[i].name==carName)
            {
                ind=i;
                break;
            }
        }
        if(_cars[ind] is Acar)
        {
            // A negative dot product means the car faces more than 90 degrees away from the
            // waypoint's forward direction.
            if(Vector3.Dot(_waypoints.path[index].forward, _cars[ind].transform.forward)<0)
            {
                Acar.Instance.WrongDirection=true;
                GameplayUI.Instance.WrongDirection.SetActive(true);
            }else{
                Acar.Instance.WrongDirection=false;
                Acar.Instance.WrongDirectionTimer=0f;
                GameplayUI.Instance.WrongDirection.SetActive(false);
            }
        }else{
                 _cars[ind].PathObjectIndex=(_cars[ind] as AICar).DetailsForAi.CurrentPathObject;
            }
        // Only the next waypoint counts. With CurrentWaypoint 3, index 4 is accepted while 3 or 6
        // are ignored, so a skipped waypoint blocks further progress until it is hit.
        if (index > _cars[ind].CurrentWaypoint + 1 || _cars[ind].CurrentWaypoint >= index)
            return;

        _cars[ind].CurrentWaypoint++;
       
        _cars[ind].ReseTransform = _waypoints.path[index];
        
        foreach (var lapWaypoint in LapWaypoints)
        {
            if (lapWaypoint.Lap != _cars[ind].Lap) continue;

            // Moves the lap record forward only when this car is now beyond it.
            if (_cars[ind].CurrentWaypoint <= _waypointsCount && _cars[ind].CurrentWaypoint > lapWaypoint.Index)
            {
                lapWaypoint.Set(_waypoints.path[index], index);
                break;
            }
        }

        if (index >= _waypointsCount)
        {
            _cars[ind].Lap++;
            // The first car past LapMax ends the race for everyone. An AI winner means game over;
            // the player means a win, and the next level unlocks if this was the furthest unlocked
            // one.
            if (_cars[ind].Lap > GameTools.CurrentLevel.LapMax)
            {
                if(_cars[ind] is AICar)
                {
                    AdMob_Manager.Instance.showInterstitial(false);
                    GameplayUI.Instance.GameOverWindow.SetActive(true);
                       Acar.Instance.EnableAi();
                       GameplayUI.Instance.GameUi.SetActive(false);
                }else
                {
                    AdMob_Manager.Instance.showInterstitial(false);
                    GameplayUI.Instance.WinWindow.SetActive(true);
                    if(GameTools.CurrentLevel.Number >= UserData.UnlockedLevel){
                        UserData.UnlockedLevel++;
                        GoogleAnalytics.Instance.LogScreen("Level "+UserData.UnlockedLevel+" Complete");
                    }
                        Acar.Instance.EnableAi();
                        GameplayUI.Instance.GameUi.SetActive(false);
                }
                _waypoints.transform.parent.gameObject.SetActive(false);
                foreach (var car in _cars)
                {
                    if(car is AICar)
                    {
                        car.gameObject.SetActive(false);
                    }
                }

                StopCoroutine("CheckPlace");
                return;
            }

            _cars[ind].CurrentWaypoint = 0;
        }
    }
   
}
