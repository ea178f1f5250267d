// Stand-in for the Unity engine, which does not run here: the objects, messages, coroutines, math
// and assets that the game's scripts call, and EngineHost, which plays the player loop for a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Destroys at once, whereas Unity's Destroy waits until the end of the current frame, so
        /// the object would still count as alive for the rest of that frame there.
        /// </summary>
        public static void Destroy(Object obj)
        {
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            // No OnDisable or OnDestroy message reaches the destroyed behaviours here, unlike
            // Unity.
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyImmediate(child.gameObject);
                }
                go.components.ForEach(c => c.destroyed = true);
                EngineHost.objects.Remove(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineHost.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Copies the whole GameObject tree of the original with its components; references inside
        /// the copy point into the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, copies);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.ContainsKey(value))
                        {
                            field.SetValue(component, copies[value]);
                        }
                        else if (field.GetValue(component) is Object[] array)
                        {
                            Array mapped = Array.CreateInstance(field.FieldType.GetElementType(), array.Length);
                            for (int i = 0; i < array.Length; i++)
                            {
                                mapped.SetValue(array[i] != null && copies.ContainsKey(array[i]) ? copies[array[i]] : array[i], i);
                            }
                            field.SetValue(component, mapped);
                        }
                    }
                }
            }
            // The rotation argument is ignored and the copy keeps the original's name, whereas
            // Unity applies the rotation and appends (Clone) to the name.
            copy.transform.position = position;
            return copies[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = (GameObject)source.MemberwiseClone();
            copies[source] = copy;
            copy.components = new List<Component>();
            foreach (Component component in source.components)
            {
                // Cloned behaviours get no Awake here, while Unity sends Awake to those of an
                // active copy during Instantiate. Fields that are not Objects, such as lists, stay
                // shared with the original instead of being copied as Unity copies serialized
                // data.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.started = false;
                }
                copies[component] = clone;
                copy.components.Add(clone);
            }
            copy.transform = (Transform)copies[source.transform];
            copy.transform.parentTransform = null;
            copy.transform.children = new List<Transform>();
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            EngineHost.objects.Add(copy);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public int layer;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every new GameObject gets a RectTransform here, whereas Unity gives a plain
            // Transform.
            transform = AddComponent<RectTransform>();
            EngineHost.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity would also send OnEnable or OnDisable to the object's
            // behaviours, and Awake on first activation.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Sends Awake to a new MonoBehaviour at once, as the engine does.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.name = name;
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // Unity sends Awake here only when the GameObject is active in the hierarchy, and
                // then OnEnable too; this stub always sends Awake and never OnEnable.
                EngineHost.Send(behaviour, "Awake");
            }
            return component;
        }

        public void SendMessage(string methodName)
        {
            // A method no behaviour has is silently skipped, whereas Unity's SendMessage logs an
            // error by default when there is no receiver.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                EngineHost.Send(behaviour, methodName);
            }
        }

        /// <summary>
        /// Finds an active object by its path of names from the root, such as "Canvas/Tutorial/Step".
        /// </summary>
        public static GameObject Find(string path)
        {
            // A name without slashes matches only root objects here, whereas Unity's Find searches
            // the whole hierarchy for that name.
            string[] names = path.Split('/');
            GameObject found = EngineHost.objects.FirstOrDefault(go => go.transform.parent == null && go.name == names[0]);
            for (int i = 1; found != null && i < names.Length; i++)
            {
                found = found.transform.children.Select(t => t.gameObject).FirstOrDefault(go => go.name == names[i]);
            }
            return found != null && found.activeInHierarchy ? found : null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, whereas Unity's GetComponentInChildren skips
            // inactive objects unless asked to include them.
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield now, then on the frames that it waits for.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this };
            coroutine.stack.Push(routine);
            EngineHost.Advance(coroutine);
            if (!coroutine.done)
            {
                EngineHost.coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
            EngineHost.coroutines.Remove(coroutine);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// The position in the world, taking the parents' positions only (no rotation or scale).
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector3 anchoredPosition3D;
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> keepWaiting;
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A web request, made at once over HttpClient: GET a url, or POST a form to it.
    /// </summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        public string text;
        public string error;

        public WWW(string url, WWWForm form = null)
        {
            try
            {
                HttpResponseMessage response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException?.Message ?? e.Message;
            }
        }
    }

    public class WWWForm
    {
        internal Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, int value)
        {
            fields[fieldName] = value.ToString();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public fields and public properties are serialized but private [SerializeField] fields
        /// are not, whereas Unity's JsonUtility ignores properties and includes [SerializeField]
        /// fields.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder for the game's files; the host sets it.
        /// </summary>
        public static string persistentDataPath;
    }

    public static class Resources
    {
        /// <summary>
        /// The assets by path, filled by the host. A prefab is an inactive GameObject.
        /// </summary>
        public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path, Type type)
        {
            assets.TryGetValue(path, out Object asset);
            if (asset is GameObject prefab && type != typeof(GameObject))
            {
                return prefab.GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
        public static int RoundToInt(float value) { return (int)Math.Round(value); }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color green { get { return new Color(0, 1, 0); } }
    }

    public struct Rect
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
        public Texture texture;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class AudioClip : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// A plain field here, whereas Unity's material getter hands back a per-renderer copy of
        /// the shared material.
        /// </summary>
        public Material material = new Material();
    }

    public class SkinnedMeshRenderer : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>
        /// The parameters set so far; a trigger stays true once set.
        /// </summary>
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        /// <summary>
        /// Every clip this source played, in order.
        /// </summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            // Only records the clip; volume and loop have no effect, and PlayOneShot ignores
            // volumeScale.
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            played.Add(oneShot);
        }
    }

    /// <summary>
    /// The host's side of the engine: the scene's objects, the player loop and the scene file's
    /// serialized references.
    /// </summary>
    public static class EngineHost
    {
        public const float frameTime = 1f / 60f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();

        public static int runningCoroutines
        {
            get { return coroutines.Count; }
        }

        /// <summary>
        /// One frame: Start for behaviours new to the loop, Update for each enabled and active
        /// one, then the coroutines whose wait is over.
        /// </summary>
        public static void Step()
        {
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            MonoBehaviour[] behaviours = objects.ToArray().SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy))
            {
                Send(behaviour, "Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // A routine ends here only when its owner is destroyed or it is stopped, whereas
                // Unity also stops a behaviour's coroutines when its GameObject is deactivated.
                if (coroutine.done || !coroutine.owner)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.keepWaiting == null || !coroutine.keepWaiting())
                {
                    Advance(coroutine);
                }
            }
        }

        /// <summary>
        /// Ends every object and routine, the assets and the loaded scene's name.
        /// </summary>
        public static void Reset()
        {
            objects.ToList().ForEach(Object.DestroyImmediate);
            coroutines.Clear();
            Resources.assets.Clear();
            SceneManagement.SceneManager.loadedScene = null;
            Time.time = 0f;
        }

        /// <summary>
        /// Gives each empty serialized reference of the target a new object, as a loaded scene
        /// would: a child GameObject for objects and components (filled in turn), a new asset or
        /// serializable class otherwise. Arrays and lists are left to the host.
        /// </summary>
        public static void Fill(object target, Transform parent)
        {
            for (Type type = target.GetType(); type != null && type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type fieldType = field.FieldType;
                    if (field.GetValue(target) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || fieldType.IsAbstract || fieldType.IsArray)
                    {
                        continue;
                    }
                    object value = null;
                    if (fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType))
                    {
                        GameObject go = new GameObject(field.Name);
                        go.transform.SetParent(parent, false);
                        value = typeof(Transform).IsAssignableFrom(fieldType) ? go.transform : fieldType == typeof(GameObject) ? go : go.AddComponent(fieldType);
                        if (value is MonoBehaviour behaviour)
                        {
                            Fill(behaviour, go.transform);
                        }
                    }
                    else if (typeof(Object).IsAssignableFrom(fieldType) || (fieldType.IsDefined(typeof(SerializableAttribute), false) && fieldType.IsClass && fieldType.Namespace == null))
                    {
                        value = Activator.CreateInstance(fieldType);
                        if (value is Object asset)
                        {
                            asset.name = field.Name;
                        }
                        else
                        {
                            Fill(value, parent);
                        }
                    }
                    field.SetValue(target, value);
                }
            }
        }

        public static void Fill(Component component)
        {
            Fill(component, component.transform);
        }

        internal static void Send(MonoBehaviour behaviour, string message)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(behaviour, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Runs a coroutine to its next wait: a frame for null, game time for WaitForSeconds, the
        /// end of a Coroutine, or a nested IEnumerator run in place.
        /// </summary>
        internal static void Advance(Coroutine coroutine)
        {
            coroutine.keepWaiting = null;
            while (coroutine.stack.Count > 0)
            {
                IEnumerator routine = coroutine.stack.Peek();
                try
                {
                    if (!routine.MoveNext())
                    {
                        coroutine.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    break;
                }
                if (routine.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                if (routine.Current is WaitForSeconds wait)
                {
                    float end = Time.time + wait.seconds;
                    coroutine.keepWaiting = () => Time.time < end;
                }
                else if (routine.Current is Coroutine other)
                {
                    coroutine.keepWaiting = () => !other.done;
                }
                return;
            }
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The name of the scene loaded last, null before any.
        /// </summary>
        public static string loadedScene;

        public static void LoadScene(string sceneName)
        {
            // Only records the name; unlike Unity, the current scene's objects are not destroyed
            // and no new scene is loaded.
            loadedScene = sceneName;
        }
    }
}
