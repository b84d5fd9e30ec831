using UnityEngine;

/// <summary>
/// Ai car. a component for the ai opponet cars.
/// </summary>
public class AICar : Car
{
	public AiDetails DetailsForAi;//for the ai class.
	bool _firstTime;

	#region Unity Callbacks
	private void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		base.Start();
		TorqueInput = 1;
	}

	/// <summary>
	/// The stuck timer only grows while speed stays under 0.2. After more than 2 seconds of that,
	/// the car respawns via Reset and the timer starts again from zero.
	/// </summary>
	private void Update()
	{
		base.Update();
		GetSteer();
		//if the ai is stuck in either barriers or walls.
		if (VelocityMagnitude < 0.2f)
		{
			DetailsForAi._stuckTimer += Time.deltaTime;
			if (DetailsForAi._stuckTimer > 2)
			{
				DetailsForAi._stuckTimer = 0;
				Reset();
			}
		}
		//else just keeps going.
		else
		{
			DetailsForAi._stuckTimer = 0;
			TorqueInput = 1;
			DetailsForAi._dontSteer = false;
		}
		// This timer throttles DrawRays. Sensors are cast only once it reaches 2 seconds, and the
		// resulting _avoidSteer is held until the next cast.
		DetailsForAi._rayTimer += Time.deltaTime;
	}

	private void FixedUpdate()
	{
		base.FixedUpdate();
		//ray casting and plases.
		DrawRays();
	}
	#endregion
	
	#region Default Methods
	void GetSteer()
	{
		//dot product for the angle between the path and the ai car.
		Vector3 relative = transform.InverseTransformPoint(TheSpline.path[DetailsForAi.CurrentPathObject].position);
		// relative.x / magnitude is the sine of the angle to the target in the car's frame, so it
		// runs from -1 to 1. A target at local (1,0,1) gives about 0.707 before the avoidance
		// offset is added.
		float targettingAngle = (relative.x / relative.magnitude) + DetailsForAi._avoidSteer;
		if (!DetailsForAi._dontSteer)
		{
			SteerInput = targettingAngle;
		}
		
		//changing the waypoint when the desired point index is reached.
		if (relative.magnitude <= DetailsForAi.Distance)
		{
			// Wraps to 0 after the last point, so the path loops.
			DetailsForAi.CurrentPathObject++;
			if (DetailsForAi.CurrentPathObject >= TheSpline.path.Count)
				DetailsForAi.CurrentPathObject = 0;
		}
	}
	
	//raycasting method for the car itself.
	public void DrawRays()
	{
		//ray checks every 2 seconds to prevent excessive calls.
		if (DetailsForAi._rayTimer < 2)
			return;
		DetailsForAi._rayTimer = 0;
		// Cleared on every cast, so avoidance from earlier casts never accumulates.
		DetailsForAi._avoidSteer = 0;
		RaycastHit hit;
		DetailsForAi._hitRight = Physics.Raycast(transform.position + DetailsForAi.OriginDelta, transform.right, out hit, DetailsForAi.SidewaySensorLength, DetailsForAi.ObstacleLayerMask);
		DetailsForAi._hitLeft = Physics.Raycast(transform.position + DetailsForAi.OriginDelta, -transform.right, out hit, DetailsForAi.SidewaySensorLength, DetailsForAi.ObstacleLayerMask);
		
		//ray function to detect and avoid the obstacles
		//right forward ray.
		if (Physics.Raycast(transform.position + DetailsForAi.OriginDelta + transform.right * DetailsForAi.StraightSideSensorsDelta,
			transform.forward, out hit, DetailsForAi.ForwardSideSensorLength, DetailsForAi.ObstacleLayerMask))
		{
			DetailsForAi._hitForwardRight = true;
			
			// Steer away towards whichever side is clear. If both side rays hit, no offset is
			// added.
			if (!DetailsForAi._hitLeft)
			{
				DetailsForAi._avoidSteer -= DetailsForAi.AvoidSenstivity;
			}
			else if (!DetailsForAi._hitRight)
			{
				DetailsForAi._avoidSteer += DetailsForAi.AvoidSenstivity;
			}
		}
		else
		{
			DetailsForAi._hitForwardRight = false;
		}
		
		//left forward ray check.
		if (Physics.Raycast(transform.position + DetailsForAi.OriginDelta - transform.right * DetailsForAi.StraightSideSensorsDelta,
			transform.forward, out hit, DetailsForAi.ForwardSideSensorLength, DetailsForAi.ObstacleLayerMask))
		{
			DetailsForAi._hitForwardLeft = true;
			if (!DetailsForAi._hitRight)
			{
				DetailsForAi._avoidSteer += DetailsForAi.AvoidSenstivity;
			}
			else if (!DetailsForAi._hitLeft)
			{
				DetailsForAi._avoidSteer -= DetailsForAi.AvoidSenstivity;
			}
		}
		else
		{
			DetailsForAi._hitForwardLeft = false;
		}
		
		//center ray checker
		if (Physics.Raycast(transform.position + DetailsForAi.OriginDelta,
			transform.forward, out hit, DetailsForAi.ForwardSensorLength, DetailsForAi.ObstacleLayerMask) && DetailsForAi._avoidSteer == 0)
		{
			if (!DetailsForAi._hitRight)
			{
				DetailsForAi._avoidSteer += DetailsForAi.AvoidSenstivity;
			}
			else if (!DetailsForAi._hitLeft)
			{
				DetailsForAi._avoidSteer -= DetailsForAi.AvoidSenstivity;
			}
		}
		
		//decreasing the velocity lightly when the ai car is avoiding.
		if (DetailsForAi._avoidSteer != 0)
		{
			// Removes 20% of the current speed along forward, once per cast that ends with an
			// avoidance offset.
			rigidbody.velocity -= transform.forward * VelocityMagnitude * 0.2f;
		}
	}
	#endregion
}
