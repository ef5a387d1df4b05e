/*
 * Keeps one persistent monitor that reports whether the internet is usable and rebroadcasts
 * changes through the static OnInternetStateChange action. Start subscribes to
 * InternetReachabilityVerifier, and each status change invokes the action with
 * pIsInternetAvailable rather than the raw status. _ForceInternetDown can fake an outage only in
 * the editor.
 */
using UnityEngine;
using System;

public class ConnectivityMonitor : BaseBehaviour 
{
    public bool _ForceInternetDown = false;
    public static Action<bool> OnInternetStateChange;

    private static ConnectivityMonitor mInstance;

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
            DontDestroyOnLoad(gameObject);

            // We only want internet down as a feature in editor
            if (!SelneRa.PlatformUtilities.IsEditor())
            {
                _ForceInternetDown = false;
            }
        }
        else
        {
            // A later copy, such as one from a reloaded scene, is destroyed so the first monitor
            // stays the only one.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // NOTE : We are using the verified status, as this has worked better than reachability status in game
        InternetReachabilityVerifier.Instance.statusChangedDelegate += OnInternetStateChangedEvent;
    }

    private void OnInternetStateChangedEvent(InternetReachabilityVerifier.Status newStatus)
    {
        if (OnInternetStateChange != null)
        {
            // Listeners receive the combined result, so a forced outage reports false even when
            // the verifier says the net is verified.
            OnInternetStateChange(pIsInternetAvailable);
        }
    }

    /// <summary>
    /// False when no monitor exists or when forced down. Otherwise true only for NetVerified, so
    /// every other verifier status counts as offline.
    /// </summary>
    public static bool pIsInternetAvailable
    {
        get
        {
            if (mInstance != null)
            {
                if (mInstance._ForceInternetDown)
                {
                    return false;
                }

                return (InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified);
            }
            return false;
        }
    }
}
