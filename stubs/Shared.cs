// Stand-in for the game server's shared utilities: version, clock, singletons and localization.
using System;
using System.Diagnostics;

namespace Eco.Shared
{
    public static class EcoVersion
    {
        /// <summary>The stand-in assembly's version.</summary>
        public static string Version => typeof(EcoVersion).Assembly.GetName().Version.ToString();
    }
}

namespace Eco.Shared.Utils
{
    /// <summary>One instance of T, made on first use.</summary>
    public static class Singleton<T> where T : class, new()
    {
        private static T obj;

        public static T Obj => obj ??= new T();
    }

    public static class TimeUtil
    {
        private static readonly DateTime Start = Process.GetCurrentProcess().StartTime;

        /// <summary>Seconds since the process started.</summary>
        public static double Seconds => (DateTime.Now - Start).TotalSeconds;
    }
}

namespace Eco.Shared.Localization
{
    public static class Localizer
    {
        /// <summary>Translates a text; the stand-in speaks English only, so it is the text itself.</summary>
        public static string DoStr(string text) => text;
    }
}
