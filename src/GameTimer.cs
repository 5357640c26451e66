using System;

public static class GameTimer {

    // Unix time stamp (seconds) of the start of today, local time.
    public static long getCurrentDayTimeStamp() {
        return new DateTimeOffset(DateTime.Today).ToUnixTimeSeconds();
    }
}
