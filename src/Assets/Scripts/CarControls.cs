/*
 * Simulates a four-wheel car on Unity WheelColliders and keeps its nitro, off-road and respawn
 * state. Awake builds the friction curves and tunes the rigidbody. Each FixedUpdate reads the
 * local velocity, sets motor torque, brake torque and friction on the wheels, then poses the wheel
 * meshes, steers the front wheels and recomputes the grounded and off-road flags. Update acts on
 * the off-road flag: after five seconds with no wheel touching ground, it calls Reset, which puts
 * the car one point back on TheSpline and shifts it between the walls. Throttle and steering
 * arrive through TorqueInput and SteerInput.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Car : MonoBehaviour
{
    public AnimationCurve EngineTorqueCurve;
    public float TopSpeed;
    public float NitroSpeed;
    public float MaxTorque;
    /// <summary>
    /// Start sets this to 0.3. For the player, Update drains it at 0.1 per second while boosting
    /// and refills it at 0.01 per second otherwise, so 0.3 lasts three seconds of boost.
    /// </summary>
    protected float Nitro = 0.1f;

    public Transform CenterOfMass;

    public Transform Body;
    /// <summary>
    /// FixedUpdate reads wheels[0] and ApplyTorque indexes 0 to 3, so the list needs at least four
    /// entries.
    /// </summary>
    public List<Wheel> wheels;

    public Renderer MiniMap;
    public bool IsPlayer;
    public int Lap = 1;

    protected WheelFrictionCurve _sidewayFrictionCurve;
    protected WheelFrictionCurve _forwardFrictionCurve;
    protected WheelFrictionCurve _brakeFrictionCurve;
    protected WheelFrictionCurve _handbrakeFrictionCurveF;
    protected WheelFrictionCurve _handbrakeFrictionCurveR;

    protected float _verticalLean = 0;
    protected float _horizontalLean = 0;

    [HideInInspector]
    public float TorqueInput = 0.0f;
    [HideInInspector]
    public float SteerInput = 0.0f;
    public float RPM;

    protected bool _canDrive;
    protected bool _canSteer;
    public bool _braking;
    protected bool _nitro;
    public bool Steering;

    public GameObject BrakeLights;
    public ParticleSystem Sparkle;
    public GameObject SkidParticle;
    public ParticleSystem NitroParticle;
    public GameObject WindParticle;

    protected float _rotationValue = 0;
    public float TurnCoef;

    [Header("Turn angle")]
    public float minimumTurn = 12f;
    public float maximumTurn = 30f;

    [Header("Physics")]
    public float SlipFactor = 1;
    public float ChassisVerticalLean = 3;
    public float ChassisHorizontalLean = 3;
    public float coefDrag = 0.33f;
    public float frontalArea = 1.9f;
    public float sideAreaMultiplier = 3.5f;
    public float coefRollingResistance = 0.01f;
    public float coefEngineBraking = 0.54f;
    public float brakeTorque = 250f;

    protected bool OffRoad;
    protected float OffRoadTimer;
    protected bool Turned;

    public bool DisableNitroEffect = false;
    public Transform ReseTransform;
    [HideInInspector]
    public int PathObjectIndex;
    public TextMesh PlaceText;
    public int Place;
    public int CurrentWaypoint;
    public float DistanceFromWaypoint;
    private Rigidbody carRigidbody;
    public LayerMask ResetLayerMask;
    public float RayOffset = 0.3126209f;
    public Spline TheSpline;

    public float VelocityMagnitude;

    /// <summary>
    /// Needs a CenterOfMass transform and a child TextMesh; the place label is shrunk to 30% and
    /// cleared, and hidden entirely when the car is an Acar.
    /// </summary>
    protected void Awake()
    {
        SetupWheelFrictionCurves();
        rigidbody.centerOfMass = CenterOfMass.localPosition;
        rigidbody.maxAngularVelocity = 2.0f;

        TurnCoef = minimumTurn / TopSpeed;


        CurrentWaypoint = -1;
        PlaceText = GetComponentInChildren<TextMesh>();
        PlaceText.transform.localScale *= 0.3f;
        PlaceText.text = string.Empty;
        if (this is Acar)
            PlaceText.gameObject.SetActive(false);

        carRigidbody = rigidbody;
    }


    protected void Start()
    {
        // Nitro raises the speed cap by a third, e.g. a TopSpeed of 30 gives 40.
        NitroSpeed = TopSpeed + TopSpeed / 3;
        Nitro = 0.3f;
    }

    protected void Update()
    {
        // WheelAlign recomputes OffRoad every physics step; five unbroken seconds of it trigger a
        // respawn, and any grounded step restarts the count.
        if (OffRoad)
        {
            OffRoadTimer += Time.deltaTime;
            if (OffRoadTimer >= 5)
            {
                Reset();
                OffRoad = false;
                OffRoadTimer = 0;
            }
        }
        else
        {
            OffRoadTimer = 0;
        }
        if (IsPlayer)
        {
            if (!_nitro)
            {
                if(Nitro < 1)
                    Nitro += Time.deltaTime * 0.01f;
            }
            if (_nitro)
            {
                Nitro -= Time.deltaTime * 0.1f;

                if (Nitro <= 0)
                    DisableNitroEffect = true;
            }

            if (_nitro && !NitroParticle.isPlaying)
                NitroParticle.Play();
            else if (!_nitro && NitroParticle.isPlaying)
                NitroParticle.Pause();
        }
    }

    /// <summary>
    /// Respawns at the path point before the one being targeted. The index comes from Acar.Instance
    /// for an Acar and from DetailsForAi for any other car, which is cast to AICar.
    /// </summary>
    public void Reset()
    {
        carRigidbody.velocity = Vector3.zero;
        carRigidbody.angularVelocity = Vector3.zero;
        int pointIndex = 0;
        if (this is Acar)
            pointIndex = Acar.Instance.CurrentPathObject;
        else
            pointIndex = (this as AICar).DetailsForAi.CurrentPathObject;
        // Steps back one point with wraparound: index 5 becomes 4, index 0 becomes the last point,
        // and a negative index clamps to 0.
        if (pointIndex > 0)
            pointIndex -= 1;
        else if (pointIndex < 0)
            pointIndex = 0;
        else
            pointIndex = TheSpline.path.Count - 1;

        transform.rotation = TheSpline.path[pointIndex].rotation;
        transform.position = TheSpline.path[pointIndex].position;
        RaycastHit hit;

        var LeftDistance = 0f;
        var RightDistance = 0f;

        // Rays 0.25 above the point measure up to 15 units to the nearest ResetLayerMask surface
        // on each side; a miss leaves that distance at 0.
        if (Physics.Raycast(transform.position + Vector3.up * 0.25f, transform.right, out hit, 15, ResetLayerMask))
            RightDistance = hit.distance;

        if (Physics.Raycast(transform.position + Vector3.up * 0.25f, -transform.right, out hit, 15, ResetLayerMask))
            LeftDistance = hit.distance;

        GameTools.Log(string.Format("Right: {0} \nLeft: {1}", RightDistance,  LeftDistance));

        // The shift goes left (-1) when the left ray missed, or when both rays hit and the left
        // wall is farther; otherwise it goes right.
        float dir = 1f;
        if (LeftDistance == 0 || (RightDistance != 0 && LeftDistance > RightDistance))
            dir = -1;

        // The shift is the difference between the wall distances, times 0.5 for an Acar or 0.275
        // otherwise. With right 2 and left 6, an Acar moves 2 units left and ends 4 from each
        // wall.
        transform.position += transform.right * (Mathf.Abs(RightDistance - LeftDistance) * (this is Acar ? 0.5f : 0.275f) * dir);
    }

    IEnumerator MoveDown()
    {
        while(true)
        {
            RaycastHit hit;
            if (!Physics.Raycast(transform.position, -Vector3.up, out hit, 100, ResetLayerMask))
                break;

            if (hit.distance < 0.1f)
                break;

            transform.position -= Time.deltaTime * Vector3.up * 10;
            yield return null;
        }
    }

    /// <summary>
    /// Linear search for the path point nearest in the horizontal plane; each point is lifted to
    /// the car's height, so vertical gaps are ignored.
    /// </summary>
    public int GetNearestPoint()
    {
        var closest_dist = (new Vector3(TheSpline.path[0].position.x, transform.position.y, TheSpline.path[0].position.z) - transform.position).sqrMagnitude;
        int closest_index = 0;
        foreach(var t in TheSpline.path)
        {
            var dist = (new Vector3(t.position.x, transform.position.y, t.position.z) - transform.position).sqrMagnitude;
            if(dist < closest_dist)
            {
                closest_dist = dist;
                closest_index = TheSpline.path.IndexOf(t);
            }
        }
        return closest_index;
    }

    protected void FixedUpdate()
    {
        // Velocity in the car's own frame, so the sign of z tells forward from reverse for the
        // braking rules.
        var speed = transform.InverseTransformDirection(carRigidbody.velocity);
        VelocityMagnitude = speed.magnitude;
        RPM = wheels[0].ACollider.rpm;

        ApplyTorque(speed);

        // The _canSteer passed here still holds the previous step's value, because WheelAlign
        // recomputes it only after reading the argument.
        WheelAlign(_canSteer, speed);

        if (IsPlayer)
        {
            BrakeLights.SetActive(_braking);
            // Chassis lean and yaw assist run only while WheelAlign, just above, found a grounded
            // front wheel.
            if (_canSteer && _canDrive)
            {
                Chassis(speed);
            }

            // Nitro adds 20 units/s² of forward acceleration, regardless of mass, until speed
            // reaches NitroSpeed.
            if (_nitro && VelocityMagnitude < NitroSpeed)
            {
                carRigidbody.AddForce(transform.forward * 20f, ForceMode.Acceleration);
            }
        }
    }

    /// <summary>
    /// Below 1 on the GetCurrentMPH scale, sideways stiffness is raised to 10; above it, both the
    /// sideways and brake curves use SlipFactor. The curves are structs, so an edit takes effect
    /// only when assigned to each wheel below.
    /// </summary>
    protected void ApplyTorque(Vector3 speed)
    {
        if (Mathf.Abs(GetCurrentMPH()) < 1f)
        {
            _sidewayFrictionCurve.stiffness = 10.0f;
        }
        else
        {
            _sidewayFrictionCurve.stiffness = SlipFactor;
            _brakeFrictionCurve.stiffness = SlipFactor;
        }
        for (int i = 0; i < 4; i++)
        {
            if (VelocityMagnitude < TopSpeed)
            {
                wheels[i].ACollider.motorTorque = MaxTorque * TorqueInput;
            }
            else
            {
                wheels[i].ACollider.motorTorque = 0;
            }

            // Mathf.Sign returns 1 for 0, so zero input while rolling forward releases the brakes,
            // and zero input while reversing applies engine braking only.
            if (Mathf.Sign(TorqueInput) == Mathf.Sign(speed.z))
            {
                wheels[i].ACollider.brakeTorque = 0;
            }
            else
            {
                // Opposing input brakes with brakeTorque scaled by the input plus RPM-based engine
                // braking, e.g. 250 × 1 + 0.54 × 600 / 60 = 255.4; forward grip then switches to
                // the brake curve.
                wheels[i].ACollider.brakeTorque = brakeTorque * Mathf.Abs(TorqueInput) + (coefEngineBraking * (RPM / 60));
            }
            wheels[i].ACollider.sidewaysFriction = _sidewayFrictionCurve;
            wheels[i].ACollider.forwardFriction = Mathf.Sign(TorqueInput) == Mathf.Sign(speed.z)
                ? _forwardFrictionCurve
                : _brakeFrictionCurve;
        }
    }

    /// <summary>
    /// Same braking rule as ApplyTorque, but skipped entirely while forward speed is under 0.01,
    /// which leaves the previous brake torque in place.
    /// </summary>
    protected void ApplyBrakeTorque(Vector3 relVel)
    {
        if (Mathf.Abs(relVel.z) < 0.01f)
            return;

        foreach (var wheel in wheels)
        {
            if (Mathf.Sign(TorqueInput) == Mathf.Sign(relVel.z))
            {
                wheel.ACollider.brakeTorque = 0;
            }
            else
            {
                wheel.ACollider.brakeTorque = brakeTorque * Mathf.Abs(TorqueInput) + (coefEngineBraking * (RPM / 60f));
            }
        }
    }

    void WheelAlign(bool canSteer, Vector3 relativeVelocity)
    {
        int grounds = 0;

        // Angular drag grows with forward speed (20 units/s gives 4) and drops to 0 while input
        // opposes motion.
        carRigidbody.angularDrag = Mathf.Abs(relativeVelocity.z) / 5f;
        if (Mathf.Sign(TorqueInput) != Mathf.Sign(relativeVelocity.z))
        {
            carRigidbody.angularDrag = 0;
        }

        _canDrive = false;
        _canSteer = false;
        for (var i = 0; i < wheels.Count; i++)
        {
            wheels[i].WheelTransform.transform.position = wheels[i].ACollider.transform.TransformPoint(wheels[i].ACollider.center) - (wheels[i].ACollider.transform.up * wheels[i].ACollider.suspensionDistance) * transform.localScale.y * 0.75f;
            _rotationValue += wheels[i].ACollider.rpm * 12 * Time.deltaTime;
            
            wheels[i].WheelTransform.transform.rotation = wheels[i].ACollider.transform.rotation * Quaternion.Euler(_rotationValue, 0f, wheels[i].ACollider.transform.rotation.z);

            WheelHit hit;
            // Counts wheels with no ground contact; only when every wheel lacks contact do Turned
            // and OffRoad become true.
            if(!wheels[i].ACollider.GetGroundHit(out hit))
            {
                grounds++;
            }

            if (wheels[i].ACollider.isGrounded)
            {
                _canDrive = true;
                if (wheels[i].Type == WheelType.FRONT)
                {
                    _canSteer = true;
                }
            }

            if (canSteer)
            {
                float speedToTurn = EvaluateSpeedToTurn(VelocityMagnitude);

                if (Mathf.Abs(SteerInput) < 0.01f)
                {
                    SteerInput = 0;
                }
                if (wheels[i].Type == WheelType.FRONT)
                {
                    wheels[i].ACollider.steerAngle = speedToTurn * SteerInput;
                }
                else
                {
                    wheels[i].ACollider.steerAngle = 0;
                }
            }
        }
        Turned = grounds == wheels.Count;
        OffRoad = Turned;
    }

    /// <summary>
    /// Below half of TopSpeed, the angle falls linearly from maximumTurn at rest to minimumTurn;
    /// e.g. TopSpeed 40 at speed 10 gives 12 + 0.5 × 18 = 21. Above half speed it is half of
    /// maximumTurn, 15 with the defaults.
    /// </summary>
    private float EvaluateSpeedToTurn(float speed)
    {
        if (speed > TopSpeed * 0.5f)
        {
            return maximumTurn * 0.5f;
        }
        else
        {
            float speedFactor = 1.0f - (speed / (TopSpeed * 0.5f));
            return minimumTurn + ((speedFactor) * (maximumTurn - minimumTurn));
        }
    }

    private void ApplyMotorTorque(Vector3 speed)
    {
        if (speed.magnitude < TopSpeed)
        {
            foreach (var wheel in wheels)
            {
                wheel.ACollider.motorTorque = MaxTorque * TorqueInput;
            }
        }
        else
        {
            foreach (var wheel in wheels)
            {
                wheel.ACollider.motorTorque = 0;
            }
        }
    }

    /// <summary>
    /// Drag blends from linear to quadratic per local axis as speed rises from 0 to 100, then
    /// scales by 0.5 × coefDrag × frontalArea × air density, about 0.377 with the defaults.
    /// </summary>
    private void ApplyResistanceForces(Vector3 relVel)
    {
        var better = new Vector3(-relVel.x * Mathf.Abs(relVel.x), -relVel.y * Mathf.Abs(relVel.y), -relVel.z * Mathf.Abs(relVel.z));
        var dragForce = Vector3.Lerp(-relVel, better, Mathf.Clamp01(VelocityMagnitude / 100f));

        var airDensity = 1.2041f;
        var dragMagic = 0.5f * this.coefDrag * this.frontalArea * airDensity;
        dragForce.x *= dragMagic * this.sideAreaMultiplier;
        dragForce.z *= dragMagic;
        dragForce.y *= dragMagic * this.sideAreaMultiplier;

        // coefRollingResistance times gravity, 0.0981 with default gravity, opposes forward
        // motion, is scaled by mass, and is dropped below that forward speed.
        var rollingForceMagnitude = this.coefRollingResistance * Physics.gravity.y * -1f;

        var rollingForce = -Mathf.Sign(relVel.z) * transform.forward * rollingForceMagnitude * carRigidbody.mass;
        if (Mathf.Abs(relVel.z) < rollingForceMagnitude)
            rollingForce *= 0;

        carRigidbody.AddForce(transform.TransformDirection(dragForce), ForceMode.Impulse);

        if (_canDrive)
            carRigidbody.AddForce(rollingForce, ForceMode.Impulse);
    }

    private void ApplySteering(bool canSteer, Vector3 relativeVelocity)
    {
        carRigidbody.angularDrag = Mathf.Abs(relativeVelocity.z) / 5f;

        if (Mathf.Sign(TorqueInput) != Mathf.Sign(relativeVelocity.z))
        {
            carRigidbody.angularDrag = 0;
        }

        if (canSteer)
        {
            float speedToTurn = EvaluateSpeedToTurn(VelocityMagnitude);

            if (Mathf.Abs(SteerInput) < 0.01f)
            {
                SteerInput = 0;
            }
            foreach (var wheel in wheels)
            {
                if (wheel.Type == WheelType.FRONT)
                {
                    wheel.ACollider.steerAngle = speedToTurn * SteerInput;
                }
                else
                {
                    wheel.ACollider.steerAngle = 0;
                }
            }
        }
    }

    /// <summary>
    /// Scales speed by 2.6, so the below-1 friction tests trigger under about 0.385 units/s.
    /// </summary>
    public float GetCurrentMPH()
    {
        return VelocityMagnitude * 2.6f;
    }

    private void UpdateFriction(Vector3 relVel)
    {
        if (Mathf.Abs(GetCurrentMPH()) < 1f)
        {
            _sidewayFrictionCurve.stiffness = 20.0f;
        }
        else
        {
            _sidewayFrictionCurve.stiffness = SlipFactor;
            _brakeFrictionCurve.stiffness = SlipFactor;
        }
        foreach (var wheel in wheels)
        {
            wheel.ACollider.sidewaysFriction = _sidewayFrictionCurve;
            wheel.ACollider.forwardFriction = Mathf.Sign(TorqueInput) == Mathf.Sign(relVel.z)
                ? _forwardFrictionCurve
                : _brakeFrictionCurve;
        }
    }

    /// <summary>
    /// Forward grip peaks at 12000, far above the 500 of the sideways and brake curves, so traction
    /// is much stronger along the car than across it or while braking.
    /// </summary>
    private void SetupWheelFrictionCurves()
    {
        _sidewayFrictionCurve = new WheelFrictionCurve();
        _sidewayFrictionCurve.extremumSlip = 1;
        _sidewayFrictionCurve.extremumValue = 500;
        _sidewayFrictionCurve.asymptoteSlip = 2;
        _sidewayFrictionCurve.asymptoteValue = 250;
        _sidewayFrictionCurve.stiffness = 1.0f;

        _handbrakeFrictionCurveR = new WheelFrictionCurve()
        {
            extremumSlip = 1,
            extremumValue = 300,
            asymptoteSlip = 2,
            asymptoteValue = 150,
            stiffness = 0
        };

        _handbrakeFrictionCurveF = new WheelFrictionCurve()
        {
            extremumSlip = 1,
            extremumValue = 300,
            asymptoteSlip = 2,
            asymptoteValue = 150,
            stiffness = 2
        };

        _forwardFrictionCurve = new WheelFrictionCurve();
        _forwardFrictionCurve.extremumSlip = 1;
        _forwardFrictionCurve.extremumValue = 12000;
        _forwardFrictionCurve.asymptoteSlip = 2;
        _forwardFrictionCurve.asymptoteValue = 9000;
        _forwardFrictionCurve.stiffness = 1.0f;

        _brakeFrictionCurve = new WheelFrictionCurve()
        {
            extremumSlip = 1,
            extremumValue = 500,
            asymptoteSlip = 2,
            asymptoteValue = 250,
            stiffness = 1
        };
    }

    private void CalculateState()
    {
        _canDrive = false;
        _canSteer = false;

        foreach (var wheel in wheels)
        {
            if (wheel.ACollider.isGrounded)
            {
                _canDrive = true;
                if (wheel.Type == WheelType.FRONT)
                {
                    _canSteer = true;
                }
            }
        }
    }

    /// <summary>
    /// Lean eases toward angular velocity times the lean factors at a rate of 5 per second, is
    /// clamped to ±10 degrees, and is applied only to the visual Body.
    /// </summary>
    private void Chassis(Vector3 velocity)
    {
        _verticalLean = Mathf.Clamp(Mathf.Lerp(_verticalLean, carRigidbody.angularVelocity.x * ChassisVerticalLean, Time.deltaTime * 5), -10, 10);
        _horizontalLean = Mathf.Clamp(Mathf.Lerp(_horizontalLean, carRigidbody.angularVelocity.y * ChassisHorizontalLean, Time.deltaTime * 5), -10, 10);

        // Yaw torque scales with speed fraction and steer, e.g. half of top speed at full steer
        // gives 5000.
        carRigidbody.AddRelativeTorque(Vector3.up * ((VelocityMagnitude / TopSpeed) * SteerInput * 10000));

        Body.transform.localRotation = Quaternion.Euler(_verticalLean,
            Body.transform.localRotation.y,
            _horizontalLean);
    }
}
