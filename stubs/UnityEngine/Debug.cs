// Stand-in for UnityEngine.Debug: every line is printed and kept in Engine.Logs (warnings and errors with a prefix); exceptions are also kept in Engine.Exceptions.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            Engine.Exceptions.Add(exception);
            Write("Exception: ", exception);
        }

        static void Write(string prefix, object message)
        {
            string line = prefix + (message?.ToString() ?? "Null");
            Engine.Logs.Add(line);
            Console.WriteLine(line);
        }
    }
}
