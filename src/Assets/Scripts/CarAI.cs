/*
 * Drives a computer-controlled car along the points of a spline path while steering around
 * obstacles found by raycasts. Start gives the AICar component on the same object full throttle.
 * Each Update steers toward the current path point and resets the car once it has sat nearly still
 * for over two seconds. After every two seconds of frame time, FixedUpdate (or DrawRays, which
 * shares _rayTimer) casts five rays and recomputes _avoidSteer, which GetSteer adds to its path
 * steer until the next sweep. Nothing runs unless GameManager.Instance.Race is set.
 */
using System;
using UnityEngine;

public class CarAI : MonoBehaviour
{
    /// <summary>
    /// Radius around the current path point within which GetSteer moves on to the next point.
    /// </summary>
    public float Distance;
    public float StuckTime;
    public float PosDelta;
    /// <summary>
    /// World-space offset added to transform.position to give the origin of every sensor ray; it
    /// does not rotate with the car.
    /// </summary>
    public Vector3 OriginDelta;
    /// <summary>
    /// Distance along the car's right axis between the centre origin and each of the two offset
    /// forward rays.
    /// </summary>
    public float StraightSideSensorsDelta;
    public float SidewaySensorLength;
    public float ForwardSensorLength;
    public float ForwardSideSensorLength;
    /// <summary>
    /// Steer added or subtracted for each sensor rule that fires; it is summed with a path steer
    /// that lies between -1 and 1, so values near 1 outweigh path following.
    /// </summary>
    public float AvoidSenstivity;
    public LayerMask ObstacleLayerMask;
    public LayerMask ColliderAndObstacle;

    private bool _hitRight;
    private bool _hitLeft;
    private bool _hitForwardRight;
    private bool _hitForwardLeft;
    /// <summary>
    /// Seconds spent below 0.2 speed without a break; cleared as soon as the car moves faster.
    /// </summary>
    public float _stuckTimer;
    private float _brakingTimer;
    public int CurrentPathObject;
    private AICar _acar;
    private bool _dontSteer;
    /// <summary>
    /// Obstacle steer offset from the latest sweep; it stays fixed between sweeps and is added to
    /// every GetSteer result.
    /// </summary>
    public float _avoidSteer;
    /// <summary>
    /// Time accumulated in Update since the last sweep; a sweep runs only once this reaches 2, and
    /// the sweep zeroes it.
    /// </summary>
    private float _rayTimer;

    void Start()
    {
        _acar = GetComponent<AICar>();
        // This script only ever sets throttle to 1, here and again in Update whenever the car is
        // moving.
        _acar.TorqueInput = 1;
    }

    void Update()
    {
        if (!GameManager.Instance.Race)
            return;

        GetSteer();
        // The timer grows only across consecutive slow frames; at 60 fps, just over 120 frames
        // below 0.2 push it past 2 and trigger a reset.
        if (_acar.VelocityMagnitude < 0.2f)
        {
            _stuckTimer += Time.deltaTime;
            if (_stuckTimer > 2)
            {
                _stuckTimer = 0;
                _acar.Reset();
            }
        }
        else
        {
            _stuckTimer = 0;
            _acar.TorqueInput = 1;
            _dontSteer = false;
        }

        _rayTimer += Time.deltaTime;
    }

