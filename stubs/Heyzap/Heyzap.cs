// Stand-in for the Heyzap ads SDK: a plain rewarded ad that Fetch makes available and Show plays to its end.
namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int flags) { }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        const string Tag = "default";
        static AdDisplayListener listener;
        static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }
        public static bool IsAvailable() { return available; }

        public static void Fetch()
        {
            available = true;
            listener?.Invoke("available", Tag);
        }

        // Plays the fetched ad to its end and uses it up.
        public static void Show()
        {
            if (!available) { listener?.Invoke("failed", Tag); return; }
            available = false;
            listener?.Invoke("show", Tag);
            listener?.Invoke("incentivized_result_complete", Tag);
            listener?.Invoke("hide", Tag);
        }
    }
}
