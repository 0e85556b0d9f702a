// Stand-in for the SteamManager script that Steamworks.NET users keep beside it: it tells whether
// the Steam API has been initialised (here, once SteamAPI.Init() has succeeded).
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => SteamAPI.initialized;
}
