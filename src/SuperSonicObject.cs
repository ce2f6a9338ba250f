/*
 * Bridges IronSource interstitial ads into the game. InitSdk starts the SDK. OnEnable and
 * OnDisable attach and detach handlers on IronSource's static events. Each handler only logs and
 * raises a volatile flag. Update consumes at most one flag per frame on Unity's main thread: it
 * sends analytics events, forwards a close as an AdsClosedCallback message, and schedules a reload
 * after a load failure. A failure counter and the last connectivity state persist across failures,
 * so each failure label carries a streak number.
 */
namespace JalvoVio.Internal.Ads
{
    using UnityEngine;
    using UnityEngine.UI;
    
    public class SuperSonicObject : MonoBehaviour, IAdEvents
    {
        /// <summary>
        /// Set inside the SDK handlers and cleared by Update; volatile, so Update reads the
        /// handlers' latest writes on the next frame.
        /// </summary>
        private volatile bool performClose;
        private volatile bool performFetchFailed;
        private volatile bool performClick;
        private volatile bool performShow;
        private volatile bool performFetchSuccess;
        private volatile bool performShowFailed;
        
        /// <summary>
        /// Current streak of load failures under one connectivity state, capped at 20 and appended
        /// to the analytics label.
        /// </summary>
        private int fetchFailedCounter;
        private bool lastNoInternet = true;

        public void InitSdk(string id, string bannerId)
        {
            // The new GameObject hosts the IronSourceEvents component that receives SDK callbacks;
            // the agent is initialized for both rewarded video and interstitial units.
            GameObject target = new GameObject();
            target.AddComponent<IronSourceEvents>();
            IronSource.Agent.init(id, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);
            IronSource.Agent.validateIntegration();
        }
        
        void OnEnable()
        {
            IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
            IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
            IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
            IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
            IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
            IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        }
        
        void OnDisable()
        {
            IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialAdReadyEvent;
            IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialAdLoadFailedEvent;
            IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
            IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
            IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
            IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
            IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
        }
        
        void InterstitialAdLoadFailedEvent(IronSourceError error)
        {
            performFetchFailed = true;
            Debug.Log("SuperSonic:LoadFailed");
        }
        
        void InterstitialAdShowSucceededEvent()
        {
            performShow = true;
            Debug.Log("SuperSonic:Show");
        }
        
        /// <summary>
        /// A failed show also raises the close flag, so listeners for AdsClosedCallback are still
        /// released; Update handles the close first and logs ShowFailed on a later frame.
        /// </summary>
        void InterstitialAdShowFailedEvent(IronSourceError error)
        {
            performClose = true;
            performShowFailed = true;
            Debug.Log("SuperSonic:FailedShow");
        }
        
        void InterstitialAdClickedEvent()
        {
            performClick = true;
            Debug.Log("SuperSonic:AdClicked");
        }
        
        void InterstitialAdClosedEvent()
        {
            performClose = true;
            Debug.Log("SuperSonic:Close");
        }
        
        void InterstitialAdReadyEvent()
        {
            performFetchSuccess = true;
            Debug.Log("SuperSonic:Fetched");
        }
        
        void InterstitialAdOpenedEvent()
        {
        }
        
        void OnApplicationPause(bool isPaused)
        {
            IronSource.Agent.onApplicationPause(isPaused);
        }
        
        void Update()
        {
            if (performClose)
            {
                performClose = false;
                
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperIntersistial", "Closed", 0);
                // SendMessage calls AdsClosedCallback on every MonoBehaviour on this GameObject,
                // and DontRequireReceiver avoids an error when none defines it.
                SendMessage("AdsClosedCallback", SendMessageOptions.DontRequireReceiver);
            }
            else if (performFetchFailed)
            {
                // Example: starting at 0 with lastNoInternet true, an online failure raises the
                // counter to 1, the state change resets it to 1, and FetchFailed1 is logged; the
                // next online failure logs FetchFailed2. At 20 the counter stays at 20. Going
                // offline resets the streak and logs FetchFailedNoInternet1.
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
                    GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperIntersistial", "FetchFailed" + fetchFailedCounter, 0);
                }
                else
                {
                    if (!lastNoInternet)
                    {
                        fetchFailedCounter = 1;
                    }
                    
                    lastNoInternet = true;
                    GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperIntersistial", "FetchFailedNoInternet" + fetchFailedCounter, 0);
                }
                
                // Retries by method name after 10 seconds online or 60 offline;
                // RequestInterstitial loads only when no interstitial is ready.
                Invoke("RequestInterstitial", Singleton<NetworkChecker>.Instance.p_isConnectedToInternet ? 10 : 60);
                performFetchFailed = false;
            }
            else if (performClick)
            {
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperIntersistial", "Click", 0);
                performClick = false;
            }
            else if (performFetchSuccess)
            {
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperIntersistial", "FetchSuccess" + (Singleton<NetworkChecker>.Instance.p_isConnectedToInternet ? string.Empty : "NoInternet"), 0);
                performFetchSuccess = false;
            }
            else if (performShow)
            {
                performShow = false;
            }
            else if (performShowFailed)
            {
                GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperIntersistial", "ShowFailed" + (Singleton<NetworkChecker>.Instance.p_isConnectedToInternet ? string.Empty : "NoInternet"), 0);
                performShowFailed = false;
            }
        }

        public void ApplicationQuitRequest()
        {
            Application.Quit();
        }

        public bool IsFullScreenAdLoaded()
        {
            return IronSource.Agent.isInterstitialReady();
        }

        /// <summary>
        /// ShowAd is logged before the SDK call, whether or not an ad is ready; the outcome arrives
        /// later through the show and close handlers.
        /// </summary>
        public void ShowFullscreenAd()
        {
            GoogleAnalyticsV4.instance.LogEvent("MediationTest", "SuperIntersistial", "ShowAd", 0);
            IronSource.Agent.showInterstitial();
        }

        public void RequestInterstitial()
        {
            if (!IsFullScreenAdLoaded())
            {
                IronSource.Agent.loadInterstitial();
            }
        }

        public bool IsBannerLoaded()
        {
            return false;
        }

        public void ShowBannerAd()
        {
        }

        public void HideBannerAd()
        {
        }

        public void RequestBanner()
        {
        }
    }
}
