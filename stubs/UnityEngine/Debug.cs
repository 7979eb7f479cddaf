// Stand-in for UnityEngine.Debug: prints to the console (errors to stderr) and keeps every message.
//
// Test hooks (stand-in only): Debug.Logs (every message, in order), Debug.Warnings, Debug.Errors
// (errors and exceptions); the player's reset clears them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Debug
    {
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Warnings = new List<string>();
        public static readonly List<string> Errors = new List<string>();

        public static void Log(object message)
        {
            Write(Console.Out, message + "", null);
        }
        public static void LogWarning(object message)
        {
            Write(Console.Out, message + "", Warnings);
        }
        public static void LogError(object message)
        {
            Write(Console.Error, message + "", Errors);
        }
        public static void LogException(Exception exception)
        {
            Write(Console.Error, exception.ToString(), Errors);
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        static void Write(System.IO.TextWriter writer, string text, List<string> list)
        {
            Logs.Add(text);
            if (list != null)
                list.Add(text);
            writer.Write(text.EndsWith("\n") ? text : text + "\n");
        }
    }
}
