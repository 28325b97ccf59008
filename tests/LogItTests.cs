/*
 * Checks LogIt's output in two forms: the lines it prints to standard output, where the stub Debug
 * and Analytics write, and the calls it makes to its ErrorEvent and LogEvent listeners. xUnit
 * builds a new instance for each test, so the constructor resets the static state and Dispose puts
 * the console back. Each test then compares the printed lines and the listener record, in order,
 * with what LogIt is expected to emit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

// LogIt's and ThreadManager's state is static.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class LogItTests : IDisposable
{
    private readonly StringWriter console = new StringWriter();
    /// <summary>
    /// Field initializers run before the constructor body, so this holds the real console, not the
    /// capture writer.
    /// </summary>
    private readonly TextWriter oldConsole = Console.Out;
    private readonly List<string> heard = new List<string>();

    public LogItTests()
    {
        Console.SetOut( console );
        // With no version set, the analytics entry reads version=NULL.
        Application.version = null;
        LogIt.MuteNonErrors = false;
        // The prefixes record which listener fired and in what order.
        LogIt.ErrorEvent = text => heard.Add( "error " + text );
        LogIt.LogEvent = text => heard.Add( "log " + text );
    }

    public void Dispose()
    {
        Console.SetOut( oldConsole );
        // Clearing both keeps a later test's calls out of this instance's list.
        LogIt.ErrorEvent = LogIt.LogEvent = null;
        LogIt.MuteNonErrors = false;
    }

    /// <summary>
    /// RemoveEmptyEntries drops blank lines, so a message that prints nothing leaves no entry.
    /// </summary>
    private string[] Lines() => console.ToString().Split( Environment.NewLine, StringSplitOptions.RemoveEmptyEntries );

    [Fact]
    public void ErrorIsLoggedSentAndHeardInBothForms()
    {
        Application.version = "1.2";
        LogIt.Error( "Player", "no target" );
        LogIt.Error( new StringBuilder(), "bad" );
        // The cast selects the object overload, whose null class prints as "null".
        LogIt.Error( (object)null, "bad" );

        Assert.Equal( new[] {
            "Error: Player: no target", "Analytics: error class=Player message=no target version=1.2",
            "Error: System.Text.StringBuilder: bad", "Analytics: error class=System.Text.StringBuilder message=bad version=1.2",
            "Error: null: bad", "Analytics: error class=null message=bad version=1.2" }, Lines() );
        // Each error reaches ErrorEvent first, then LogEvent.
        Assert.Equal( new[] { "error Player: no target", "log Player: no target",
            "error System.Text.StringBuilder: bad", "log System.Text.StringBuilder: bad", "error null: bad", "log null: bad" }, heard );
    }

    [Fact]
    public void ErrorWithMissingPartsLeavesThemOut()
    {
        // An empty class with a null message yields a single line, with the frame number and no
        // class. It sends no analytics and calls no listener.
        LogIt.Error( "", null );
        LogIt.Error( null, "only message" );
        LogIt.Error( "Only", "" );

        // A null string class prints as an empty class and drops the analytics class entry. An
        // empty message drops the message entry.
        Assert.Equal( new[] { "Error: " + Time.frameCount + " Cannot log error properly. Missing error to log.",
            "Error: : only message", "Analytics: error message=only message version=NULL",
            "Error: Only: ", "Analytics: error class=Only version=NULL" }, Lines() );
        Assert.Equal( new[] { "error : only message", "log : only message", "error Only: ", "log Only: " }, heard );
    }

    [Fact]
    public void ErrorFormatFormatsOrRefusesAnEmptyFormat()
    {
        LogIt.ErrorFormat( "Loader", "{0} of {1}", "3", "4" );
        // An empty format is refused with a line that carries no frame number.
        LogIt.ErrorFormat( "Loader", "" );

        Assert.Equal( new[] { "Error: Loader: 3 of 4", "Analytics: error class=Loader message=3 of 4 version=NULL",
            "Error: Cannot log error properly. Missing error to log." }, Lines() );
        Assert.Equal( new[] { "error Loader: 3 of 4", "log Loader: 3 of 4" }, heard );
    }

    [Fact]
    public void WarningsAndLogsCarryTheFrameAndReachTheLogListener()
    {
        // No frame is played in this test, so the frame number stays fixed throughout.
        var frame = Time.frameCount;
        // The console shows only the prefix, while the listener receives "null".
        LogIt.Warn( (object)null );
        LogIt.Warn( new StringBuilder(), "slow" );
        LogIt.Warn( (object)null, "slow" );
        LogIt.Warn( "Player", "no target" );
        // The formatted forms print no frame number, and the class reaches only the listener.
        LogIt.WarnFormat( "Net", "{0} ms", "90" );
        LogIt.Log( 7 );
        LogIt.Log( "Menu", "opened" );
        LogIt.Log( new StringBuilder(), "built" );
        LogIt.Log( null, "built" );
        LogIt.LogFormat( "{0}+{1}", "a", "b" );

        Assert.Equal( new[] { "Warning: ", $"Warning: {frame} System.Text.StringBuilder: slow", $"Warning: {frame} null: slow",
            $"Warning: {frame} Player: no target", "Warning: 90 ms", "7", $"{frame} Menu: opened",
            $"{frame} System.Text.StringBuilder: built", $"{frame} null: built", "a+b" }, Lines() );
        Assert.Equal( new[] { "log null", $"log {frame} System.Text.StringBuilder: slow", $"log {frame} null: slow",
            $"log {frame} Player: no target", "log Net: 90 ms", "log 7", $"log {frame} Menu: opened",
            $"log {frame} System.Text.StringBuilder: built", $"log {frame} null: built", "log a+b" }, heard );
    }

    [Fact]
    public void ColourTaggedLinesCarryTheirTag()
    {
        LogIt.Bribetia( new StringBuilder(), "a" );
        LogIt.Bribetia( "Shop", "b" );
        LogIt.Ralrano( "c" );
        LogIt.Tom( "d" );
        LogIt.Selbetia( "e" );
        LogIt.Ixmelix( "f" );

        // None of these lines carries a frame number, and the listener receives the same text.
        var expected = new[] { "<b><color=olive>Rowan:</color></b> System.Text.StringBuilder: a",
            "<b><color=olive>Rowan:</color></b> Shop: b", "<b><color=teal>Sasha:</color></b> c",
            "<b><color=brown>Quinn:</color></b> d", "<b><color=green>Harper:</color></b> e", "<b><color=blue>Morgan:</color></b> f" };
        Assert.Equal( expected, Lines() );
        Assert.Equal( Array.ConvertAll( expected, line => "log " + line ), heard );
    }

    [Fact]
    public void MuteNonErrorsSilencesAllButErrors()
    {
        LogIt.MuteNonErrors = true;
        LogIt.Warn( "w" );
        LogIt.Warn( new StringBuilder(), "w" );
        LogIt.Warn( "C", "w" );
        LogIt.WarnFormat( "C", "w" );
        LogIt.Log( "l" );
        LogIt.Log( "C", "l" );
        LogIt.LogFormat( "l" );
        LogIt.Bribetia( new StringBuilder(), "t" );
        LogIt.Bribetia( "C", "t" );
        LogIt.Ralrano( "t" );
        LogIt.Tom( "t" );
        LogIt.Selbetia( "t" );
        LogIt.Ixmelix( "t" );
        LogIt.Error( "C", "e" );

        // Only the error's two lines remain; every other call printed nothing and told no
        // listener.
        Assert.Equal( new[] { "Error: C: e", "Analytics: error class=C message=e version=NULL" }, Lines() );
        Assert.Equal( new[] { "error C: e", "log C: e" }, heard );
    }
}
