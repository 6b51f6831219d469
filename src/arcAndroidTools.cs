/*
 * Returns true unless Unity reports no network reachability at all.
 */
using UnityEngine;

public static class arcAndroidTools
{
    public static bool IsInternetConnect()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
