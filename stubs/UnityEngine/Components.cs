// Stand-in for Unity's built-in components: Camera with ScreenPointToRay, Physics.Raycast against
// box colliders, Animator, Renderer and Material, and AudioSource, which reports what it plays as
// a Debug.Log line, as a person would hear it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Here the value is fixed at 60 and read-only; in Unity a camera starts at 60, but the
        /// value can be set.
        /// </summary>
        public float fieldOfView => 60;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// This gives the first enabled camera on an active object, with no tag check, whereas
        /// Unity's Camera.main wants the MainCamera tag.
        /// </summary>
        public static Camera main =>
            Host.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView / 2 * Mathf.Deg2Rad);
            float dx = (2 * position.x / Screen.width - 1) * tan * aspect;
            float dy = (2 * position.y / Screen.height - 1) * tan;
            return new Ray(transform.position, transform.forward + transform.right * dx + transform.up * dy);
        }
    }

    // center and size are in the object's local space.
    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }

        public float distance { get; internal set; }
    }

    public static class Physics
    {
        // The nearest box collider on an active object that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            foreach (var box in Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()))
            {
                var local = box.transform;
                var origin = local.InverseTransformPoint(ray.origin);
                var direction = local.InverseTransformVector(ray.direction);
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float low = box.center[i] - box.size[i] / 2, high = box.center[i] + box.size[i] / 2;
                    if (Math.Abs(direction[i]) < 1e-9f)
                    {
                        far = origin[i] < low || origin[i] > high ? -1 : far;
                        continue;
                    }
                    float t1 = (low - origin[i]) / direction[i], t2 = (high - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && (hitInfo.transform == null || near < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { transform = local, distance = near };
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
    }

    public class Material : Object
    {
        public int renderQueue { get; set; } = 2000;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public Material[] materials { get; set; } = { new Material() };
    }

    public class MeshRenderer : Renderer { }

    public class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("AudioSource: playing " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log("AudioSource: stopped " + clip?.name);
        }
    }

    // The phone app: Call prints the method's name and its argument on standard output.
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) => Console.WriteLine(methodName + " " + string.Join(" ", args));
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        /// <summary>
        /// This stub ignores fieldName and makes a new object, whereas Unity reads the static Java
        /// field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new() => new T();
    }
}
