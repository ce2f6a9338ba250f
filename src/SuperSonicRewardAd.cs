/*
 * Wraps IronSource rewarded video and reports one result per show to the caller's callback. SDK
 * handlers raise volatile flags, and Update runs the matching Perform method, at most one per
 * frame. The reward handler also sets isRewarded directly. ShowRewardAd resets the per-show state.
 * The notified flag then lets only the first of PerformOnAdRewarded, PerformOnAdClosed or the
 * delayed NotifyResult call the callback. Delays run through the RealTimeInvoke coroutine, which
 * counts unscaled time.
 */
namespace JalvoVio.Internal.Ads
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class SuperSonicRewardAd : MonoBehaviour, IRewardAd
    {
        /// <summary>
        /// True from ShowRewardAd until the close is handled; while true, resuming the app
        /// schedules a fallback close.
        /// </summary>
        private bool adClosedNotInvoked;
        private bool isRewarded;
        private Action<bool> adResultCallback;
        private Coroutine performLoadAdCor;

        private volatile bool perform_onAdLoaded;
        private volatile bool perform_onAdFailedToLoad;
        private volatile bool perform_onAdOpening;
        private volatile bool perform_onAdStarted;
        private volatile bool perform_onAdFailedShow;
        private volatile bool perform_onAdClosed;
        private volatile bool perform_onAdRewarded;
        private volatile bool perform_onAdLeavingApplication;
        
        private int fetchFailedCounter;
        private bool notified;
        private bool lastNoInternet = true;

        public bool IsReady
        {
            get { return IronSource.Agent.isRewardedVideoAvailable(); }
        }

        public void InitializeAndRequest(string id)
        {
        }
        
        void OnEnable()
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent += OnRewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += OnRewardedVideoShowFailEvent;
        }
        
        void OnDisable()
        {
            IronSourceEvents.onRewardedVideoAdOpenedEvent -= OnRewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= OnRewardedVideoShowFailEvent;
        }

        void Update()
        {
            if (perform_onAdLoaded)
            {
                perform_onAdLoaded = false;
                PerformOnAdLoaded();
            }
            else if (perform_onAdFailedToLoad)
            {
                perform_onAdFailedToLoad = false;
                PerformOnAdFailedToLoad();
            }
            else if (perform_onAdOpening)
            {
                perform_onAdOpening = false;
                PerformOnAdOpening();
            }
            else if (perform_onAdStarted)
            {
                perform_onAdStarted = false;
                PerformOnAdStarted();
            }
            else if (perform_onAdClosed)
            {
                // Cleared before PerformOnAdClosed so a pending fallback from OnApplicationPause
                // does nothing when it fires.
                adClosedNotInvoked = false;
                perform_onAdClosed = false;
                PerformOnAdClosed();
            }
            else if (perform_onAdRewarded)
            {
                perform_onAdRewarded = false;
                PerformOnAdRewarded();
            }
            else if (perform_onAdLeavingApplication)
            {
                perform_onAdLeavingApplication = false;
                PerformOnAdLeavingApplication();
            }
            else if (perform_onAdFailedShow)
            {
                perform_onAdFailedShow = false;
                PerformOnAdFailedToShow();
            }
        }

        void NotifyResult()
        {
            // Once notified is set, a later timer call does nothing, so a reward reported during
            // the 0.8-second wait isn't reported twice.
            if (!notified)
            {
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "Closed", isRewarded ? 1 : 0);
                notified = true;
                adResultCallback(isRewarded);
            }
        }

        void InvokeCloseIfNeeded()
        {
            if (adClosedNotInvoked)
            {
                adClosedNotInvoked = false;
                PerformOnAdClosed();
            }
        }
        
        void VideoAvailabilityChangedEvent(bool canShowAd)
        {
            if (canShowAd)
            {
                perform_onAdLoaded = true;
            }
            else
            {
                perform_onAdFailedToLoad = true;
            }
        }
        
        void OnRewardedVideoShowFailEvent(IronSourceError error)
        {
            // A failed show also raises the close flag, so the caller still gets a result:
            // isRewarded stays false and NotifyResult reports false after the 0.8-second wait.
            perform_onAdClosed = true;
            perform_onAdFailedShow = true;
        }
        
        void OnRewardedVideoAdOpenedEvent()
        {
            perform_onAdOpening = true;
            // Reset when the video opens, so only a reward event from this showing counts.
            isRewarded = false;
        }
        
        void OnRewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            perform_onAdRewarded = true;
            isRewarded = true;
        }
        
        void OnRewardedVideoAdClosedEvent()
        {
            perform_onAdClosed = true;
        }

        void LoadAd()
        {
        }
        
        public void ShowRewardAd(string id, Action<bool> callback)
        {
            // When no video is available, the callback is neither stored nor called.
            if (IsReady)
            {
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "ShowVideo", Singleton<NetworkChecker>.Instance.p_isConnectedToInternet ? 1 : 0);
                notified = false;
                adClosedNotInvoked = true;
                isRewarded = false;
                adResultCallback = callback;
                IronSource.Agent.showRewardedVideo();
            }
        }
        
        void OnApplicationPause(bool paused)
        {
            // On resume, if the close hasn't been handled yet, InvokeCloseIfNeeded runs after 1.5
            // seconds of real time and skips the close if it arrived meanwhile.
            if (!paused)
            {
                if (adClosedNotInvoked)
                {
                    StartCoroutine(RealTimeInvoke(InvokeCloseIfNeeded, 1.5f));
                }
            }
        }
        
        /// <summary>
        /// Adds unscaledDeltaTime/duration each frame, so Time.timeScale doesn't stretch the delay,
        /// then calls func on the main thread. Example: duration 0.8 at 60 frames per second adds
        /// about 0.0208 per frame and fires after about 48 frames.
        /// </summary>
        IEnumerator RealTimeInvoke(Action func, float duration)
        {
            float t = 0.0f;
            while (t < 1.0f)
            {
                t += Time.unscaledDeltaTime / duration;
                yield return 0;
            }
            
            func();
        }

        void PerformOnAdFailedToShow()
        {
            GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "ShowFailed", Singleton<NetworkChecker>.Instance.p_isConnectedToInternet ? 1 : 0);
            Debug.Log("RewardSonic: AdFailedToShow");
        }

        void PerformOnAdLoaded()
        {
            GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "Loaded", Singleton<NetworkChecker>.Instance.p_isConnectedToInternet ? 1 : 0);
            Debug.Log("RewardSonic: OnAdLoaded");
        }

        void PerformOnAdFailedToLoad()
        {
            // Same streak rule as the interstitial: capped at 20 and reset to 1 when connectivity
            // differs from the last failure; lastNoInternet starting true makes the first online
            // failure log FetchFailed1.
            if (fetchFailedCounter < 20)
            {
                fetchFailedCounter++;
            }
            
            if (Singleton<NetworkChecker>.Instance.p_isConnectedToInternet)
            {
                if (lastNoInternet)
                {
                    fetchFailedCounter = 1;
                }
                
                lastNoInternet = false;
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "FetchFailed" + fetchFailedCounter, 0);
            }
            else
            {
                if (!lastNoInternet)
                {
                    fetchFailedCounter = 1;
                }
                
                lastNoInternet = true;
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "FetchFailedNoInternet" + fetchFailedCounter, 0);
            }
            
            // The retry waits 60 seconds of real time whether online or offline.
            StartCoroutine(RealTimeInvoke(LoadAd, 60.0f));

            Debug.Log("RewardSonic: OnAdFailedToLoad");
        }

        void PerformOnAdOpening()
        {
            Debug.Log("RewardSonic: OnAdOpening");
        }

        void PerformOnAdStarted()
        {
            Debug.Log("RewardSonic: OnAdStarted");
        }

        void PerformOnAdClosed()
        {
            // When rewarded, it reports true at once. Otherwise it waits 0.8 seconds so a reward
            // event arriving just after the close can still report true; NotifyResult then reports
            // isRewarded.
            if (isRewarded && !notified)
            {
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "Closed", isRewarded ? 1 : 0);
                notified = true;
                adResultCallback(true);
            }
            else
            {
                StartCoroutine(RealTimeInvoke(NotifyResult, 0.8f));
            }

            Debug.Log("RewardSonic: OnAdClosed");

            // The 2-second reload starts only while no coroutine is stored in performLoadAdCor.
            if (performLoadAdCor == null)
            {
                performLoadAdCor = StartCoroutine(RealTimeInvoke(LoadAd, 2.0f));
            }
        }

        void PerformOnAdRewarded()
        {
            // The reward reports true immediately unless the close or the timer already reported.
            if (!notified)
            {
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperReward", "Closed", isRewarded ? 1 : 0);
                notified = true;
                adResultCallback(true);
            }
            
            Debug.Log("RewardSonic: OnAdRewarded");
        }

        void PerformOnAdLeavingApplication()
        {
            Debug.Log("RewardSonic: OnAdLeavingApplication");
        }
    }
}
