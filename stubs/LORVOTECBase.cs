// Stand-in for the vendor's ad SDK (LORVOTECBase). No ad, store or analytics service is reached:
// each call prints what the player would see or what would be sent. The rewarded video is ready and
// completes, unless the environment variable ADS_VIDEO is "none" (no video ready) or "fail" (it
// fails). The gift-code service refuses every code but one that a test's own call registered, once.
using System;
using System.Collections.Generic;

public class LORVOTECBase
{
    public static LORVOTECBase Instance = new LORVOTECBase();
    public bool videoReady = Environment.GetEnvironmentVariable("ADS_VIDEO") != "none";
    public bool videoCompletes = Environment.GetEnvironmentVariable("ADS_VIDEO") != "fail";
    private readonly Dictionary<string, int[]> giftCodes = new Dictionary<string, int[]>();

    public void ShowToast(string message) => Console.WriteLine("toast: " + message);

    public void ShowVideo(Action<bool> onClosed)
    {
        Console.WriteLine("ads: rewarded video");
        onClosed(videoReady && videoCompletes);
    }

    public void ShowInterstitial() => Console.WriteLine("ads: interstitial");
    public void ShowCrossPromotion() => Console.WriteLine("ads: cross-promotion");
    public void OpenReviewPage() => Console.WriteLine("store: review page");
    public void Track(string eventName, string value) => Console.WriteLine($"analytics: {eventName} {value}");

    public void RegisterGiftCode(string code, int hints, int skips) => giftCodes[code] = new[] { hints, skips };

    // Returns the hints and skips a code grants, or null when it is refused.
    public int[] RedeemGiftCode(string code)
    {
        giftCodes.Remove(code, out int[] rewards);
        Console.WriteLine("gift code " + code + (rewards == null ? ": refused" : ": accepted"));
        return rewards;
    }
}
