// Stand-in for the Android permission plugin (a device): a request prints a line and is granted.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidPermission { CAMERA }

public static class UniAndroidPermission
{
    /// <summary>What the player has granted so far (the host may clear it).</summary>
    public static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();

    public static bool IsPermitted(AndroidPermission permission) => granted.Contains(permission);

    public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
    {
        Host.Print("permission asked: " + permission + ", granted");
        granted.Add(permission);
        onAllow?.Invoke();
    }
}
