// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public static T Instantiate<T>(T original) where T : Object => default;
        public static void Destroy(Object obj) { }
        public static bool operator ==(Object x, Object y) => default;
        public static bool operator !=(Object x, Object y) => default;
    }
}
