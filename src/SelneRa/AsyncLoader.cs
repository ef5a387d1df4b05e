/*
 * Runs a single persistent component that polls queued resource loads every frame and loads the
 * AssetBundleManifest. Load queues a ResourceManager resource. Each frame, Update calls
 * OnLoadingComplete for every finished resource and drops entries whose resource or mObject has
 * become null. LoadManifest picks a CDN, cached or shipped source and starts a WWW request. Update
 * then passes the manifest to OnManifestLoadedEvent, writes out a downloaded copy, or retries from
 * a local source on failure. Init must run before Load, Remove, Dump or LoadManifest, because they
 * use mInstance directly.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

namespace SelneRa
{
	public class AsyncLoader : BaseBehaviour
	{
        /// <summary>
        /// Queue of pending resources, created only in the surviving instance's Awake.
        /// </summary>
        private List<ResourceManager.Resource> mObjects;
		private static AsyncLoader mInstance;
        private WWW mManifestObj;
        /// <summary>
        /// Makes sure a finished manifest request is handled once; LoadManifest resets it for each
        /// new request.
        /// </summary>
        private bool mManifestLoaded;

        public static Action<AssetBundleManifest> OnManifestLoadedEvent;
		private void Awake()
		{
			if(mInstance == null)
			{
				mInstance = this;
				gameObject.isStatic = true;
				DontDestroyOnLoad(gameObject);

                mObjects = new List<ResourceManager.Resource>();
			}
			else
			{
                CGDebug.LogError("Duplicate instance found, deleting it : " + name, CGDebug.Mask.None, CGDebug.Priority.High);
				Destroy(gameObject);
			}
		}
		
		public static void Init()
		{
			if (mInstance == null)
			{
				new GameObject("AsyncLoader").AddComponent<AsyncLoader>();
			}
        }
		private void Update()
		{
			// After RemoveAt(i), the next entry moves into slot i, and i-- keeps the loop from
			// skipping it.
			for(int i = 0; i < mObjects.Count; i++)
			{
				ResourceManager.Resource resource = mObjects[i];
				if (resource == null || resource.mObject == null)
				{
					// resource deleted
					mObjects.RemoveAt(i); i--;
				}
				else if (resource.IsDone())
				{
                    // The completion callback runs before the entry leaves the queue.
                    resource.OnLoadingComplete();
					
					CGDebug.Log("Removing : " + resource.mURL + ", Count : " + mInstance.mObjects.Count, CGDebug.Mask.None, CGDebug.Priority.Low);

                    mObjects.RemoveAt(i); 
                    i--;
				}
			}

            if (!mManifestLoaded && mManifestObj != null && mManifestObj.isDone)
            {
                // The flag is set first so that a fallback LoadManifest below can reset it for the
                // new request it starts.
                mManifestLoaded = true;
                if (string.IsNullOrEmpty(mManifestObj.error))
                {
                    try
                    {
                        AssetBundle bundle = mManifestObj.assetBundle;
                        AssetBundleManifest manifest = bundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
                        if (OnManifestLoadedEvent != null)
                        {
                            OnManifestLoadedEvent.Invoke(manifest);
                        }

                        // Unload(false) frees the bundle but keeps the loaded manifest object that
                        // listeners already received.
                        bundle.Unload(false);

                        CGDebug.Log("AssetBundleManifest loaded successfully, trying to load Shipped Asset details", CGDebug.Mask.Resources, CGDebug.Priority.Low);
                    }
                    catch (Exception e)
                    {
                        if(mManifestObj.assetBundle != null)
                        {
                            // On failure Unload(true) also destroys any objects loaded from the
                            // bundle, and then the manifest is reloaded from a local source.
                            mManifestObj.assetBundle.Unload(true);
                        }
                        string exceptionMessage = "Failed to load : " + mManifestObj.url + "\n Message : " + e.Message;
                        CGDebug.LogException(exceptionMessage);

                        LoadManifest(true);
                    }

                    if (mManifestObj.url.StartsWith("http"))
                    {
                        // Only a manifest that came over http is written out through
                        // FileUtilities; local sources are not rewritten.
                        FileUtilities.WriteToFile(PlatformUtilities.GetAssetFolderPath(), mManifestObj.bytes);
                    }
                }
                else
                {
                    Debug.LogError("Failed to load : " + mManifestObj.url + ", Error : " + mManifestObj.error);

                    if (mManifestObj.url.StartsWith("http"))
                    {
                        // if you are coming from the internet, try to load the shipped asset
                        LoadManifest(true);
                    }
                    else if (mManifestObj.url.StartsWith("file"))
                    {
                        string path = PlatformUtilities.GetPersistentDataPath() + Path.DirectorySeparatorChar + PlatformUtilities.GetAssetFolderPath();
                        if (File.Exists(path))
                        {
                            // This can happen when you are not connected to internet, and calling this function before AssetBundleManager is initialised
                            // causing it to start loading shipped asset
                            File.Delete(path);
                        }

                        LoadManifest(true);
                    }
                    else
                    {
                        // For any other scheme there is no retry, and OnManifestLoadedEvent is
                        // never raised.
                        CGDebug.LogException("Failed to load : " + mManifestObj.url + ", Game will freeze, Error : " + mManifestObj.error);
                    }
                }
            }
        }
		
		public static void Load(ResourceManager.Resource inResource)
		{
            // There is no duplicate check, so queuing the same resource twice makes it complete
            // twice.
            mInstance.mObjects.Add(inResource);
			CGDebug.Log("Adding : " + inResource.mURL + ", Count : " + mInstance.mObjects.Count, CGDebug.Mask.None, CGDebug.Priority.Low);
		}
		
		public static void Remove(ResourceManager.Resource inResource)
		{
			if(inResource != null)
			{
				mInstance.mObjects.Remove(inResource);
				CGDebug.Log("Removed : " + inResource.mURL + ", Count : " + mInstance.mObjects.Count, CGDebug.Mask.None, CGDebug.Priority.Low);
			}
		}

        public static void Dump()
        {
            if(mInstance.mObjects.Count > 0)
            {
                string message = "AsyncLoader pending assets : \n";
                for (int i = 0; i < mInstance.mObjects.Count; i++)
                {
                    message += mInstance.mObjects[i].mURL + "\n";
                }

                Debug.Log(message);
            }
            else
            {
                Debug.Log("No pending assets in AsyncLoader.");
            }
        }

        public static void LoadManifest(bool forceLocal = false)
        {
            mInstance.mManifestLoaded = false;
            string path = null;
            if (!forceLocal && ConnectivityMonitor.pIsInternetAvailable && !PlatformUtilities.IsLocalBuild())
            {
                path = PlatformUtilities.GetCDNPath(PlatformUtilities.GetAssetFolderPath());
            }
            else
            {
                path = PlatformUtilities.GetPersistentDataPath() + Path.DirectorySeparatorChar + PlatformUtilities.GetAssetFolderPath();
                if (PlatformUtilities.IsLocalBuild() || !File.Exists(path))
                {
                    path = PlatformUtilities.GetPlatformAssetPath(true) + "/" + PlatformUtilities.GetAssetFolderPath();
                }
                else
                {
                    path = "file:///" + path;
                }
            }

            CGDebug.Log("Loading AssetBundleManifest from : " + path, CGDebug.Mask.Resources, CGDebug.Priority.Low);

            mInstance.mManifestObj = new WWW(path);
        }
	}
}
