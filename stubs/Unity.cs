// Stand-in for Unity, its Input System and TextMeshPro, which can't run here: a plain scene of
// objects, a frame loop and the maths that the game's scripts call. It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class HideInInspectorAttribute : Attribute { }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Components are copied shallowly with MemberwiseClone, so their reference fields keep
            // pointing at the original's objects, unlike Unity, which remaps references within the
            // copied object.
            foreach (Component c in original.components) if (c is not Transform) copy.Add((Component)c.MemberwiseClone());
            return copy;
        }
    }

    public class GameObject : Object
    {
        // The loaded scene; a prefab is made outside it.
        public static List<GameObject> scene = new();
        public List<Component> components = new();
        public Transform transform;
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            transform = Add(new Transform());
            if (inScene) scene.Add(this);
        }

        public T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour b && scene.Contains(this)) b.Call("Awake");
            return component;
        }

        public T AddComponent<T>() where T : Component, new() => Add(new T());
        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => scene.Find(o => o.activeSelf && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public enum Space { World }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public void Translate(Vector3 translation, Space relativeTo) => position += translation;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal void Call(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(routine);
    }

    public record WaitForSeconds(float seconds);

    // One frame of 1/60 s: Start once, Update, LateUpdate, then the coroutines that are due.
    public static class PlayerLoop
    {
        internal static List<(IEnumerator routine, float resumeAt)> coroutines = new();

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime)));
        }

        public static void Frame()
        {
            Time.frameCount++;
            List<MonoBehaviour> behaviours = new();
            foreach (GameObject o in GameObject.scene.ToArray()) if (o.activeSelf) foreach (Component c in o.components) if (c is MonoBehaviour b) behaviours.Add(b);
            foreach (MonoBehaviour b in behaviours) if (!b.started) { b.started = true; b.Call("Start"); }
            foreach (MonoBehaviour b in behaviours) b.Call("Update");
            foreach (MonoBehaviour b in behaviours) b.Call("LateUpdate");
            // Coroutines resume after LateUpdate here, unlike Unity, which resumes yield null and
            // WaitForSeconds coroutines after Update and before LateUpdate.
            foreach (var c in coroutines.ToArray()) if (c.resumeAt <= Time.time + 0.0001f) { coroutines.Remove(c); Resume(c.routine); }
        }
    }

    public static class Time
    {
        public static int frameCount;
        /// <summary>
        /// Each frame is a fixed 1/60 s, unlike Unity, which measures each frame's real duration.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => frameCount * deltaTime;
    }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
        public static Vector3 zero => new();
        internal N.Vector3 n => new(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.n - b.n);
        public static Vector3 operator *(Vector3 a, float d) => From(a.n * d);
        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.n, b.n);

        // A critically damped spring, x'' = -w^2 x - 2w x' with w = 2 / smoothTime, solved exactly over one frame.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            float w = 2 / smoothTime, t = Time.deltaTime, decay = MathF.Exp(-w * t);
            N.Vector3 x = current.n - target.n, c = currentVelocity.n + x * w;
            currentVelocity = From((currentVelocity.n - c * (w * t)) * decay);
            return From(target.n + (x + c * t) * decay);
        }
    }

    public record struct Quaternion(N.Quaternion value)
    {
        public static Quaternion identity => new(N.Quaternion.Identity);
        public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0, 1)));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.value * b.value);
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(N.Vector3.Transform(v.n, q.value));

        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward == Vector3.zero) return identity;
            N.Vector3 f = N.Vector3.Normalize(forward.n), right = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, f)), up = N.Vector3.Cross(f, right);
            return new(N.Quaternion.CreateFromRotationMatrix(new(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }
    }

    public record struct Ray(Vector3 origin, Vector3 direction);
    public struct RaycastHit { public Vector3 point; }

    public class Camera : Component
    {
        /// <summary>
        /// The camera is found by object name here, unlike Unity, which returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.Find("Main Camera")?.GetComponent<Camera>();
        // A screen point (x, y) stands for the ground point (x, 0, y).
        public Ray ScreenPointToRay(Vector2 point) => new(transform.position, Vector3.From(N.Vector3.Normalize(new N.Vector3(point.x, 0, point.y) - transform.position.n)));
    }

    public static class Physics
    {
        // No collisions are simulated; the flat ground at height 0 is the only collider.
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * (ray.origin.y / -ray.direction.y) };
            return ray.direction.y < 0 && ray.origin.y >= 0;
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "Bullet" ? 8 : -1;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Velocity is only stored and never moves the object, unlike Unity, whose physics step
        /// moves the body by it.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
    }

    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

    // The speaker: it prints each clip that it plays.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public void Play() => Console.WriteLine("plays " + clip.name + (loop ? " (looped)" : ""));
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("plays " + clip.name);
    }

    public static class Debug { public static void Log(object message) => Console.Error.WriteLine(message); }

    public static class Random
    {
        static System.Random random = new();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// This never returns exactly the maximum, unlike Unity, whose float Range includes it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + random.NextSingle() * (maxInclusive - minInclusive);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool quitRequested;
        /// <summary>
        /// Quit only raises the flag that Main's loop checks, unlike a Unity player, which closes.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class QualitySettings { public static int vSyncCount = 1; }
    public record struct Color(float r, float g, float b) { public override string ToString() => $"RGB({r:F2}, {g:F2}, {b:F2})"; }
    public class Light : Component { public Color color; }
    public class Material : Object { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes added to the build, each a builder of its objects.
        public static Dictionary<string, Action> build = new();
        public static string activeScene;

        public static void LoadScene(string sceneName)
        {
            if (!build.TryGetValue(sceneName, out Action builder))
            {
                Console.Error.WriteLine("Scene '" + sceneName + "' is not in the build.");
                return;
            }
            // The scene is swapped at once, unlike Unity, whose LoadScene finishes loading on the
            // next frame.
            GameObject.scene.Clear();
            PlayerLoop.coroutines.Clear();
            activeScene = sceneName;
            builder();
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public record struct CallbackContext(object value)
        {
            public T ReadValue<T>() => (T)value;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component { public string text; }
}
