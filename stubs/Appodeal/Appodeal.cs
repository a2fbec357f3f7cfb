// Stand-in for an ad service's client (outside code): AppodealAds.Unity.Api.Appodeal, written from
// its caller in src/ (GameMaster, free builds). An ad service is not rebuilt: the stand-in shows no
// ad and logs each call.
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal.initialize(" + appKey + ", " + adTypes + "): no ad service (stand-in)");
        }

        public static void show(int adTypes)
        {
            Debug.Log("Appodeal.show(" + adTypes + "): no ad (stand-in)");
        }
    }
}
