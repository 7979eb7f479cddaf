// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public struct Mathf
    {
        public const float PI = default;
        public const float Deg2Rad = default;
        public const float Rad2Deg = default;
        public static float Clamp(float value, float min, float max) => default;
        public static int Clamp(int value, int min, int max) => default;
        public static float Clamp01(float value) => default;
        public static float Min(float a, float b) => default;
        public static int Min(int a, int b) => default;
        public static float Max(float a, float b) => default;
        public static int Max(int a, int b) => default;
        public static float Abs(float f) => default;
        public static int Abs(int value) => default;
        public static float Sign(float f) => default;
        public static float Atan2(float y, float x) => default;
        public static float Cos(float f) => default;
        public static float Sin(float f) => default;
        public static float Pow(float f, float p) => default;
        public static float Lerp(float a, float b, float t) => default;
        public static float LerpAngle(float a, float b, float t) => default;
        public static float MoveTowards(float current, float target, float maxDelta) => default;
        public static float Repeat(float t, float length) => default;
        public static int FloorToInt(float f) => default;
        public static int CeilToInt(float f) => default;
        public static int RoundToInt(float f) => default;
    }
}
