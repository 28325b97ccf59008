// Stand-in for the Unity engine's analytics service: nothing is sent anywhere; each event is
// printed with all its entries on one line, so what was sent can be seen.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent( string customEventName, IDictionary<string, object> eventData )
        {
            Debug.Log( "Analytics: " + customEventName + string.Concat( eventData.Select( entry => " " + entry.Key + "=" + entry.Value ) ) );
        }
    }
}
