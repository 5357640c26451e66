/// <summary>
/// Plays back the last recording through Everyplay's static call.
/// </summary>
public static class RecordingController {

    public static void ShowLastVideo() {
        Everyplay.PlayLastRecording();
    }
}
