// Stand-in for the vibration plugin (a device): prints each vibration.
using UnityEngine;

public static class Vibration
{
    public static void Vibrate(long milliseconds) => Host.Print("vibrate " + milliseconds + " ms");
}
