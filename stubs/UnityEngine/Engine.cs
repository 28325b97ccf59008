// Stand-in for the Unity engine's player loop: the host's part that the scripts rely on. A host
// or a test calls Start once, on the thread that is to be the main thread, then PlayFrame on that
// thread for each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimeInitializeLoadType { BeforeSceneLoad }

    [AttributeUsage( AttributeTargets.Method )]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute( RuntimeInitializeLoadType loadType ) { }
    }

    public static class Engine
    {
        private const BindingFlags AnyMethod = BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the assembly, as before the first scene.</summary>
        public static void Start( Assembly assembly )
        {
            var methods = assembly.GetTypes().SelectMany( type => type.GetMethods( AnyMethod | BindingFlags.Static ) );
            foreach ( var method in methods.Where( method => method.IsDefined( typeof( RuntimeInitializeOnLoadMethodAttribute ) ) ) )
                method.Invoke( null, null );
        }

        /// <summary>Advances Time.frameCount and calls Update on each live MonoBehaviour.</summary>
        public static void PlayFrame()
        {
            Time.frameCount++;
            foreach ( var behaviour in Behaviours.ToList() )
                Call( behaviour, "Update" );
        }

        internal static void Register( MonoBehaviour behaviour )
        {
            Behaviours.Add( behaviour );
            Call( behaviour, "Awake" );
        }

        private static void Call( MonoBehaviour behaviour, string methodName )
        {
            behaviour.GetType().GetMethod( methodName, AnyMethod | BindingFlags.Instance )?.Invoke( behaviour, null );
        }
    }
}
