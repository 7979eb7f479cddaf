// Stand-in for UnityEngine.Component: a part of a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }

        internal override Object Clone()
        {
            GameObject go = (GameObject)m_gameObject.Clone();
            return go.m_components[m_gameObject.m_components.IndexOf(this)];
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored in this stub; Unity also refuses it but
            // logs an error.
            if (this is Transform)
                return;
            m_destroyed = true;
            m_gameObject.m_components.Remove(this);
        }
    }
}
