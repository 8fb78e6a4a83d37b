// Stand-in for the Unity engine's host side (UnityEngine): the members the example calls to play the
// engine's part. It registers scenes and assets, loads the first scene, steps frames, sets a frame's
// input, and reports what the physics engine would: collisions, triggers and joint breaks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Each frame lasts 1/30 s of real time.</summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Raised with the scene's name each time a scene is built.</summary>
        public static event Action<string> SceneLoaded
        {
            add { Engine.sceneLoaded += value; }
            remove { Engine.sceneLoaded -= value; }
        }

        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.quitRequested; } }

        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        /// <summary>Makes <paramref name="asset"/> answer Resources.Load(path).</summary>
        public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }

        /// <summary>Objects made inside <paramref name="make"/> are assets: no messages, not in the scene.</summary>
        public static T Asset<T>(Func<T> make)
        {
            bool saved = Engine.assetMode;
            Engine.assetMode = true;
            try { return make(); }
            finally { Engine.assetMode = saved; }
        }

        public static void DefineLayer(int layer, string name) { LayerMask.Define(layer, name); }

        /// <summary>Scene objects, active or not, named <paramref name="path"/>, or found by a path "ROOT/CHILD".</summary>
        public static GameObject[] FindAll(string path)
        {
            string[] parts = path.Split(new char[] { '/' }, 2);
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.name != parts[0]) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null) found.Add(t.gameObject);
            }
            return found.ToArray();
        }

        /// <summary>Loads the first scene at once, as the player does at start.</summary>
        public static void LoadFirstScene(string name) { Engine.LoadScene(name, false); }

        public static void Step() { Engine.Step(FrameTime); }

        /// <summary>One finger, for the next frame only.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position, Vector2 deltaPosition)
        {
            Touch t = new Touch();
            t.phase = phase;
            t.position = position;
            t.deltaPosition = deltaPosition;
            Input.frameTouches = new Touch[] { t };
        }

        /// <summary>The mouse position and buttons 0 and 1 stay until set again.</summary>
        public static void SetMouse(Vector3 position, bool button0, bool button1)
        {
            Input.mouse = position;
            Input.held[0] = button0;
            Input.held[1] = button1;
        }

        /// <summary>The key counts as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        /// <summary>Both objects get OnCollisionEnter, each with the other as collision.gameObject.</summary>
        public static void ReportCollision(Collider part, Collider other, Vector3 relativeVelocity, Vector3 impulse, Vector3 point, Vector3 normal)
        {
            Deliver(part, other, relativeVelocity, impulse, point, normal);
            Deliver(other, part, -relativeVelocity, impulse, point, -normal);
        }

        private static void Deliver(Collider self, Collider other, Vector3 relativeVelocity, Vector3 impulse, Vector3 point, Vector3 normal)
        {
            if (!self.gameObject.active) return;
            ContactPoint contact = new ContactPoint();
            contact.point = point;
            contact.normal = normal;
            contact.thisCollider = self;
            Engine.SendMessage(self.gameObject, "OnCollisionEnter", new Collision(other.gameObject, relativeVelocity, impulse, new ContactPoint[] { contact }), true);
        }

        /// <summary>Both objects get OnTriggerEnter then OnTriggerStay with the other's collider.</summary>
        public static void ReportTrigger(Collider trigger, Collider other)
        {
            foreach (string message in new string[] { "OnTriggerEnter", "OnTriggerStay" })
            {
                if (trigger.gameObject.active) Engine.SendMessage(trigger.gameObject, message, other, true);
                if (other.gameObject.active) Engine.SendMessage(other.gameObject, message, trigger, true);
            }
        }

        /// <summary>The joint's object gets OnJointBreak(force); the joint is then destroyed.</summary>
        public static void BreakJoint(Joint joint, float force)
        {
            Engine.SendMessage(joint.gameObject, "OnJointBreak", force, true);
            Object.Destroy(joint);
        }

        /// <summary>Sends OnApplicationQuit to every active behaviour.</summary>
        public static void Quit() { Engine.Broadcast("OnApplicationQuit", null, false); }
    }
}
