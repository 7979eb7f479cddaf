// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class Input
    {
        public static bool GetKey(KeyCode key) => default;
        public static bool GetKeyDown(KeyCode key) => default;
        public static bool GetKeyUp(KeyCode key) => default;
        public static bool GetMouseButton(int button) => default;
        public static bool GetMouseButtonDown(int button) => default;
        public static bool GetMouseButtonUp(int button) => default;
        public static float GetAxis(string axisName) => default;
        public static Vector3 mousePosition { get; }
    }
}
