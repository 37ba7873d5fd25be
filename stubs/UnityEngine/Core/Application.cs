// Stand-in for Unity's Application, SystemLanguage, Debug and the inspector attributes (UnityEngine,
// UnityEngine.Serialization): logs go to standard output.
using System;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Settable here; in Unity, version is read-only and comes from the player settings.
        /// </summary>
        public static string version { get; set; } = "1.0";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool quitRequested { get; internal set; }   // host: Quit() was called

        /// <summary>
        /// Only prints the URL; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }

        internal static void Reset()
        {
            version = "1.0";
            systemLanguage = SystemLanguage.English;
            quitRequested = false;
        }
    }

    public enum SystemLanguage
    {
        /// <summary>
        /// Fewer values, in another order than Unity's SystemLanguage, so the numbers behind these
        /// names differ from Unity's.
        /// </summary>
        Arabic, Chinese, Czech, Danish, Dutch, English, Finnish, French, German, Greek, Hungarian, Indonesian,
        Italian, Japanese, Korean, Norwegian, Polish, Portuguese, Romanian, Russian, Spanish, Swedish, Thai,
        Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
