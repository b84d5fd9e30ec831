/*
 * Pairs a wheel collider with its visual transform and axle type.
 */
using UnityEngine;

public enum WheelType
{
    FRONT, Rear
}

[System.Serializable]
public class Wheel
{
    public WheelCollider ACollider;
    public Transform WheelTransform;
    public WheelType Type;
}
