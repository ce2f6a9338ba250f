/*
 * Checks the rewarded video script in the same scene, with each show's outcome gathered in results
 * by the callback that ShowVideo passes. The tests pin when that callback runs: true once per
 * rewarded show, false only some time after a close or failure without reward, and never when no
 * video was available.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SuperSonicRewardAdTests : AdScene
{
    [Fact]
    public void AvailabilityIsFollowed()
    {
        // IsReady follows availability at once, while the hit waits for a frame.
        network.onRewardedVideoAvailabilityChanged(false);
        Assert.False(rewardAd.IsReady);
        Frames(0.1f);
        Assert.Equal(new[] { "SuperReward FetchFailed1 0" }, Hits());
        // Offline, a regained video is still logged as Loaded, unlike the interstitial's
        // NoInternet success.
        Online = false;
        network.onRewardedVideoAvailabilityChanged(true);
        Assert.True(rewardAd.IsReady);
        Frames(0.1f);
        Assert.Equal(new[] { "SuperReward Loaded 0" }, Hits());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RewardReportsTrueOncePerShow(bool closeInSameFrame)
    {
        ShowVideo();
        Assert.Equal(new[] { "SuperReward ShowVideo 1" }, Hits());
        network.onRewardedVideoAdRewarded(new IronSourcePlacement());
        // Whether the close comes in the reward's frame or later, true is reported once over the
        // next 2 s.
        if (!closeInSameFrame)
        {
            Frames(0.1f);
            Assert.Equal(new[] { true }, results);
        }

        network.onRewardedVideoAdClosed();
        Frames(2f);
        Assert.Equal(new[] { true }, results);
        // The close after a reward carries 1, against 0 for a close without one.
        Assert.Single(Hits(), "SuperReward Closed 1");
    }

    [Fact]
    public void CloseWithoutRewardReportsFalseAfter08s()
    {
        ShowVideo();
        network.onRewardedVideoAdClosed();
        // The false result comes between 0.7 and 1.2 s after the close.
        Frames(0.7f);
        Assert.Empty(results);
        Frames(0.5f);
        Assert.Equal(new[] { false }, results);
        Assert.Contains("SuperReward Closed 0", Hits());
    }

    [Fact]
    public void NothingIsShownWhenNoVideoIsReady()
    {
        network.onRewardedVideoAvailabilityChanged(false);
        Frames(0.1f);
        Hits();
        ShowVideo();
        // No result and no hit appear even after 3 s.
        Frames(3f);
        Assert.Empty(results);
        Assert.Empty(Hits());
    }

    [Fact]
    public void ResumeWithoutACloseRunsTheClosePathAfter15s()
    {
        ShowVideo();
        StandInPlayerLoop.Pause(true);
        StandInPlayerLoop.Pause(false);
        // No close came from the network, yet false arrives between 1.9 and 2.4 s after the
        // resume.
        Frames(1.9f);
        Assert.Empty(results);
        Frames(0.5f);
        Assert.Equal(new[] { false }, results);
    }

    [Fact]
    public void FailedShowLogsShowFailedAndReportsFalse()
    {
        ShowVideo();
        Hits();
        network.onRewardedVideoAdShowFailed(new IronSourceError());
        Frames(0.1f);
        // ShowFailed appears on the second frame after the failure, and the false result follows
        // within a second.
        Assert.Empty(Hits());
        Frames(0.1f);
        Assert.Equal(new[] { "SuperReward ShowFailed 1" }, Hits());
        Frames(1f);
        Assert.Equal(new[] { false }, results);
        Assert.Equal(new[] { "SuperReward Closed 0" }, Hits());
    }
}
