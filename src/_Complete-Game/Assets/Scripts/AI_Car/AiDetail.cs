using UnityEngine;

/// <summary>
/// Ai details class which sets the ai obstacle avoidance and navigation.
/// </summary>
[System.Serializable]
public class AiDetails
{
	public float Distance;//distance between ai car and path item to be reached.
	public float StuckTime;//how much time to wait for the ai to be free before respawning.
	public float PosDelta;//for quick respawning if the ai is stuck in the bounds of terrain.
	public Vector3 OriginDelta;//for fixing the origin raycast height.
	public float StraightSideSensorsDelta;//the sideways sensor delta.
	public float SidewaySensorLength;//the lateral sensors length to detect the incomings.
	public float ForwardSensorLength;//obstacle avoidance sensor length for the center one.
	public float ForwardSideSensorLength;//both sides sensors length.
	public float AvoidSenstivity;//the avoidance steer force.
	public LayerMask ObstacleLayerMask;//obstacle layermask currently i used for the terrain only.
	public LayerMask ColliderAndObstacle;//unused, for further extensions.
	
	[HideInInspector]
	public bool _hitRight;//checks if the right sensors hits.
	[HideInInspector]
	public bool _hitLeft;//left sensors.
	[HideInInspector]
	public bool _hitForwardRight;//forward right sensors.
	[HideInInspector]
	public bool _hitForwardLeft;//froward left sensors.
	/// <summary>
	/// Unlike the other runtime fields, this one and the two below are left visible in the
	/// inspector.
	/// </summary>
	public float _stuckTimer;//current stuck timer(should be 0 at firs).
	[HideInInspector]
	public float _brakingTimer;//waiting time when there is a passing opponent to prevent the accident.
	/// <summary>
	/// Index into TheSpline.path. It wraps to 0 once it reaches the path's Count.
	/// </summary>
	public int CurrentPathObject;//current index of the path spline object.
	[HideInInspector]
	public bool _dontSteer;//the state of the controller(when its avoiding , dont check input on rigidbody mode).
	/// <summary>
	/// Added to the steering ratio in GetSteer. It is 0 or a sum of ±AvoidSenstivity, and is reset
	/// at each ray cast.
	/// </summary>
	public float _avoidSteer;//transfer value between the avoidance and the current steering input.
	[HideInInspector]
	public float _rayTimer;//timer check to stop the reycasting after a while.	
}
