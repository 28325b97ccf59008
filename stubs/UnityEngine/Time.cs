// Stand-in for the Unity engine: the player's frame counter and version.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The number of frames played so far; Engine.PlayFrame advances it.</summary>
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        /// <summary>The player's version: null until a host or a test sets it.</summary>
        public static string version { get; set; }
    }
}
