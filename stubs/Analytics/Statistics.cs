// Stands in for the analytics service: logs each event.
using UnityEngine;

public static class Statistics {
    public static void SendEvent(string category, string action, string label, int value) {
        Debug.Log("[Statistics] " + category + " | " + action + " | " + label + " | " + value);
    }
}
