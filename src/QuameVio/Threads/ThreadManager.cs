/*
 * Runs actions from background threads on the Unity main thread. One instance is created on a
 * hidden GameObject before the first scene loads and is kept across scene loads. Its Awake records
 * the current thread as the main thread and creates the queue. Calls made on that thread run at
 * once, while calls from other threads are queued under a lock on the queue, and Update later
 * drains it through a coroutine. Diagnostics go through System.Diagnostics.Debug, not the Unity
 * console.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

namespace QuameVio.Threads
{
    /// <summary>
    /// Class used for tracking and managing C# background threads coming from Unity.
    /// </summary>
    public class ThreadManager : MonoBehaviour
    {
        /// <summary>
        /// Stays null until CreateInstance runs, and every static call checks for that.
        /// </summary>
        private static ThreadManager Instance;
        
        private Thread MainThread;
        /// <summary>
        /// Shared between threads, so each read or write of it takes a lock on the queue itself.
        /// </summary>
        private Queue<Action> ActionQueue;
        /// <summary>
        /// Read and written only on the main thread, and it keeps a single drain running at a time.
        /// </summary>
        private bool CurrentlyProcessing;

        public static void RunOnUnityThread( Action actionToRun )
        {
            if ( actionToRun == null )
            {
                Debug.WriteLine( "ThreadManager received a null actionToRun." );
                return;
            }
            
            // On the main thread the action runs at once and can run before actions still waiting
            // in the queue.
            if ( UnityThreadIsActive )
            {
                actionToRun();
                return;
            }

            // Without an instance or queue the action is dropped, not kept for later.
            if ( Instance == null || Instance.ActionQueue == null )
            {
                Debug.WriteLine( "ThreadManager has a null Instance or ActionQueue" );
                return;
            }

            lock( Instance.ActionQueue )
            {
                Instance.ActionQueue.Enqueue( actionToRun );
            }
            
            // From a background thread this returns at its first check, so the action waits for
            // the next Update.
            Instance.ProcessActions();
        }

        private void ProcessActions()
        {
            if ( !UnityThreadIsActive) return; // don't use the queue if main isn't running
            if ( CurrentlyProcessing ) return; // don't load multiple routines at the same time
            StartCoroutine( ProcessActionsRoutine() );
        }

        private IEnumerator ProcessActionsRoutine()
        {
            // The routine never yields a value, so the whole drain runs inside the StartCoroutine
            // call, in the same frame.
            if ( CurrentlyProcessing ) yield break;
            if ( !UnityThreadIsActive || ActionQueue == null )
            {
                Debug.WriteLine( "ProcessActionsRoutine is running at an incorrect time." );
                yield break;
            }
            
            CurrentlyProcessing = true;
            var actionToRun = (Action)null;
            // The loop stops once the count left after a dequeue is zero. With three queued, the
            // counts left are 2, 1 and 0, so it runs three actions, and actions enqueued during
            // the drain make it run longer.
            var actionsRemaining = ActionQueue.Count;

            // An action that throws ends this drain; the finally lets a later Update drain the rest.
            try
            {
                do
                {
                    lock( ActionQueue )
                    {
                        if( ActionQueue.Count > 0 )
                        {
                            actionToRun = ActionQueue.Dequeue();
                            actionsRemaining = ActionQueue.Count;
                        }
                    }
                    if ( actionToRun == null ) Debug.WriteLine( "ProcessActionsRoutine received a null Action." );
                    else actionToRun();
                } while ( actionsRemaining > 0 );
            }
            finally
            {
                CurrentlyProcessing = false;
            }
        }

        /// <summary>
        /// True only on the thread that ran Awake, and only once Instance exists.
        /// </summary>
        public static bool UnityThreadIsActive => Instance != null && Instance.MainThread != null && Instance.MainThread.Equals( Thread.CurrentThread );

        private void Awake()
        {
            ActionQueue = new Queue<Action>();
            MainThread = Thread.CurrentThread;
        }

        private void Update()
        {
            if ( ActionQueue == null ) return;
            // The lock is held only to read the count, so actions run without it and background
            // threads can keep enqueuing.
            lock( ActionQueue )
            {
                if ( ActionQueue.Count == 0 ) return;
            }
            ProcessActions();
        }

        #region Singleton Magic
        /// <summary>
        /// Unity calls this once at startup, before the first scene loads, so the instance exists
        /// before scene objects awake.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void CreateInstance()
        {
            if ( Instance != null )
            {
                Debug.WriteLine( "ThreadService instance already exists" );
                return;
            }
            
            var go = new GameObject( "ThreadManager" );
            Instance = go.AddComponent< ThreadManager >();
            DontDestroyOnLoad( go );
        }
        #endregion
    }
}
