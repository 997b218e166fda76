/*
 * True whenever a carrier or local network is reachable; nothing is actually requested.
 */
using UnityEngine;

public static class Helpers
{
    public static bool InternetIsConnected
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }
}
