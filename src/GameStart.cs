using UnityEngine;
using SelneRa;

/// <summary>
/// The start of the game's first scene: creates the persistent objects, starts loading the bots,
/// and loads the asset bundle manifest once the connectivity state is first reported.
/// </summary>
public class GameStart : BaseBehaviour
{
    void Awake()
    {
        AsyncLoader.Init();
        new GameObject("InternetReachabilityVerifier").AddComponent<InternetReachabilityVerifier>();
        new GameObject("ConnectivityMonitor").AddComponent<ConnectivityMonitor>();
        new GameObject("CurrencyConsole").AddComponent<CurrencyConsole>();
        ConnectivityMonitor.OnInternetStateChange += OnFirstInternetState;
        BotsData.Init();
    }

    private void OnFirstInternetState(bool inIsAvailable)
    {
        ConnectivityMonitor.OnInternetStateChange -= OnFirstInternetState;
        AsyncLoader.LoadManifest();
    }
}
