using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SuperSonicObjectTests : AdScene
{
    [Fact]
    public void InitSdkStartsTheNetworkWithItsKey()
    {
        // The init line lists the rewarded video unit, so the video is loaded during InitSdk and
        // its Loaded hit is already in the start output.
        Assert.Contains("IronSource: init test-app-key for rewardedVideo, interstitial", startOutput);
        Assert.Contains("IronSource: integration validated", startOutput);
        Assert.Contains("GoogleAnalytics: MediationTest SuperReward Loaded 1", startOutput);
        Assert.True(rewardAd.IsReady);
    }

    [Fact]
    public void RequestInterstitialLoadsUnlessOneIsReady()
    {
        ads.RequestInterstitial();
        Frames(0.1f);
        Assert.Equal(new[] { "SuperIntersistial FetchSuccess 0" }, Hits());
        Assert.True(ads.IsFullScreenAdLoaded());
        // A second request while one is ready gives no hit, even over 0.5 s of frames.
        ads.RequestInterstitial();
        Frames(0.5f);
        Assert.Empty(Hits());
        // Offline, the same ready callback is logged with the NoInternet label.
        Online = false;
        network.onInterstitialAdReady();
        Frames(0.1f);
        Assert.Equal(new[] { "SuperIntersistial FetchSuccessNoInternet 0" }, Hits());
    }

    [Fact]
    public void FailedLoadRetriesAfter10sOnlineAnd60sOffline()
    {
        network.onInterstitialAdLoadFailed(new IronSourceError());
        Frames(0.1f);
        Assert.Equal(new[] { "SuperIntersistial FetchFailed1 0" }, Hits());
        Online = false;
        // The retry is due 10 s after the failure: no hit after 9.7 s, and by 10.5 s the retried
        // load has failed offline. The count restarts at 1 with the NoInternet label.
        Frames(9.6f);
        Assert.Empty(Hits());
        Frames(0.8f);
        Assert.Equal(new[] { "SuperIntersistial FetchFailedNoInternet1 0" }, Hits());
        // Offline, the next retry waits 60 s: nothing in the next 59.3 s, then the second failure
        // within 1 s.
        Frames(59.3f);
        Assert.Empty(Hits());
        Frames(1f);
        Assert.Equal(new[] { "SuperIntersistial FetchFailedNoInternet2 0" }, Hits());
    }

    /// <summary>
    /// Both scripts count failed loads alike: the rewarded video's lost availability is one.
    /// </summary>
    [Theory]
    [InlineData("SuperIntersistial")]
    [InlineData("SuperReward")]
    public void FailedLoadCounterStopsAt20AndRestartsWhenConnectivityChanges(string action)
    {
        List<string> hits = new List<string>();
        // There are two online failures, two offline ones, then 21 online ones. Each switch of
        // connectivity restarts the count at 1, and the 21st online failure still reads 20.
        foreach (bool online in new[] { true, true, false, false }.Concat(Enumerable.Repeat(true, 21)))
        {
            Online = online;
            if (action == "SuperReward")
            {
                network.onRewardedVideoAvailabilityChanged(false);
            }
            else
            {
                network.onInterstitialAdLoadFailed(new IronSourceError());
            }

            Frames(0.1f);
            hits.AddRange(Hits());
        }

        IEnumerable<string> labels = new[] { "FetchFailed1", "FetchFailed2", "FetchFailedNoInternet1", "FetchFailedNoInternet2" }
            .Concat(Enumerable.Range(1, 21).Select(n => "FetchFailed" + Math.Min(n, 20)));
        Assert.Equal(labels.Select(label => action + " " + label + " 0"), hits);
    }

    [Fact]
    public void ShownInterstitialLogsClickAndCloseAndTellsTheGame()
    {
        ads.RequestInterstitial();
        Frames(0.1f);
        // Discards the FetchSuccess hit so only the show's hits are compared.
        Hits();
        ads.ShowFullscreenAd();
        // ShowAd is logged during the call itself, before any frame runs.
        Assert.Equal(new[] { "SuperIntersistial ShowAd 0" }, Hits());
        Frames(0.1f);
        network.onInterstitialAdClicked();
        Frames(0.1f);
        Assert.Equal(new[] { "SuperIntersistial Click 0" }, Hits());
        network.onInterstitialAdClosed();
        Frames(0.1f);
        Assert.Equal(new[] { "SuperIntersistial Closed 0" }, Hits());
        // The close reaches the game through AdsClosedCallback exactly once.
        Assert.Equal(1, receiver.calls);
    }

    [Fact]
    public void FailedShowClosesThenLogsShowFailedOnALaterFrame()
    {
        ads.ShowFullscreenAd();
        Hits();
        Frames(0.1f);
        Assert.Equal(new[] { "SuperIntersistial Closed 0" }, Hits());
        Assert.Equal(1, receiver.calls);
        Frames(0.1f);
        Assert.Equal(new[] { "SuperIntersistial ShowFailed 0" }, Hits());
    }

    [Fact]
    public void PauseAndResumeReachTheNetwork()
    {
        StandInPlayerLoop.Pause(true);
        StandInPlayerLoop.Pause(false);
        // Replace strips carriage returns so the expected newline matches on any platform.
        Assert.Contains("IronSource: onApplicationPause True\nIronSource: onApplicationPause False", Output().Replace("\r", string.Empty));
    }

    [Fact]
    public void ApplicationQuitRequestQuits()
    {
        // Only Quit writes isPlaying, so it stays false for the rest of the run.
        ads.ApplicationQuitRequest();
        Assert.False(Application.isPlaying);
    }
}
