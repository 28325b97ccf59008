// Stand-in for the Unity engine's console: each message goes to standard output on a line of its
// own, warnings and errors marked as such.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log( object message ) => Console.WriteLine( message );

        public static void LogWarning( object message ) => Console.WriteLine( "Warning: " + message );

        public static void LogError( object message ) => Console.WriteLine( "Error: " + message );

        public static void LogFormat( string format, params object[] args ) => Log( string.Format( format, args ) );

        public static void LogWarningFormat( string format, params object[] args ) => LogWarning( string.Format( format, args ) );
    }
}
