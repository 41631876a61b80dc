// Stand-in for the game engine (not the engine itself): plain physics. Rigidbodies integrate forces and
// move their transforms each fixed step; joints hold their bodies at a fixed offset. No gravity and no
// collision detection: the host reports contacts through SendMessage.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112,
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }   // radians per second
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        Vector3 accel, angAccel;   // applied over the next step
        Vector3? moveTo;

        // Force acts over the next fixed step; Impulse at once.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) accel += force / mass;
            else velocity += force / mass;
        }

        // Inertia is taken to be the mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) angAccel += torque / mass;
            else angularVelocity += torque / mass;
        }

        public void MovePosition(Vector3 position) { moveTo = position; }

        internal override void ResetCopy() { accel = angAccel = Vector3.zero; moveTo = null; }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                if (moveTo.HasValue) transform.position = moveTo.Value;
                ResetCopy();
                return;
            }
            Vector3 v = (velocity + accel * dt) * Math.Max(0f, 1f - drag * dt);
            Vector3 w = (angularVelocity + angAccel * dt) * Math.Max(0f, 1f - angularDrag * dt);
            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if (freezeRotation || (c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if (freezeRotation || (c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if (freezeRotation || (c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            velocity = v;
            angularVelocity = w;
            transform.position = (moveTo ?? transform.position) + v * dt;
            if (w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
            ResetCopy();
        }
    }

    public struct JointMotor
    {
        public float force;
        public float targetVelocity;   // degrees per second
    }

    // Keeps its body at the world offset from connectedBody it had at the joint's first step.
    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public float breakForce { get; set; } = float.PositiveInfinity;
        public Vector3 axis { get; set; } = Vector3.right;

        bool captured, broken;
        Vector3 offset;

        internal override void ResetCopy() { captured = broken = false; }

        // Before the bodies move: the offset is taken at the joint's first step.
        internal void Capture()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (captured || broken || body is null || body.isKinematic) return;
            captured = true;
            offset = connectedBody != null ? body.position - connectedBody.position : body.position;
        }

        // After the bodies move.
        internal void Step()
        {
            if (broken) return;
            Rigidbody body = GetComponent<Rigidbody>();
            if (body is null) return;
            // The joint breaks only when breakForce is zero or below, whatever force acts on it,
            // while Unity breaks it once the force needed to hold it exceeds breakForce.
            if (breakForce <= 0) { broken = true; Destroy(this); return; }
            if (body.isKinematic) return;
            Capture();
            bool connected = connectedBody != null;
            body.position = connected ? connectedBody.position + offset : offset;
            body.velocity = connected ? connectedBody.velocity : Vector3.zero;
            Drive(body);
        }

        internal virtual void Drive(Rigidbody body) { }
    }

    public class FixedJoint : Joint { }

    public class HingeJoint : Joint
    {
        public JointMotor motor { get; set; }
        public bool useMotor { get; set; }

        // The motor sets the spin about the hinge's world axis.
        internal override void Drive(Rigidbody body)
        {
            if (!useMotor) return;
            Vector3 a = body.transform.TransformDirection(axis).normalized, w = body.angularVelocity;
            // motor.force plays no part here, so the spin about the axis jumps straight to
            // targetVelocity, whereas Unity's motor can use at most that force to reach the
            // target.
            body.angularVelocity = w - a * Vector3.Dot(w, a) + a * (motor.targetVelocity * Mathf.Deg2Rad);
        }
    }

    internal static class PhysicsWorld
    {
        internal static void Step(float dt)
        {
            GameObject[] live = EngineHost.objects.Where(g => !g.held && g.activeInHierarchy).ToArray();
            foreach (GameObject g in live)
                foreach (Joint j in g.components.OfType<Joint>().ToArray()) j.Capture();
            foreach (GameObject g in live)
                foreach (Rigidbody rb in g.components.OfType<Rigidbody>().ToArray()) rb.Step(dt);
            foreach (GameObject g in live)
                foreach (Joint j in g.components.OfType<Joint>().ToArray()) j.Step();
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider { }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider { }

    // A contact, as the host reports it (SendMessage("OnCollisionEnter", collision)).
    public class Collision
    {
        public Collision(Collider other, Vector3 relativeVelocity = default)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Vector3 relativeVelocity { get; }
    }
}
