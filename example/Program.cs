// Plays the Unity engine's part for the scripts through the stand-in of stubs/: each line of
// standard input is handed in from a background thread and logged on the main thread.
using System;
using System.Threading;
using QuameVio.Threads;
using UnityEngine;

Engine.Start( typeof( ThreadManager ).Assembly );

var pending = 0;
var reader = new Thread( () =>
{
    string line;
    while ( ( line = Console.ReadLine() ) != null )
    {
        var text = line;
        Interlocked.Increment( ref pending );
        ThreadManager.RunOnUnityThread( () =>
        {
            LogIt.Log( "Example", text );
            Interlocked.Decrement( ref pending );
        } );
    }
} );
reader.Start();

while ( reader.IsAlive || Volatile.Read( ref pending ) > 0 )
{
    Engine.PlayFrame();
    Thread.Sleep( 16 );
}
