// Stand-in for the Unity engine's objects: game objects and the MonoBehaviours on them.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>The stand-in loads no scenes, so every object already outlives them.</summary>
        public static void DontDestroyOnLoad( Object target ) { }
    }

    public class GameObject : Object
    {
        public GameObject( string name ) { }

        /// <summary>Creates the component and calls its Awake at once, as the engine does.</summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T();
            Engine.Register( component );
            return component;
        }
    }

    public class MonoBehaviour : Object
    {
        /// <summary>Runs the routine at once, up to its end or its first yield.</summary>
        public void StartCoroutine( IEnumerator routine ) => routine.MoveNext();
    }
}
