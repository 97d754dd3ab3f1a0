// Stand-in for Firebase Analytics (Firebase.Analytics): each event is written to the log.
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, double parameterValue) =>
            Debug.Log("Analytics " + name + " " + parameterName + "=" + parameterValue);
    }
}
