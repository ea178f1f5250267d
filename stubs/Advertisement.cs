// Stand-in for the ad service: it shows no ad, counts the ads asked for and reports each one as
// watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int adsShown;

        public static void Show(Action onFinished)
        {
            adsShown++;
            onFinished();
        }
    }
}
