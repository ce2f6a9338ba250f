namespace JalvoVio.Internal
{
    using UnityEngine;

    /// <summary>
    /// Tells whether the device can reach the internet, from its state at the time of asking.
    /// </summary>
    public class NetworkChecker
    {
        public bool p_isConnectedToInternet
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }
    }
}
