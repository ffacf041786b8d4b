// Stand-in for Unity's asset loading: Resources.Load (prefabs from Resources/<name>.prefab next to
// the program), WWW on file:// paths, AssetBundle (a JSON file {"assets": [<prefab>, ...]}) and
// JsonUtility, which hands on to Newtonsoft.Json. A prefab is JSON text: {"name", "active",
// "localPosition", "localScale", "components": [{"type", <fields>}], "children": [...]}. Prefabs
// are never in the scene; Instantiate copies them into it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out var prefab))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
                prefab = File.Exists(file) ? Prefab.Build(JObject.Parse(File.ReadAllText(file))) : null;
                loaded[path] = prefab;
            }
            return prefab;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    static class Prefab
    {
        internal static GameObject Build(JObject json)
        {
            var go = new GameObject((string)json["name"], false);
            go.SetActive((bool?)json["active"] ?? true);
            foreach (JObject entry in json["components"] ?? new JArray())
            {
                JsonUtility.FromJsonOverwrite(entry.ToString(), go.AddComponent(FindType((string)entry["type"])));
            }
            foreach (JObject child in json["children"] ?? new JArray())
            {
                Build(child).transform.Attach(go.transform);
            }
            go.transform.localPosition = json["localPosition"]?.ToObject<Vector3>() ?? Vector3.zero;
            go.transform.localScale = json["localScale"]?.ToObject<Vector3>() ?? Vector3.one;
            return go;
        }

        // Copies an object and its children out of the scene, with the serialized fields of each
        // component; Host.Enter then brings the copy to life.
        internal static GameObject Copy(GameObject original)
        {
            var go = new GameObject(original.name, false);
            go.SetActive(original.activeSelf);
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(copy);
                // Fields that refer to engine objects are left out by JsonUtility's rules here, so
                // the copy keeps its own defaults for them; Unity's Instantiate keeps or remaps
                // such references.
                JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(component), copy);
                if (component is Behaviour b)
                {
                    ((Behaviour)copy).enabled = b.enabled;
                }
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject).transform.Attach(go.transform);
            }
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            return go;
        }

        // A class of the scripts or of the stand-ins, by name.
        static Type FindType(string name)
        {
            var stubs = typeof(Object).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == stubs || a.GetReferencedAssemblies().Any(r => r.Name == stubs.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
                ?? throw new ArgumentException("no component class named " + name);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityFields() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        // Unity's rules: public fields and [SerializeField] fields, no properties, no references to
        // engine objects, and a null string written as "".
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                            && !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                if (property.PropertyType == typeof(string))
                {
                    property.ValueProvider = new EmptyForNull(property.ValueProvider);
                }
                return property;
            }
        }

        class EmptyForNull : IValueProvider
        {
            readonly IValueProvider inner;

            public EmptyForNull(IValueProvider inner)
            {
                this.inner = inner;
            }

            public object GetValue(object target) => inner.GetValue(target) ?? "";

            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }
    }

    public class WWW
    {
        readonly string path;
        readonly byte[] bytes;
        AssetBundle bundle;

        /// <summary>
        /// The file is read here, at construction, so the result is ready at once, unlike Unity's
        /// WWW, which loads in the background until isDone; a failed read leaves its message in
        /// error and bytes null.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; }

        public string error { get; }

        // Null when the file is not a bundle.
        public AssetBundle assetBundle => bundle ?? (bundle = AssetBundle.Read(bytes));

        /// <summary>
        /// This stub makes a clip named after the file without reading the file, even if the read
        /// failed; Unity's clip holds the decoded audio.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD) => new AudioClip(Path.GetFileName(path));
    }

    public class AssetBundle : Object
    {
        readonly List<GameObject> assets;

        AssetBundle(List<GameObject> assets)
        {
            this.assets = assets;
        }

        internal static AssetBundle Read(byte[] bytes)
        {
            try
            {
                return JObject.Parse(Encoding.UTF8.GetString(bytes))["assets"] is JArray list
                    ? new AssetBundle(list.Select(a => Prefab.Build((JObject)a)).ToList())
                    : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(assets.FirstOrDefault(a => a.name == name));

        // What was loaded stays usable; the bundle itself gives nothing more.
        public void Unload(bool unloadAllLoadedObjects) => assets.Clear();
    }

    public class AssetBundleRequest
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; }
    }
}
