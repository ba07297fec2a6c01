/*
 * Stands in for Unity's Resources and prefabs, reading 004_Game/Resources. A text asset is the
 * file at the path with any extension. A prefab is the plainest working form of a view:
 * Load<GameObject>(path) gives a GameObject named after the path's last part, carrying the
 * project's MonoBehaviour class of that name when one is loaded. Instantiate clones it (serialized
 * fields copied, references inside the tree moved to the copies) and fills each serialized field
 * still null, as Unity's loading never leaves one: a Component or GameObject field with the object
 * named after the field that an earlier part line made (at any depth), else a blank child so named,
 * carrying that component, an array or List (also one the script
 * made empty) with as many elements as the line "field count" in <path>.prefab.txt says (none
 * without one), a string with "", any
 * other (art, a [Serializable] class) with a new blank one. A line "path Class" there gives the
 * object at path (". " the prefab itself; else a field's object or a child, then child names
 * joined by "/") a component of that class, as a prefab whose parts carry other scripts than its
 * name says; the fields of the scripts so given are filled before the next line. "path -" makes
 * that object start inactive, as a prefab holds a part hidden until it is shown.
 * Other art (textures, sprites, clips, materials) loads as a blank placeholder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            lock (sLoaded)
            {
                string key = type.Name + ":" + path;
                if (!sLoaded.TryGetValue(key, out Object o)) sLoaded[key] = o = Read(path, type);
                return o;
            }
        }

        // The asset at the path, typed by its file as Unity types it: a prefab (a .prefab.txt, or no
        // file but a script class named like the path's last part), a clip, a material, a texture
        // or a text asset.
        public static Object Load(string path)
        {
            string found = Find(path, false);
            Type type = found == null ? (Prefab.FindClass(Path.GetFileName(path)) != null ? typeof(GameObject) : null)
                : found.EndsWith(".prefab.txt") ? typeof(GameObject)
                : Path.GetExtension(found) switch
                {
                    ".wav" or ".mp3" or ".ogg" => typeof(AudioClip),
                    ".mat" => typeof(Material),
                    ".png" or ".jpg" => typeof(Texture2D),
                    _ => typeof(TextAsset),
                };
            return type == null ? null : Load(path, type);
        }

        static string Find(string path, bool textOnly)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(file), name = Path.GetFileName(file) + ".";
            return Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f).StartsWith(name)
                && !(textOnly && f.EndsWith(".prefab.txt")) && !f.EndsWith(".meta")) : null;
        }

        static Object Read(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            if (type == typeof(GameObject)) return Prefab.Build(path, file + ".prefab.txt");
            if (type == typeof(TextAsset))
            {
                string found = Find(path, true);
                return found == null ? null : new TextAsset(File.ReadAllBytes(found)) { name = Path.GetFileName(path) };
            }
            Object art = (Object)Activator.CreateInstance(type, true);
            art.name = Path.GetFileName(path);
            return art;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;

        internal TextAsset(byte[] bytes)
        {
            mBytes = bytes;
        }

        public byte[] bytes { get { return mBytes; } }
        public string text { get { return new StreamReader(new MemoryStream(mBytes)).ReadToEnd(); } }
    }

    static class Prefab
    {
        const int MaxDepth = 4;
        static readonly Dictionary<string, Type> sClasses = new Dictionary<string, Type>();

        internal static GameObject Build(string path, string countFile)
        {
            string name = Path.GetFileName(path);
            GameObject go = new GameObject(name, false);
            Type type = FindClass(name);
            if (type != null) go.Attach((Component)Activator.CreateInstance(type, true));
            if (File.Exists(countFile))
                foreach (string[] line in File.ReadAllLines(countFile).Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
                    if (line.Length == 2 && int.TryParse(line[1], out int n)) go.mCounts[line[0]] = n;
                    else if (line.Length == 2) go.mParts.Add(line);
            return go;
        }

        internal static Type FindClass(string name, Type kind = null)
        {
            kind = kind ?? typeof(MonoBehaviour);
            lock (sClasses)
            {
                if (!sClasses.TryGetValue(kind.Name + ":" + name, out Type type))
                    sClasses[kind.Name + ":" + name] = type = AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => !a.IsDynamic && (a != typeof(Prefab).Assembly || kind != typeof(MonoBehaviour)))
                        .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                        .FirstOrDefault(t => t.Name == name && kind.IsAssignableFrom(t) && !t.IsAbstract);
                return type;
            }
        }

        // The object a part line names: a field's object of the prefab's script, then children by
        // name; a first name that is no field names a child of the prefab.
        static GameObject Part(GameObject root, string[] path)
        {
            object value = root.mComponents.OfType<MonoBehaviour>().Select(mb => Fields(mb.GetType())
                .FirstOrDefault(f => f.Name == path[0])?.GetValue(mb)).FirstOrDefault(v => v != null);
            GameObject field = value is Component c ? c.gameObject : value as GameObject, at = field ?? root;
            foreach (string name in path.Skip(field == null ? 0 : 1))
            {
                Transform child = at.transform.Find(name);
                if (child == null)
                {
                    child = new GameObject(name, false).transform;
                    child.SetParent(at.transform);
                }
                at = child.gameObject;
            }
            return at;
        }

        // A live copy of the tree; its scripts get Awake and OnEnable before it is returned.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject go = Copy(original, map);
            go.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform))
                    foreach (FieldInfo f in Fields(c.GetType()).Where(f => Copied(f)))
                        f.SetValue(pair.Value, Remap(f.GetValue(c), map));
            Fill(go, original.mCounts, 0);
            if (original.mParts.Count > 0)
            {
                foreach (string[] part in original.mParts.Where(p => p[1] != "-"))
                {
                    GameObject at = part[0] == "." ? go : Part(go, part[0].Split('/'));
                    Type type = FindClass(part[1], typeof(Component));
                    if (at.GetComponent(type) == null) at.AddComponent(type);
                    Fill(go, original.mCounts, 0);
                }
                foreach (string[] part in original.mParts.Where(p => p[1] == "-"))
                    Part(go, part[0].Split('/')).SetActive(false);
            }
            go.GoLive();
            return go;
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, false) { layer = src.layer };
            go.mCounts = src.mCounts;
            if (!src.activeSelf) go.SetActive(false);
            Transform t = go.transform, st = src.transform;
            ((RectTransform)t).sizeDelta = ((RectTransform)st).sizeDelta;
            t.position = st.position;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.rotation = st.rotation;
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.mComponents.Skip(1))
                map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in st.mChildren)
                Copy(child.gameObject, map).transform.SetParent(t);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // The engine's own components copy their plain values; a script copies what Unity serializes.
        static bool Copied(FieldInfo f)
        {
            Type t = f.FieldType;
            if (f.DeclaringType == typeof(MonoBehaviour)) return false;
            if (f.DeclaringType.Assembly == typeof(Prefab).Assembly)
                return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
            return Serialized(f);
        }

        static bool Serialized(FieldInfo f)
        {
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : ListItem(f.FieldType) ?? f.FieldType;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly
                && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && t != typeof(object) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)));
        }

        static Type ListItem(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && ListItem(value.GetType()) != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // Gives each serialized field still null in the scripts of the tree a blank value, and an
        // empty list that the prefab gives a count its elements.
        static void Fill(GameObject go, Dictionary<string, int> counts, int depth)
        {
            foreach (MonoBehaviour mb in go.mComponents.OfType<MonoBehaviour>().ToArray())
                foreach (FieldInfo f in Fields(mb.GetType()).Where(f => Serialized(f)
                    && (f.GetValue(mb) == null || f.GetValue(mb) is IList { Count: 0 } && counts.ContainsKey(f.Name))))
                {
                    Type item = f.FieldType.IsArray ? f.FieldType.GetElementType() : ListItem(f.FieldType);
                    if (item == null)
                    {
                        f.SetValue(mb, Blank(go, f.Name, f.FieldType));
                        continue;
                    }
                    counts.TryGetValue(f.Name, out int n);
                    IList values = f.FieldType.IsArray ? Array.CreateInstance(item, n) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < n; i++)
                    {
                        object v = Blank(go, f.Name + i, item);
                        if (f.FieldType.IsArray) values[i] = v;
                        else values.Add(v);
                    }
                    f.SetValue(mb, values);
                }
            foreach (Transform child in go.transform.mChildren.ToArray())
                if (depth < MaxDepth) Fill(child.gameObject, counts, depth + 1);
        }

        static object Blank(GameObject parent, string name, Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsAbstract) return null;
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                GameObject go = parent.GetComponentsInChildren<Transform>(true).Skip(1).FirstOrDefault(t => t.name == name)?.gameObject;
                if (go == null) (go = new GameObject(name, false)).transform.SetParent(parent.transform);
                return type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)(go.GetComponent(type) ?? go.AddComponent(type));
            }
            bool blank = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
            return blank ? Activator.CreateInstance(type, true) : null;
        }
    }
}
