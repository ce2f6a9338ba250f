using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using JalvoVio.Internal.Ads;
using UnityEngine;
using Xunit;

// The stand-ins hold static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test's scene, as Unity and the game make it: a GameObject with both scripts and the
/// game's receiver, InitSdk run, one frame, online. Results are read from standard output.
/// </summary>
public abstract class AdScene : IDisposable
{
    protected readonly GameObject game = new GameObject();
    protected readonly SuperSonicObject ads;
    protected readonly SuperSonicRewardAd rewardAd;
    protected readonly ClosedReceiver receiver;
    protected readonly IronSourceEvents network;
    protected readonly List<bool> results = new List<bool>();
    protected readonly string startOutput;
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected AdScene()
    {
        Console.SetOut(output);
        Online = true;
        ads = game.AddComponent<SuperSonicObject>();
        rewardAd = game.AddComponent<SuperSonicRewardAd>();
        receiver = game.AddComponent<ClosedReceiver>();
        ads.InitSdk("test-app-key", string.Empty);
        network = UnityEngine.Object.FindObjectOfType<IronSourceEvents>();
        Frames(0.1f);
        startOutput = Output();
    }

    protected static bool Online
    {
        set { Application.internetReachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
    }

    /// <summary>
    /// Runs frames of 0.1 s for the given time.
    /// </summary>
    protected static void Frames(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds * 10); frame++)
        {
            StandInPlayerLoop.Frame(0.1f);
        }
    }

    protected string Output()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    /// <summary>
    /// The analytics hits since the last read, each as "action label value".
    /// </summary>
    protected string[] Hits()
    {
        const string Prefix = "GoogleAnalytics: MediationTest ";
        return Output().Split('\n').Where(line => line.StartsWith(Prefix)).Select(line => line.Substring(Prefix.Length).Trim()).ToArray();
    }

    /// <summary>
    /// Shows a rewarded video and runs the frame that handles its opening.
    /// </summary>
    protected void ShowVideo()
    {
        rewardAd.ShowRewardAd("test", results.Add);
        Frames(0.1f);
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(game);
        UnityEngine.Object.Destroy(network.gameObject);
        Console.SetOut(console);
    }
}

public class ClosedReceiver : MonoBehaviour
{
    public int calls;

    void AdsClosedCallback()
    {
        calls++;
    }
}
