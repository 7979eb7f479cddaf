// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => default;
        public static T Load<T>(string path) where T : Object => default;
    }
}
