/*
 * Holds analytics event name templates and ordered funnels in a ScriptableObject asset that is
 * loaded lazily from Resources as "UpsightData". The string fields are format templates whose {0}
 * and {1} placeholders take values such as a level number. GetStepNumber maps an event to its
 * 1-based position within a named funnel. Values saved in the asset replace the defaults written
 * here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace SelneRa
{
    public class CGUpsightData : ScriptableObject
    {
        private static CGUpsightData mInstance;
        
        public string _GameProgressFunnel = "game_progress";
        public string _InitialLoading = "loading_start";
        public string _ProductConfigReady = "product_config_ready";
        public string _ResourceManagerReady = "resource_manager_ready";
        public string _PrefetchingStateDone = "prefetching_state_done";
        public string _LoadingMainScene = "loading_main_scene";
        public string _InitGuestLogin = "init_guest_login";
        public string _GuestLoginComplete = "guest_login_complete";
        public string _LoadingFirstLevelAssets = "loading_first_level_assets";
        public string _LoadedFirstLevelAssets = "loaded_first_level_assets_{0}";
        public string _FirstLevelAssetsReady = "first_level_assets_ready";
        public string _InitialLoadingComplete = "loading_complete";
        /// <summary>
        /// Example: string.Format with this template and 3 gives "level3_started".
        /// </summary>
        public string _LevelStarted = "level{0}_started";
        public string _LevelTutorial = "level{0}_tutorial{1}";
        public string _LevelTaskComplete = "level{0}_tasks_completed";
        public string _LevelMovesLeftAnim = "level{0}_moves_left_anim";
        public string _LevelComplete = "level{0}_complete";
        public string _EndLevelOpen = "level{0}_result_open";
        public string _EndLevelButton = "level{0}_result_button_{1}";
        public string _EndLevelClose = "level{0}_result_close";
        public string _LevelCompletionReward = "level{0}_reward";
        public string _LevelClick = "level{0}_click";
        public string _LevelClickPlay = "level{0}_clickplay";
        public string _NextCityUnlocked = "level{0}_nextcity_unlocked";
        public string _NextCityLocked = "level{0}_nextcity_locked";
        public string _MenuTutorial = "tutorial{0}_after_level{1}";
        public string _LevelMatching = "level{0}_match{1}";
        public string _CityEnter = "city_play_{0}";

        public List<CGUpsightFunnel> _Funnels = new List<CGUpsightFunnel>();

        /// <summary>
        /// If the load returns null, mInstance stays null, and every later access tries the load
        /// again.
        /// </summary>
        public static CGUpsightData pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = ResourceManager.LoadFromResources<CGUpsightData>("UpsightData");
                }

                return mInstance;
            }
        }

        /// <summary>
        /// Returns 0 when the list is empty, the funnel is missing, or the event is not in it.
        /// Otherwise it returns the event's index plus one. Example: events ["a","b","c"] and event
        /// "b" give index 1, so step 2. With repeated names, the first funnel and the first
        /// matching event win.
        /// </summary>
        public int GetStepNumber(string inFunnelName, string inEventName)
        {
            int funnelStep = 0;

            if(pInstance != null && _Funnels.Count > 0)
            {
                CGUpsightFunnel upsightFunnel = _Funnels.Find((CGUpsightFunnel tempFunnel) => { return tempFunnel._FunnelName == inFunnelName; });
                if(upsightFunnel != null && upsightFunnel._Events.Exists((string eventName) => { return eventName == inEventName; }))
                {
                    int index = upsightFunnel._Events.FindIndex((string eventName) => { return eventName == inEventName; });
                    funnelStep = index + 1;
                }
            }

            return funnelStep;
        }

        [Serializable]
        public class CGUpsightFunnel
        {
            public string _FunnelName;
            public List<string> _Events = new List<string>();
        }
    }
}
