using UnityEngine;
using System;

namespace SelneRa
{
    public static class PlatformUtilities
    {
        /// <summary>
        /// The CDN address comes from the setting SELNERA_CDN_URL; a build without one is a local build.
        /// </summary>
        private static string pCDNURL
        {
            get { return Environment.GetEnvironmentVariable("SELNERA_CDN_URL"); }
        }

        public static bool IsEditor()
        {
            return Application.isEditor;
        }

        public static string GetPersistentDataPath()
        {
            return Application.persistentDataPath;
        }

        /// <summary>
        /// The folder of the data shipped with the game, as a file:// URL when inAsURL is true.
        /// </summary>
        public static string GetPlatformAssetPath(bool inAsURL)
        {
            return (inAsURL ? "file://" : "") + Application.streamingAssetsPath;
        }

        /// <summary>
        /// The platform's asset bundle folder, which is also the name of its manifest bundle.
        /// </summary>
        public static string GetAssetFolderPath()
        {
#if UNITY_IOS
            return "iOS";
#else
            return "Android";
#endif
        }

        public static string GetCDNPath(string inPath)
        {
            return pCDNURL + "/" + inPath;
        }

        public static bool IsLocalBuild()
        {
            return string.IsNullOrEmpty(pCDNURL);
        }
    }
}
