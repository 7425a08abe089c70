// Stand-in for the ad service: no ad network; it prints what it would show, and a rewarded video
// reports itself watched to its end.
using System;

namespace SC
{
}

public class Advertisement
{
    public static Advertisement Instance { get; } = new Advertisement();

    public Action<string> rewardedDelegate;

    public void InitAdsInGame() => Console.WriteLine("ads: initialised");

    public void ShowAdmobBar() => Console.WriteLine("ads: banner shown");

    public void ShowInterstitialInDuration() => Console.WriteLine("ads: interstitial shown");

    public void ShowRewardedVideo()
    {
        Console.WriteLine("ads: rewarded video watched");
        rewardedDelegate?.Invoke("");
    }
}
