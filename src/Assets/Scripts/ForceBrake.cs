/*
 * Each physics step, pushes along its forward axis, backward with the default negative Force, on
 * the parent rigidbody of any collider inside this trigger that faces the trigger's direction.
 */
using UnityEngine;

public class ForceBrake : MonoBehaviour
{
    public float Force = -1500;

    void OnTriggerStay(Collider triggerCollider)
    {
        if (Vector3.Dot(transform.forward, triggerCollider.transform.parent.forward) > 0)
            triggerCollider.transform.parent.rigidbody.AddForce(triggerCollider.transform.parent.forward * Force, ForceMode.Impulse);
    }
}