    void FixedUpdate()
    {
        // Sweeps run at most once per two seconds, so the previous _avoidSteer keeps acting
        // between them.
        if (!GameManager.Instance.Race || _rayTimer < 2)
            return;

        _rayTimer = 0;
        // Cleared so each rule adds at most one AvoidSenstivity; the total stays between -2 and +2
        // times the sensitivity.
        _avoidSteer = 0f;

        RaycastHit hit;
        // The side rays only record whether each flank is blocked; the forward rules use them to
        // pick a free side.
        _hitRight = Physics.Raycast(transform.position + OriginDelta, transform.right, out hit, SidewaySensorLength, ObstacleLayerMask);
        _hitLeft = Physics.Raycast(transform.position + OriginDelta, -transform.right, out hit, SidewaySensorLength, ObstacleLayerMask);

        // Right-offset ray: steer left if the left flank is free, else steer right if the right
        // flank is free; with both flanks blocked it adds nothing.
        if (Physics.Raycast(transform.position + OriginDelta + transform.right * StraightSideSensorsDelta, transform.forward, out hit, ForwardSideSensorLength, ObstacleLayerMask))
        {
            _hitForwardRight = true;
            if (!_hitLeft)
            {
                _avoidSteer -= AvoidSenstivity;
            }
            else if (!_hitRight)
            {
                _avoidSteer += AvoidSenstivity;
            }
        }
        else
        {
            _hitForwardRight = false;
        }

        // Left-offset ray: prefer steering right and fall back to left.
        if (Physics.Raycast(transform.position + OriginDelta - transform.right * StraightSideSensorsDelta, transform.forward, out hit, ForwardSideSensorLength, ObstacleLayerMask))
        {
            _hitForwardLeft = true;
            if (!_hitRight)
            {
                _avoidSteer += AvoidSenstivity;
            }
            else if (!_hitLeft)
            {
                _avoidSteer -= AvoidSenstivity;
            }
        }
        else
        {
            _hitForwardLeft = false;
        }

        // The centre ray acts only when the offset is still zero. That includes both offset rays
        // hitting with both flanks clear (-S then +S cancel), in which case it steers right.
        if (Physics.Raycast(transform.position + OriginDelta, transform.forward, out hit, ForwardSensorLength, ObstacleLayerMask))
        {
            if (_avoidSteer == 0)
            {
                if (!_hitRight)
                {
                    _avoidSteer += AvoidSenstivity;
                }
                else if (!_hitLeft)
                {
                    _avoidSteer -= AvoidSenstivity;
                }
            }
        }

        // Any avoidance also removes 20% of the current speed along the forward axis, e.g. 10
        // units/s straight ahead becomes 8.
        if (_avoidSteer != 0)
        {
            rigidbody.velocity -= transform.forward * _acar.VelocityMagnitude * 0.2f;
        }
     }

    void GetSteer()
    {
        // The target point in the car's local space, so x is its sideways offset.
        Vector3 relative = transform.InverseTransformPoint(_acar.TheSpline.path[CurrentPathObject].position);

        // x over distance is the sine of the bearing, from -1 to 1: a point at local (3, 0, 4)
        // gives 3/5 = 0.6 before the avoidance offset is added.
        float newSteer = ((relative.x / relative.magnitude) + _avoidSteer);
        if (!_dontSteer)
            _acar.SteerInput = newSteer;
        // Inside Distance the next point becomes the target, wrapping to index 0 after the last
        // point.
        if (relative.magnitude <= Distance)
        {
            CurrentPathObject++;

            if (CurrentPathObject >= _acar.TheSpline.path.Count)
            {
                CurrentPathObject = 0;
            }  
        }
    }

    /// <summary>
    /// Runs the same throttled sweep as FixedUpdate on the same fields, so calling it also zeroes
    /// _rayTimer and delays the next FixedUpdate sweep.
    /// </summary>
    public void DrawRays()
    {
        if (!GameManager.Instance.Race || _rayTimer < 2)
            return;

        _rayTimer = 0;
        _avoidSteer = 0f;

        RaycastHit hit;
        _hitRight = Physics.Raycast(transform.position + OriginDelta, transform.right, out hit, SidewaySensorLength, ObstacleLayerMask);
        _hitLeft = Physics.Raycast(transform.position + OriginDelta, -transform.right, out hit, SidewaySensorLength, ObstacleLayerMask);

        if (Physics.Raycast(transform.position + OriginDelta + transform.right * StraightSideSensorsDelta, transform.forward, out hit, ForwardSideSensorLength, ObstacleLayerMask))
        {
            _hitForwardRight = true;
            if (!_hitLeft)
            {
                _avoidSteer -= AvoidSenstivity;
            }
            else if (!_hitRight)
            {
                _avoidSteer += AvoidSenstivity;
            }
        }
        else
        {
            _hitForwardRight = false;
        }

        if (Physics.Raycast(transform.position + OriginDelta - transform.right * StraightSideSensorsDelta, transform.forward, out hit, ForwardSideSensorLength, ObstacleLayerMask))
        {
            _hitForwardLeft = true;
            if (!_hitRight)
            {
                _avoidSteer += AvoidSenstivity;
            }
            else if (!_hitLeft)
            {
                _avoidSteer -= AvoidSenstivity;
            }
        }
        else
        {
            _hitForwardLeft = false;
        }

        if (Physics.Raycast(transform.position + OriginDelta, transform.forward, out hit, ForwardSensorLength, ObstacleLayerMask))
        {
            if (_avoidSteer == 0)
            {
                if (!_hitRight)
                {
                    _avoidSteer += AvoidSenstivity;
                }
                else if (!_hitLeft)
                {
                    _avoidSteer -= AvoidSenstivity;
                }
            }
        }

        if (_avoidSteer != 0)
        {
            rigidbody.velocity -= transform.forward * _acar.VelocityMagnitude * 0.2f;
        }
    }
}
