// Stand-in for the InternetReachabilityVerifier plugin: the network is always verified.
using UnityEngine;

public class InternetReachabilityVerifier
{
    const string DEBUG_LOG_PREFIX = "[InternetReachabilityVerifier] ";

    public enum Status
    {
        NetVerified
    }

    static InternetReachabilityVerifier _instance;

    /// <summary>
    /// The plugin itself sets its status from its own network checks; here it never leaves
    /// NetVerified.
    /// </summary>
    readonly Status _status = Status.NetVerified;

    public static InternetReachabilityVerifier Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InternetReachabilityVerifier();
                Debug.Log(DEBUG_LOG_PREFIX + "Network " + _instance._status);
            }
            return _instance;
        }
    }

    public Status status { get { return _status; } }
}
