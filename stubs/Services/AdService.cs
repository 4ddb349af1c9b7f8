// Stand-in for the ad network: shows no ad, reports what was asked to the host.
using UnityEngine;

public static class AdService {
    public static void ShowInterstitial(string _placement) {
        Engine.Report("ad: " + _placement + " shown");
    }
}
