// Stand-in for UnityEngine.GameObject: a named scene object holding components, found by name while active.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        // Every live GameObject of the scene, in creation order (the player loop walks it).
        internal static List<GameObject> s_all = new List<GameObject>();

        internal List<Component> m_components = new List<Component>();
        Transform m_transform;
        bool m_activeSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            s_all.Add(this);
        }

        public static GameObject Find(string name)
        {
            // This stub compares the whole name, whereas Unity treats slashes in the name as a
            // path through the hierarchy.
            foreach (GameObject go in s_all)
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }

        public Transform transform { get { return m_transform; } }
        public bool activeInHierarchy { get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { m_activeSelf = value; }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        // Like Unity, these look at this object and its children that are active.
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            AddComponentsInChildren(list);
            return list.ToArray();
        }

        void AddComponentsInChildren<T>(List<T> list)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in m_components)
                if (c is T t)
                    list.Add(t);
            foreach (Transform child in m_transform.m_children)
                child.gameObject.AddComponentsInChildren(list);
        }

        internal override Object Clone()
        {
            return CloneUnder(null);
        }

        // The copy of the original object goes at the root, where the original is in the world;
        // its children keep their names and local placement.
        GameObject CloneUnder(Transform parent)
        {
            GameObject go = new GameObject(parent == null ? name + "(Clone)" : name);
            go.m_activeSelf = m_activeSelf;
            foreach (Component c in m_components)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)c.MemberwiseCopy();
                copy.m_gameObject = go;
                go.m_components.Add(copy);
            }
            if (parent == null)
            {
                go.transform.position = transform.position;
                go.transform.rotation = transform.rotation;
            }
            else
            {
                go.transform.SetParent(parent, false);
                go.transform.localPosition = transform.localPosition;
                go.transform.localRotation = transform.localRotation;
            }
            go.transform.localScale = transform.localScale;
            foreach (Transform child in transform.m_children)
                child.gameObject.CloneUnder(go.transform);
            return go;
        }

        internal override void DestroyNow()
        {
            m_destroyed = true;
            s_all.Remove(this);
            foreach (Component c in m_components)
                c.m_destroyed = true;
            foreach (Transform child in m_transform.m_children.ToArray())
                child.gameObject.DestroyNow();
            m_transform.SetParent(null);
        }
    }
}
