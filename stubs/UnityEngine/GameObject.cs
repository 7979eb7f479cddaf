// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class GameObject : Object
    {
        public static GameObject Find(string name) => default;
        public T GetComponent<T>() => default;
        public T AddComponent<T>() where T : Component => default;
        public Transform transform { get; }
        public void SetActive(bool value) { }
        public bool activeInHierarchy { get; }
    }
}
