// Stand-in for Steamworks.NET: there is no Steam client here, so SteamManager.Initialized is false
// unless a test sets it; the overlay only records and prints the page it was asked to show.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public enum EActivateGameOverlayToWebPageMode
    {
        k_EActivateGameOverlayToWebPageMode_Default = 0
    }

    public static class SteamManager
    {
        public static bool Initialized { get; internal set; }
    }

    public static class SteamFriends
    {
        public static readonly List<string> OpenedPages = new List<string>();

        public static void ActivateGameOverlayToWebPage(string p_url, EActivateGameOverlayToWebPageMode p_mode)
        {
            OpenedPages.Add(p_url);
            Debug.Write("[steam overlay] " + p_url);
        }
    }
}
