/*
 * Runs the ThreadManager scenario on a fresh thread, which becomes the main thread by calling
 * Engine.Start. Any exception is rethrown here, because otherwise a failed assert would not fail
 * the test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using QuameVio.Threads;
using UnityEngine;
using Xunit;

public class ThreadManagerTests
{
    [Fact]
    public void WorkFromOtherThreadsRunsInOrderDuringTheNextUpdate()
    {
        Exception failure = null;
        // This thread plays the engine: the one on which Engine.Start runs is the main thread.
        var engine = new Thread( () =>
        {
            try { PlayEngine(); }
            catch ( Exception e ) { failure = e; }
        } );
        engine.Start();
        engine.Join();
        if ( failure != null ) throw failure;
    }

    private static void PlayEngine()
    {
        var ran = new List<string>();
        // Queued before Start, this action is never expected to run.
        ThreadManager.RunOnUnityThread( () => ran.Add( "before start" ) );
        Engine.Start( typeof( ThreadManager ).Assembly );

        // On the main thread the action runs at once, and a null action is ignored.
        ThreadManager.RunOnUnityThread( () => ran.Add( "main" ) );
        ThreadManager.RunOnUnityThread( null );
        Assert.Equal( new[] { "main" }, ran );

        var background = new Thread( () =>
        {
            ThreadManager.RunOnUnityThread( () => ran.Add( "first " + ThreadManager.UnityThreadIsActive ) );
            ThreadManager.RunOnUnityThread( null );
            ThreadManager.RunOnUnityThread( () => ran.Add( "second" ) );
        } );
        background.Start();
        background.Join();
        // Work from another thread waits for the next frame.
        Assert.Equal( new[] { "main" }, ran );

        var frame = Time.frameCount;
        Engine.PlayFrame();
        Assert.Equal( frame + 1, Time.frameCount );
        // During Update the queued actions run in order, and UnityThreadIsActive reads True.
        Assert.Equal( new[] { "main", "first True", "second" }, ran );

        // An action that throws aborts that frame's drain; the rest still runs on the next frame.
        var throwing = new Thread( () =>
        {
            ThreadManager.RunOnUnityThread( () => throw new InvalidOperationException( "broken" ) );
            ThreadManager.RunOnUnityThread( () => ran.Add( "after failure" ) );
        } );
        throwing.Start();
        throwing.Join();
        // Update is called through reflection, so the thrown exception arrives wrapped in a
        // TargetInvocationException.
        Assert.Throws<TargetInvocationException>( Engine.PlayFrame );
        Engine.PlayFrame();
        Assert.Equal( "after failure", ran[^1] );
    }
}
