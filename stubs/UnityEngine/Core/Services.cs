// Stand-in for UnityEngine's PlayerPrefs, Resources, Debug, Application, Screen and SystemInfo (headless, file and console based).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }

    public enum ThreadPriority
    {
        BelowNormal = 1,
        High = 4
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[Warning] " + Text(message));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Console.WriteLine("[Warning] " + string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + Text(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Console.WriteLine("[Error] " + string.Format(format, args));
        }

        internal static void LogException(Exception exception)
        {
            Console.WriteLine("[Error] " + exception);
            if (EngineHost.onException != null)
                EngineHost.onException(exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            // Always Android in this stub, whatever the host machine, while Unity reports the
            // platform the player actually runs on.
            get { return RuntimePlatform.Android; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string identifier
        {
            get { return "com.headless.game"; }
        }

        public static string dataPath
        {
            // The process's current working directory, not the game's data folder that Unity
            // returns.
            get { return Directory.GetCurrentDirectory(); }
        }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>
        /// Quit only logs and sets EngineHost's quitRequested flag here, where Unity closes the
        /// player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.quitRequested = true;
        }

        /// <summary>
        /// Only logs the address, while Unity opens it in the system's default handler, such as a
        /// browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size of 1080 by 1920, unlike Unity, which reports the current screen
        /// resolution.
        /// </summary>
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        // The setting DEVICE_ID names the device, so runs with other ids on one backend file are other players.
        public static string deviceUniqueIdentifier
        {
            get { return System.Environment.GetEnvironmentVariable("DEVICE_ID") ?? "headless-device-0000000000000001"; }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        // Each device keeps its own prefs: PlayerPrefs.json, or PlayerPrefs.DEVICE_ID.json with the DEVICE_ID setting.
        static string FileName
        {
            get
            {
                string device = System.Environment.GetEnvironmentVariable("DEVICE_ID");
                return device == null ? "PlayerPrefs.json" : "PlayerPrefs." + device + ".json";
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FileName))
                {
                    JObject o = JObject.Parse(File.ReadAllText(FileName));
                    foreach (JProperty p in o.Properties())
                    {
                        if (p.Value.Type == JTokenType.Integer)
                            values[p.Name] = (int)p.Value;
                        else if (p.Value.Type == JTokenType.Float)
                            values[p.Name] = (float)p.Value;
                        else
                            values[p.Name] = (string)p.Value;
                    }
                }
                return values;
            }
        }

        internal static void ClearCache()
        {
            values = null;
        }

        static void Write()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, object> kv in Values)
                o[kv.Key] = JToken.FromObject(kv.Value);
            File.WriteAllText(FileName, o.ToString());
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set rewrites the whole JSON file at once, where Unity keeps changes in memory
            // until PlayerPrefs.Save or a normal quit writes them to disk.
            Write();
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        public static int GetInt(string key)
        {
            return Get(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key)
        {
            return Get(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key)
        {
            return Get(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache()
        {
            cache.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>
        /// Empty body: the asset stays loaded and cached here, while Unity unloads its data from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        /// <summary>
        /// Searches only the GameObjects EngineHost lists and their components, inactive ones
        /// included. Unity's version also returns loaded assets such as ScriptableObjects,
        /// materials and prefabs.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.LiveGameObjects())
            {
                if (go is T)
                    found.Add((T)(Object)go);
                foreach (Component c in go.components)
                    if (c is T)
                        found.Add((T)(Object)c);
            }
            return found.ToArray();
        }

        internal static Object Load(string path, Type type)
        {
            Object registered;
            if (EngineHost.resources.TryGetValue(path, out registered))
            {
                if (type.IsInstanceOfType(registered))
                    return registered;
                GameObject go = registered as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(type))
                    return go.FindComponent(type);
                return null;
            }
            string key = type.FullName + "|" + path;
            Object asset;
            if (cache.TryGetValue(key, out asset) && !Object.IsNull(asset))
                return asset;
            asset = LoadFile(path, type);
            if (asset != null)
                cache[key] = asset;
            return asset;
        }

        static Object LoadFile(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string assetName = Path.GetFileName(path);
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                // Only .bytes, .txt and .json are tried, in that order, so a path with both a .txt
                // and a .json file loads the .txt. Unity accepts more text extensions, such as
                // .xml, .csv and .html.
                foreach (string ext in new[] { ".bytes", ".txt", ".json" })
                    if (File.Exists(file + ext))
                        return new TextAsset(File.ReadAllBytes(file + ext)) { name = assetName };
                return null;
            }
            if (File.Exists(file + ".json") && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && !type.IsAbstract)
            {
                object o = Cloner.CreateRaw(type);
                ((Object)o).name = assetName;
                using (JsonTextReader reader = new JsonTextReader(new StringReader(File.ReadAllText(file + ".json"))))
                    Serializer.Populate(reader, o);
                if (o is ScriptableObject)
                    ScriptableObject.Awaken((ScriptableObject)o);
                return (Object)o;
            }
            if (File.Exists(file + ".json") && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                GameObject prefab;
                EngineHost.wakeSuspended++;
                try
                {
                    prefab = BuildPrefab(JObject.Parse(File.ReadAllText(file + ".json")), null);
                }
                finally
                {
                    EngineHost.wakeSuspended--;
                }
                EngineHost.RegisterResource(path, prefab);
                return type == typeof(GameObject) ? prefab : prefab.FindComponent(type);
            }
            if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)
                && (File.Exists(file + ".png") || type.Name == "Sprite" || type.Name == "Texture2D"))
            {
                // A bare instance named by the path is returned for a Sprite or Texture2D even
                // when no file exists, or for any other non-abstract class with a matching .png.
                // No image data is read, where Unity loads the real image.
                Object placeholder = (Object)Cloner.CreateRaw(type);
                placeholder.name = path;
                return placeholder;
            }
            return null;
        }

        // A prefab as JSON: {"name", "components": [{"$type": class, serialized fields...}], "children": [same]}.
        static GameObject BuildPrefab(JObject data, Transform parent)
        {
            GameObject go = new GameObject((string)data["name"]);
            if (parent != null)
                go.transform.SetParent(parent, false);
            foreach (JObject fields in data["components"] ?? new JArray())
            {
                Type type = UnityObjectConverter.FindType((string)fields["$type"]);
                fields.Remove("$type");
                Component component = go.FindComponent(type) ?? go.AddComponent(type);
                using (JsonReader reader = fields.CreateReader())
                    Serializer.Populate(reader, component);
            }
            foreach (JObject child in data["children"] ?? new JArray())
                BuildPrefab(child, go.transform);
            return go;
        }

        static JsonSerializer serializer;

        static JsonSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings
                    {
                        ContractResolver = new UnityContractResolver(),
                        ObjectCreationHandling = ObjectCreationHandling.Replace,
                        TypeNameHandling = TypeNameHandling.Auto,
                        SerializationBinder = new UnityObjectConverter.ClassNameBinder()
                    };
                    settings.Converters.Add(new UnityObjectConverter());
                    serializer = JsonSerializer.Create(settings);
                }
                return serializer;
            }
        }

        // Fields as Unity serializes them (public or [SerializeField]); "name" of an asset sets Object.name.
        class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return new List<MemberInfo>(Cloner.SerializedFields(objectType));
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                IList<JsonProperty> props = base.CreateProperties(type, memberSerialization);
                if (typeof(Object).IsAssignableFrom(type) && !HasName(props))
                {
                    props.Add(new JsonProperty
                    {
                        PropertyName = "name",
                        UnderlyingName = "name",
                        PropertyType = typeof(string),
                        DeclaringType = type,
                        ValueProvider = new NameProvider(),
                        Readable = true,
                        Writable = true
                    });
                }
                return props;
            }
        }

        static bool HasName(IList<JsonProperty> props)
        {
            foreach (JsonProperty p in props)
                if (p.PropertyName == "name")
                    return true;
            return false;
        }

        class NameProvider : IValueProvider
        {
            public void SetValue(object target, object value)
            {
                ((Object)target).name = (string)value;
            }

            public object GetValue(object target)
            {
                return ((Object)target).name;
            }
        }

        // A string is a resource path; an object is an inline asset ("$type": class name picks a subclass).
        class UnityObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                if (reader.TokenType == JsonToken.String)
                {
                    Object o = Load((string)reader.Value, objectType);
                    if (o == null)
                        Debug.LogWarning("Resources: no asset '" + reader.Value + "' of type " + objectType.Name);
                    return o;
                }
                JObject jo = JObject.Load(reader);
                Type type = objectType;
                JToken typeName;
                if (jo.TryGetValue("$type", out typeName))
                {
                    jo.Remove("$type");
                    type = FindType((string)typeName) ?? objectType;
                }
                object result = Cloner.CreateRaw(type);
                using (JsonReader sub = jo.CreateReader())
                    serializer.Populate(sub, result);
                if (result is ScriptableObject)
                    ScriptableObject.Awaken((ScriptableObject)result);
                return result;
            }

            // "$type" on an inline plain [Serializable] object (a Block of a BlockSet) names its class.
            internal class ClassNameBinder : DefaultSerializationBinder
            {
                public override Type BindToType(string assemblyName, string typeName)
                {
                    return FindType(typeName) ?? base.BindToType(assemblyName, typeName);
                }
            }

            internal static Type FindType(string name)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    foreach (Type t in a.GetTypes())
                        if (t.FullName == name || t.Name == name)
                            return t;
                return null;
            }
        }
    }
}
