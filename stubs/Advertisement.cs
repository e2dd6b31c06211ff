// Stand-in for the Unity Ads service (UnityEngine.Advertisements), which is not rebuilt: no network;
// an initialized service is ready, and Show prints "ad shown".
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static string gameId;

        public static void Initialize(string gameId)
        {
            Advertisement.gameId = gameId;
        }

        public static bool IsReady()
        {
            return gameId != null;
        }

        public static void Show()
        {
            Console.WriteLine("ad shown");
        }
    }
}
