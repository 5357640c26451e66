// Stands in for the Everyplay video service (shut down): answers supported unless a test says otherwise, and logs.
using UnityEngine;

public static class Everyplay {
    public static bool Supported = true, RecordingSupported = true;

    public static bool IsSupported() { return Supported; }
    public static bool IsRecordingSupported() { return RecordingSupported; }
    public static void Show() { Debug.Log("[Everyplay] Show"); }
    public static void PlayLastRecording() { Debug.Log("[Everyplay] Play last recording"); }
}
