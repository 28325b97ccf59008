/*
 * Writes errors, warnings and general messages to the Unity console and passes the same text to
 * two subscribable callbacks; errors also send an analytics custom event. Overloads that take an
 * object reduce it to its runtime type name, or "null", and hand off to the string overloads,
 * which build the "sender: message" text. MuteNonErrors makes every warning, log and colored
 * method return at once, while errors always go through. Each error is passed to ErrorEvent and
 * then to LogEvent, so a handler on both gets it twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class LogIt
{
    /// <summary>
    /// Raised only by Error(string, string), with the same "class: message" text that went to the
    /// console.
    /// </summary>
    public static Action<string> ErrorEvent;
    /// <summary>
    /// Raised by every method after it writes to the console, except on the early returns for
    /// missing input.
    /// </summary>
    public static Action<string> LogEvent;
    public static bool MuteNonErrors = false; // Warnings and logs are muted
    /// <summary>
    /// Name of the analytics custom event sent for each logged error; the next two constants are
    /// keys in its data.
    /// </summary>
    private const string CustomEventKey = "error";
    private const string ClassNameKey = "class";
    private const string MessageKey = "message";
    /// <summary>
    /// Rich-text prefixes, one for each colored method below, which the Unity console shows as bold
    /// colored labels.
    /// </summary>
    private const string BribetiaKey = "<b><color=olive>Rowan:</color></b> ";
    private const string RalranoKey = "<b><color=teal>Sasha:</color></b> ";
    private const string TomKey = "<b><color=brown>Quinn:</color></b> ";
    private const string SelbetiaKey = "<b><color=green>Harper:</color></b> ";
    private const string IxmelixKey = "<b><color=blue>Morgan:</color></b> ";
   
    /// <summary>
    /// Logs errors when something goes terribly wrong!
    /// </summary>
    public static void Error ( object reporter, string errorMessage )
    {
        // For example, a List<int> reporter becomes
        // "System.Collections.Generic.List`1[System.Int32]".
        var senderAsString = reporter == null ? "null" : reporter.GetType().ToString();
        Error( senderAsString, errorMessage );
    }

    public static void Error( string className, string errorMessage )
    {
        var isMissingClass = string.IsNullOrEmpty(className);
        var isMissingMessage = string.IsNullOrEmpty( errorMessage );
        // Only input with both parts empty is rejected; one empty part still logs, so class ""
        // with message "x" gives ": x".
        if ( isMissingClass && isMissingMessage )
        {
            Debug.LogError( Time.frameCount + " Cannot log error properly. Missing error to log." );
            return;
        }
        
        // Unlike warnings and sender logs, error text carries no frame number.
        var loggedMessage = className + ": " + errorMessage;
        Debug.LogError( loggedMessage );

        // Analytics
        var version = Application.version;
        // An empty version is sent as "NULL", so the version entry is never empty.
        if (string.IsNullOrEmpty( version ))
            version = "NULL";
        var eventData = new Dictionary<string, object>();
        // An empty part is left out of the event data rather than sent as an empty string.
        if ( !isMissingClass ) eventData[ClassNameKey] = className;
        if ( !isMissingMessage ) eventData[MessageKey] = errorMessage;
        eventData["version"] = version;
        UnityEngine.Analytics.Analytics.CustomEvent( CustomEventKey, eventData );

        if ( ErrorEvent != null ) ErrorEvent( loggedMessage );
        if ( LogEvent != null ) LogEvent( loggedMessage );
    }

    public static void ErrorFormat( string className, string format, params string[] args )
    {
        // An empty format returns before the class name is used, and neither event is raised.
        if ( string.IsNullOrEmpty( format ) )
        {
            Debug.LogError( "Cannot log error properly. Missing error to log." );
            return;
        }

        // string.Format throws FormatException when the format refers to more arguments than were
        // passed.
        var message = string.Format( format, args );
        Error( className, message );
    }

    /// <summary>
    /// Logs warnings when someone can fix the issue.
    /// e.g., missing arguments, unexpected values
    /// </summary>
    public static void Warn(object message)
    {
        if ( MuteNonErrors ) return;
        
        Debug.LogWarning( message );
        if ( LogEvent != null )
            LogEvent( message == null ? "null" : message.ToString() );
    }

    public static void Warn( object sender, string message )
    {
        if ( MuteNonErrors ) return;
        
        var senderAsString = sender == null ? "null" : sender.GetType().ToString();
        // A call with a string sender binds to Warn(string, string) at compile time, so a type
        // name is only taken from non-string senders.
        Warn( senderAsString, message );
    }

    public static void Warn( string className, string message )
    {
        if ( MuteNonErrors ) return;
        
        // For example, frame 120, class "Foo" and message "bar" give "120 Foo: bar".
        var loggedMessage = Time.frameCount + " " + className + ": " + message;
        Debug.LogWarning( loggedMessage );
        if ( LogEvent != null )
            LogEvent( loggedMessage );
    }

    public static void WarnFormat( string className, string format, params string[] args )
    {
        if ( MuteNonErrors ) return;
        
        // The console gets only the formatted text, while LogEvent also gets the class name in
        // front, and neither gets a frame number.
        Debug.LogWarningFormat( format, args );
        if ( LogEvent != null )
            LogEvent( className + ": " + string.Format( format, args ) );
    }

    /// <summary>
    /// Logs general information, understanding that the log may be removed during production
    /// </summary>
    public static void Log(object message)
    {
        if ( MuteNonErrors ) return;
        
        Debug.Log( message );
        if ( LogEvent != null )
            LogEvent( message == null ? "null" : message.ToString() );
    }
    public static void Log(object senderType, string message)
    {
        if ( MuteNonErrors ) return;

        var senderString = "";
        // A string sender is used as its text, not as "System.String", so Log("Loader", "done")
        // shows the sender as "Loader".
        if ( senderType is string )
            senderString += senderType as string;
        else
            senderString = senderType == null ? "null" : senderType.GetType().ToString();

        var loggedMessage = Time.frameCount + " " + senderString + ": " + message;
        Debug.Log(loggedMessage);
        if ( LogEvent != null )
            LogEvent( loggedMessage );
    }

    /// <summary>
    /// No sender or frame number is added, so the console and LogEvent get the same formatted text.
    /// </summary>
    public static void LogFormat( string format, params string[] args )
    {
        if ( MuteNonErrors ) return;

        Debug.LogFormat( format, args );
        if ( LogEvent != null )
            LogEvent( string.Format( format, args ) );
    }

    #region Colored Logs

    // WARNING: don't use tags in multi-line logs (i.e. actions on existing fields)

    public static void Bribetia( object sender, string message )
    {
        if ( MuteNonErrors ) return;

        var senderAsString = sender == null ? "null" : sender.GetType().ToString();
        Bribetia( senderAsString, message );
    }
    public static void Bribetia( string sender, string message )
    {
        if ( MuteNonErrors ) return;

        // Colored logs add no frame number; the object overload above first reduces the sender to
        // its type name.
        var loggedMessage = BribetiaKey + sender + ": " + message;
        Debug.Log( loggedMessage );
        if ( LogEvent != null )
            LogEvent( loggedMessage );
    }

    /// <summary>
    /// This method and the three after it take no sender and differ only in their prefix.
    /// </summary>
    public static void Ralrano( string message )
    {
        if ( MuteNonErrors ) return;

        var loggedMessage = RalranoKey + message;
        Debug.Log( loggedMessage );
        if ( LogEvent != null )
            LogEvent( loggedMessage );
    }
    public static void Tom( string message )
    {
        if ( MuteNonErrors ) return;

        var loggedMessage = TomKey + message;
        Debug.Log( loggedMessage );
        if ( LogEvent != null )
            LogEvent( loggedMessage );
    }
    public static void Selbetia( string message )
    {
        if ( MuteNonErrors ) return;

        var loggedMessage = SelbetiaKey + message;
        Debug.Log( loggedMessage );
        if ( LogEvent != null )
            LogEvent( loggedMessage );
    }
    public static void Ixmelix( string message )
    {
        if ( MuteNonErrors ) return;

        var loggedMessage = IxmelixKey + message;
        Debug.Log( loggedMessage );
        if ( LogEvent != null )
            LogEvent( loggedMessage );
    }
    #endregion
}
