// The start: does Unity's part (a GameObject with the scripts, frames, the network's callbacks)
// and the game's calls. Usage: dotnet run --project example [APP_KEY]
using System;
using JalvoVio.Internal.Ads;
using UnityEngine;

GameObject game = new GameObject();
IAdEvents ads = game.AddComponent<SuperSonicObject>();
IRewardAd rewardAd = game.AddComponent<SuperSonicRewardAd>();
game.AddComponent<AdsClosedReceiver>();
ads.InitSdk(args.Length > 0 ? args[0] : "example-app-key", string.Empty);
IronSourceEvents network = UnityEngine.Object.FindObjectOfType<IronSourceEvents>();
for (int frame = 1; Application.isPlaying; frame++)
{
    StandInPlayerLoop.Frame(1f / 30);
    switch (frame)
    {
        case 2:
            ads.RequestInterstitial();
            break;
        case 4:
            ads.ShowFullscreenAd();
            break;
        case 6:
            // The person closes the interstitial.
            network.onInterstitialAdClosed();
            break;
        case 8:
            rewardAd.ShowRewardAd("example", rewarded => Console.WriteLine("Game: reward callback " + rewarded));
            break;
        case 10:
            // The person watches to the reward and closes the video.
            network.onRewardedVideoAdRewarded(new IronSourcePlacement());
            network.onRewardedVideoAdClosed();
            break;
        case 20:
            ads.ApplicationQuitRequest();
            break;
    }
}

Console.WriteLine("Game: quit");

/// <summary>
/// The game's receiver of the message that SuperSonicObject sends when an interstitial closes.
/// </summary>
class AdsClosedReceiver : MonoBehaviour
{
    void AdsClosedCallback()
    {
        Console.WriteLine("Game: AdsClosedCallback");
    }
}
