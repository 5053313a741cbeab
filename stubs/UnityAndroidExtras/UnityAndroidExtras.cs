// Stand-in for the Android toast and alert plugin (a device): prints toasts and alerts; the host
// answers an open alert with answer(), which raises the matching event.
using System;
using UnityEngine;

public class UnityAndroidExtras
{
    public static UnityAndroidExtras instance { get; } = new UnityAndroidExtras();
    public static event Action onAlertViewButtonClicked;
    public static event Action onAlertViewNegativeButtonClicked;

    public void Init() => Host.Print("android extras ready");

    public void makeToast(string text, int length) => Host.Print("toast: " + text);

    public void alert(string text, string ok) => Host.Print("alert: " + text + " [" + ok + "]");

    public void alert(string text, string ok, string cancel) => Host.Print("alert: " + text + " [" + ok + "] [" + cancel + "]");

    /// <summary>The player taps the alert's positive or negative button.</summary>
    public void answer(bool positive)
    {
        if (positive) onAlertViewButtonClicked?.Invoke();
        else onAlertViewNegativeButtonClicked?.Invoke();
    }
}
