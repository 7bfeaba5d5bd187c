// Stand-in for UnityEngine.Object: name, a destroyed object equal to null, Destroy (deferred to the frame's end), DontDestroyOnLoad and Instantiate (a deep copy of a GameObject hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's HideFlags also has HideInHierarchy, HideInInspector, NotEditable, HideAndDontSave
    /// and other bits; this stub declares only None and DontSave.
    /// </summary>
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_Dying;

        public string name { get => GetName(); set => SetName(value); }
        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.m_Destroyed, yNull = y is null || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.m_Destroyed;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is null || obj.m_Destroyed) return;
            Engine.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            GameObject root = go.Root;
            if (root.m_Scene != null) root.m_Scene = Engine.s_DontDestroyScene;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Clone(original, parent, instantiateInWorldSpace, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, false, (position, rotation));

        // Components are copied field by field (engine types whole, game types their serialized fields over a new
        // instance, as Unity's serializer does); references into the copied hierarchy point to the copies.
        static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = Shell(original);
                copy.name = original.name + "(Clone)";
                map[original] = copy;
                Serialization.DeepCopyFields(copy, map);
                return copy;
            }
            var objects = new List<GameObject>();
            Collect(source, objects);
            foreach (GameObject go in objects)
            {
                map[go] = Shell(go);
                foreach (Component c in go.m_Components) map[c] = Shell(c);
            }
            var copies = new List<Object>();
            foreach (object o in map.Values) copies.Add((Object)o);
            foreach (Object copy in copies)
            {
                Serialization.DeepCopyFields(copy, map);
                if (copy is Behaviour b) b.ResetLife();
                if (copy is GameObject g) { g.m_Scene = null; Engine.s_Objects.Add(g); }
            }
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            Transform t = root.m_Transform, from = source.m_Transform;
            t.m_Parent = null;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            else root.m_Scene = Engine.s_ActiveScene;
            if (place != null)
            {
                t.position = place.Value.pos;
                t.rotation = place.Value.rot;
            }
            else if (parent == null || worldSpace)
            {
                t.position = from.position;
                t.rotation = from.rotation;
            }
            Engine.RefreshTree(root);
            return (Object)map[original];
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.gameObject, list);
        }

        static Object Shell(Object o)
        {
            Object copy;
            if (o.GetType().Assembly == typeof(Object).Assembly) copy = (Object)o.MemberwiseClone();
            else
            {
                copy = (Object)Activator.CreateInstance(o.GetType(), true);
                foreach (FieldInfo f in Serialization.CopiedFields(o.GetType())) f.SetValue(copy, f.GetValue(o));
            }
            copy.m_Destroyed = false;
            copy.m_Dying = false;
            return copy;
        }
    }
}
