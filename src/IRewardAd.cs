namespace JalvoVio.Internal.Ads
{
    using System;

    /// <summary>
    /// What the game calls on its rewarded video object.
    /// </summary>
    public interface IRewardAd
    {
        bool IsReady { get; }

        void InitializeAndRequest(string id);

        void ShowRewardAd(string id, Action<bool> callback);
    }
}
