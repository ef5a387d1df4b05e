// Stand-in for the Unity engine (namespace UnityEngine), which is the host and is not rebuilt here:
// only the members the game's scripts call, plainly, plus Engine.RunFrame, which plays the frame loop.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        private bool mDestroyed;

        public string name { get; set; }

        public static void Destroy(Object inObject)
        {
            if (inObject != null)
            {
                inObject.OnDestroyed();
            }
        }

        public static void DontDestroyOnLoad(Object inObject)
        {
            // No scene is ever unloaded here, so there is nothing to keep.
        }

        internal virtual void OnDestroyed()
        {
            mDestroyed = true;
        }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object inA, Object inB)
        {
            bool aIsNull = (object)inA == null || inA.mDestroyed;
            bool bIsNull = (object)inB == null || inB.mDestroyed;
            return (aIsNull || bIsNull) ? aIsNull && bIsNull : ReferenceEquals(inA, inB);
        }

        public static bool operator !=(Object inA, Object inB)
        {
            return !(inA == inB);
        }

        public override bool Equals(object inOther)
        {
            return base.Equals(inOther);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        public bool isStatic;
        private List<Component> mComponents = new List<Component>();

        public GameObject(string inName)
        {
            name = inName;
        }

        /// <summary>
        /// Adds the components named by [RequireComponent] first, then runs Awake at once.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type inType)
        {
            foreach (RequireComponent required in inType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (mComponents.Find(inComponent => required.mType.IsInstanceOfType(inComponent)) == null)
                {
                    AddComponent(required.mType);
                }
            }

            Component component = (Component)Activator.CreateInstance(inType);
            component.gameObject = this;
            component.name = name;
            mComponents.Add(component);
            if (component is MonoBehaviour)
            {
                Engine.mBehaviours.Add((MonoBehaviour)component);
                ((MonoBehaviour)component).Send("Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)mComponents.Find(inComponent => inComponent is T && inComponent != null);
        }

        internal override void OnDestroyed()
        {
            foreach (Component component in mComponents.ToArray())
            {
                Destroy(component);
            }
            base.OnDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool mStarted;

        /// <summary>
        /// Calls the named message if the script has one; an exception is logged and play goes on.
        /// </summary>
        internal void Send(string inMessage)
        {
            MethodInfo method = GetType().GetMethod(inMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal override void OnDestroyed()
        {
            if (this != null)
            {
                base.OnDestroyed();
                Engine.mBehaviours.Remove(this);
                Send("OnDestroy");
            }
        }
    }

    /// <summary>
    /// The host's frame loop, which the example and the tests drive.
    /// </summary>
    public static class Engine
    {
        internal static List<MonoBehaviour> mBehaviours = new List<MonoBehaviour>();

        /// <summary>
        /// Start for each live script not yet started, then Update for each, then the frame count moves on.
        /// </summary>
        public static void RunFrame()
        {
            MonoBehaviour[] behaviours = mBehaviours.ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.mStarted && behaviour != null)
                {
                    behaviour.mStarted = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour != null)
                {
                    behaviour.Send("Update");
                }
            }
            Time.frameCount++;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type mType;

        public RequireComponent(Type inType)
        {
            mType = inType;
        }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string inTooltip)
        {
        }
    }

    public static class Time
    {
        public static int captureFramerate;
        public static int frameCount;
    }

    public static class Application
    {
        public static bool isEditor;
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelneRa");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// The renderer isn't rebuilt, so each shot is a blank 1x1 PNG.
        /// </summary>
        public static void CaptureScreenshot(string inPath)
        {
            File.WriteAllBytes(inPath, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
        }
    }

    public static class Debug
    {
        public static void Log(object inMessage)
        {
            Console.WriteLine(inMessage);
        }

        public static void LogWarning(object inMessage)
        {
            Console.Error.WriteLine("Warning: " + inMessage);
        }

        public static void LogError(object inMessage)
        {
            Console.Error.WriteLine("Error: " + inMessage);
        }

        public static void LogException(Exception inException)
        {
            Console.Error.WriteLine("Exception: " + inException);
        }
    }

    public static class Random
    {
        private static System.Random mRandom = new System.Random();

        public static int Range(int inMin, int inMax)
        {
            return mRandom.Next(inMin, inMax);
        }
    }

    /// <summary>
    /// Reads file:// URLs and fetches http(s):// ones off the main thread. When SELNERA_WWW_REDIRECT
    /// is set, a request for any host but this machine goes there instead, with its path and query.
    /// </summary>
    public class WWW
    {
        private static HttpClient mClient = new HttpClient();
        private Task<byte[]> mTask;
        private AssetBundle mAssetBundle;

        public WWW(string inUrl)
        {
            url = inUrl;
            if (inUrl.StartsWith("file://"))
            {
                mTask = Task.Run(() => File.ReadAllBytes("/" + inUrl.Substring(7).TrimStart('/')));
            }
            else
            {
                Uri uri = new Uri(inUrl);
                string redirect = Environment.GetEnvironmentVariable("SELNERA_WWW_REDIRECT");
                mTask = mClient.GetByteArrayAsync(string.IsNullOrEmpty(redirect) || uri.IsLoopback ? inUrl : redirect.TrimEnd('/') + uri.PathAndQuery);
            }
        }

        public string url { get; private set; }
        public bool isDone { get { return mTask.IsCompleted; } }
        public string error { get { return isDone && !mTask.IsCompletedSuccessfully ? (mTask.Exception?.InnerException.Message ?? "Timed out") : null; } }
        public byte[] bytes { get { return mTask.IsCompletedSuccessfully ? mTask.Result : null; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return new Texture2D(bytes); } }

        /// <summary>
        /// Null unless the data begins with the bundle signature "UnityFS".
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (mAssetBundle == null && bytes != null && bytes.AsSpan().StartsWith("UnityFS"u8))
                {
                    mAssetBundle = new AssetBundle();
                }
                return mAssetBundle;
            }
        }
    }

    public class AssetBundle : Object
    {
        private Object mLoaded;

        public Object LoadAsset(string inName)
        {
            mLoaded = inName == "AssetBundleManifest" ? new AssetBundleManifest() : null;
            return mLoaded;
        }

        /// <summary>
        /// Frees the bundle; with true, what was loaded from it goes too.
        /// </summary>
        public void Unload(bool inUnloadAllLoadedObjects)
        {
            if (inUnloadAllLoadedObjects)
            {
                Destroy(mLoaded);
            }
            Destroy(this);
        }
    }

    public class AssetBundleManifest : Object
    {
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        /// <summary>
        /// The size is read from a PNG header; other data gives 0 by 0.
        /// </summary>
        internal Texture2D(byte[] inBytes)
        {
            if (inBytes.Length >= 24 && Encoding.ASCII.GetString(inBytes, 12, 4) == "IHDR")
            {
                width = BinaryPrimitives.ReadInt32BigEndian(inBytes.AsSpan(16));
                height = BinaryPrimitives.ReadInt32BigEndian(inBytes.AsSpan(20));
            }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// A new T filled from Resources/{inPath}.json beside the program (its public fields), or null.
        /// </summary>
        public static T Load<T>(string inPath) where T : Object
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", inPath + ".json");
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true }) : null;
        }
    }

    /// <summary>
    /// Keeps the values in one file under the persistent data path.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> mValues;

        private static string pPath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, int> pValues
        {
            get
            {
                if (mValues == null)
                {
                    mValues = File.Exists(pPath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(pPath)) : new Dictionary<string, int>();
                }
                return mValues;
            }
        }

        public static int GetInt(string inKey, int inDefault = 0)
        {
            int value;
            return pValues.TryGetValue(inKey, out value) ? value : inDefault;
        }

        public static void SetInt(string inKey, int inValue)
        {
            pValues[inKey] = inValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(pPath, JsonSerializer.Serialize(pValues));
        }
    }
}
