// Stand-in for UnityEngine.GameObject: components, active state, tag and layer, the scene it lies in. Its transform is always a RectTransform.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;   // for a root object; null for an asset outside every scene

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Engine.s_ActiveScene) { Engine.s_Objects.Add(this); }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_Scene = scene;
            m_Transform = new RectTransform { m_GameObject = this };
            m_Components.Add(m_Transform);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// Any int is kept as the layer here; Unity accepts only layers 0 to 31 and reports an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set as a tag here; Unity throws when the tag is not defined in the
        /// project's tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(Root.m_Scene);

        internal GameObject Root => m_Transform.m_Parent == null ? this : m_Transform.m_Parent.gameObject.Root;
        internal bool InScene => !m_Destroyed && Root.m_Scene != null;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_Transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Serialization.FillNulls(c);
            if (c is Behaviour b) Engine.Refresh(b);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)FindInChildren(typeof(T), includeInactive);

        Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component found = GetComponent(type);
            for (int i = 0; found == null && i < m_Transform.m_Children.Count; i++)
                found = m_Transform.m_Children[i].gameObject.FindInChildren(type, includeInactive);
            return found;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T t) list.Add(t);
            }
            foreach (Transform child in m_Transform.m_Children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        // Active objects of the loaded scenes with that tag.
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries gives an empty array here; Unity throws a
            // UnityException when the tag is not defined in the tag manager.
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.s_Objects)
            {
                if (go.tag == tag && go.InScene && go.activeInHierarchy) list.Add(go);
            }
            return list.ToArray();
        }
    }
}
