// Stand-in for the game engine (not the engine itself): attributes, HideFlags, Debug.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    // AddComponent adds the required component first when it is missing.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0, HideAndDontSave = 61,
    }

    // Lines go to EngineHost.Logs and EngineHost.LogWriter.
    public static class Debug
    {
        /// <summary>
        /// Each line here is prefixed with its kind and sent to EngineHost, unlike Unity, which
        /// writes to its console without these prefixes.
        /// </summary>
        public static void Log(object message) => EngineHost.Write("Log: " + Text(message));
        public static void LogWarning(object message) => EngineHost.Write("Warning: " + Text(message));
        public static void LogError(object message) => EngineHost.Write("Error: " + Text(message));
        public static void LogException(Exception exception) => EngineHost.Write("Exception: " + exception);
        static string Text(object message) => message?.ToString() ?? "Null";
    }
}
