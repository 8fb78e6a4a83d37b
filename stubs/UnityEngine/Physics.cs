// Stand-in for the Unity engine's physics (UnityEngine): a query engine with no simulation. Box
// colliders answer ray and line casts and bounds; rigidbodies keep velocities that forces change;
// collisions, triggers and joint breaks are reported by the host (Host.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> names = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }
        };

        public int value;

        internal static void Define(int layer, string name) { names[name] = layer; }

        /// <summary>-1 for a name no layer has.</summary>
        public static int NameToLayer(string layerName)
        {
            int layer;
            return names.TryGetValue(layerName, out layer) ? layer : -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { LayerMask m; m.value = value; return m; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
    }

    public class Collision
    {
        internal Collision(GameObject other, Vector3 relativeVelocity, Vector3 impactForceSum, ContactPoint[] contacts)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
            this.impactForceSum = impactForceSum;
            this.contacts = contacts;
        }

        public GameObject gameObject { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        public Vector3 impactForceSum { get; private set; }
        public ContactPoint[] contacts { get; private set; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public PhysicMaterial material;

        public abstract Bounds bounds { get; }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        internal abstract bool Raycast(Ray ray, out RaycastHit hit, float maxDistance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 e = size * 0.5f, lo = Vector3.one * float.MaxValue, hi = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
                    for (int k = 0; k < 3; k++) { lo[k] = Math.Min(lo[k], p[k]); hi[k] = Math.Max(hi[k], p[k]); }
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        /// <summary>Slab test in the box's own space; a ray starting inside the box does not hit it.</summary>
        internal override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
            float enter = float.MinValue, exit = float.MaxValue;
            int axis = 0;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(d[k]) < 1E-09f)
                {
                    if (o[k] < lo[k] || o[k] > hi[k]) return false;
                    continue;
                }
                float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > enter) { enter = t1; axis = k; }
                exit = Math.Min(exit, t2);
            }
            if (enter > exit || enter < 0f || enter > maxDistance) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            hit.point = ray.GetPoint(enter);
            hit.normal = transform.localToWorldMatrix.MultiplyVector(n).normalized;
            hit.distance = enter;
            hit.collider = this;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        /// <summary>Changes the velocity as one physics step of 1/50 s would.</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            // The step is fixed at 0.02 s, Unity's default fixed time step, whatever the project
            // sets, and the velocity changes at this call, while Unity applies the force during
            // the next physics step; a Force of 10 on a mass of 2 adds 0.1 to the velocity here.
            const float step = 0.02f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (step / mass); break;
                case ForceMode.Acceleration: velocity += force * step; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }

        /// <summary>Pushes away from the point, fading to nothing at the radius; a radius of 0 or less does not fade.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            // Distance is taken from the transform's position, where Unity measures to the nearest
            // point of the body's colliders, and no spin is added as Unity can.
            Vector3 away = transform.position - from;
            float distance = away.magnitude;
            float falloff = 1f;
            if (explosionRadius > 0f)
            {
                if (distance > explosionRadius) return;
                falloff = 1f - distance / explosionRadius;
            }
            Vector3 direction = distance > 1E-05f ? away / distance : Vector3.up;
            AddForce(direction * (explosionForce * falloff), mode);
        }
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public struct JointLimits { }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 axis = Vector3.right;
        public float breakForce = float.PositiveInfinity;
        public float breakTorque = float.PositiveInfinity;
    }

    public class FixedJoint : Joint { }

    public class CharacterJoint : Joint
    {
        public Vector3 swingAxis = Vector3.up;
        public SoftJointLimit lowTwistLimit;
        public SoftJointLimit highTwistLimit;
        public SoftJointLimit swing1Limit;
        public SoftJointLimit swing2Limit;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray, float.PositiveInfinity, ~(1 << 2), out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(new Ray(origin, direction), distance, layerMask, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Cast(new Ray(start, end - start), (end - start).magnitude, layerMask, out hitInfo);
        }

        /// <summary>The nearest enabled box collider of an active object on a layer in the mask.</summary>
        private static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.active || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    RaycastHit hit;
                    if (c.enabled && c.Raycast(ray, out hit, maxDistance) && (!any || hit.distance < hitInfo.distance))
                    {
                        hitInfo = hit;
                        any = true;
                    }
                }
            }
            return any;
        }
    }
}
