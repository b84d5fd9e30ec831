// Stands in for Unity's physics, plainly: bodies move by their velocity, boxes answer rays and triggers, wheels only sense the ground.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1, angularDrag = 0.05f, maxAngularVelocity = 7;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            var dt = Host.FrameStep;
            velocity += mode == ForceMode.Force ? force * dt / mass
                : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }

        public void AddRelativeTorque(Vector3 torque) => Spin(transform.TransformDirection(torque));

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            AddForce(force);
            Spin(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force));
        }

        void Spin(Vector3 torque)
        {
            angularVelocity += torque * Host.FrameStep / mass;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
        }
        internal bool Live => enabled && gameObject.InScene && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Contains(Vector3 point)
        {
            var p = transform.InverseTransformPoint(point) - center;
            return Math.Abs(p.x) <= size.x / 2 && Math.Abs(p.y) <= size.y / 2 && Math.Abs(p.z) <= size.z / 2;
        }

        internal bool Cast(Vector3 origin, Vector3 dir, out float distance)
        {
            var o = transform.InverseTransformPoint(origin) - center;
            var d = transform.InverseTransformPoint(origin + dir) - center - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (Math.Abs(os[i]) > hs[i]) { distance = 0; return false; } continue; }
                float a = (-hs[i] - os[i]) / ds[i], b = (hs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            distance = near;
            return near >= 0 && near <= far;
        }
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    public struct WheelHit
    {
        public Vector3 point;
        public float sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque, brakeTorque, steerAngle, suspensionDistance = 0.3f, radius = 0.5f;
        public Vector3 center;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;

        Vector3 BodySpeed
        {
            get { var r = attachedRigidbody; return r ? transform.InverseTransformDirection(r.velocity) : Vector3.zero; }
        }

        /// <summary>
        /// rpm here comes from the body's forward speed rather than from wheel spin, unlike Unity's
        /// WheelCollider.
        /// </summary>
        public float rpm => BodySpeed.z / (2 * (float)Math.PI * radius) * 60;
        public bool isGrounded => GetGroundHit(out _);

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            var own = attachedRigidbody;
            var from = transform.TransformPoint(center);
            if (!Physics.Cast(from, -transform.up, radius + suspensionDistance, ~0, c => c.attachedRigidbody != own || !own, out var h)) return false;
            hit.point = h.point;
            hit.sidewaysSlip = BodySpeed.x;
            return true;
        }

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "{0}(torque {1:0.#}, brake {2:0.#}, steer {3:0.#})", name, motorTorque, brakeTorque, steerAngle);
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        static IEnumerable<T> All<T>() where T : Component =>
            Host.objects.Where(g => g.InScene && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask = ~4) =>
            Cast(origin, direction, distance, layerMask, c => true, out hit);

        internal static bool Cast(Vector3 origin, Vector3 direction, float distance, int mask, Func<Collider, bool> keep, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            var dir = direction.normalized;
            // Only BoxColliders can be hit, whereas Unity's raycasts also hit other collider
            // shapes.
            foreach (var box in All<BoxCollider>())
            {
                if (!box.Live || box.isTrigger || (mask & (1 << box.gameObject.layer)) == 0 || !keep(box)) continue;
                if (box.Cast(origin, dir, out var d) && d <= distance && d < hit.distance)
                    hit = new RaycastHit { distance = d, point = origin + dir * d, collider = box };
            }
            return hit.collider != null;
        }

        internal static void Step()
        {
            // Bodies move by their velocity alone. There is no gravity, no rotation from
            // angularVelocity and no collision between solid boxes, all of which Unity's Rigidbody
            // simulates.
            foreach (var body in All<Rigidbody>())
                body.transform.position += body.velocity * Host.FrameStep;
            var boxes = All<BoxCollider>().Where(b => b.Live).ToList();
            foreach (var trigger in boxes.Where(b => b.isTrigger))
                foreach (var other in boxes.Where(b => !b.isTrigger && b.attachedRigidbody && b.attachedRigidbody != trigger.attachedRigidbody))
                {
                    var pair = (trigger, other);
                    // Only the other box's center point is tested, and leaving never sends
                    // OnTriggerExit. Unity, by contrast, tests whole shapes and sends
                    // OnTriggerExit when they part.
                    if (!trigger.Contains(other.transform.TransformPoint(other.center))) { touching.Remove(pair); continue; }
                    Host.SendToObject(trigger.gameObject, touching.Add(pair) ? "OnTriggerEnter" : "OnTriggerStay", other);
                }
        }
    }
}
