using UnityEngine;

namespace SelneRa
{
    public enum ResourceEvent
    {
        COMPLETE,
        ERROR
    }

    public delegate void ResourceEventHandler(ResourceEvent inEvent, string inURL, object inObject, object inUserData);

    /// <summary>
    /// Starts loads through WWW and queues them on AsyncLoader, which calls back when they are done.
    /// </summary>
    public static class ResourceManager
    {
        public class Resource
        {
            public string mURL;
            public WWW mObject;

            private ResourceEventHandler mCallback;
            private object mUserData;
            private bool mIsTexture;

            public Resource(string inURL, ResourceEventHandler inCallback, object inUserData, bool inIsTexture)
            {
                mURL = inURL;
                mObject = new WWW(inURL);
                mCallback = inCallback;
                mUserData = inUserData;
                mIsTexture = inIsTexture;
            }

            public bool IsDone()
            {
                return mObject.isDone;
            }

            /// <summary>
            /// ERROR when the request failed, else COMPLETE with the texture or the text.
            /// </summary>
            public void OnLoadingComplete()
            {
                if (!string.IsNullOrEmpty(mObject.error))
                {
                    mCallback(ResourceEvent.ERROR, mURL, null, mUserData);
                }
                else
                {
                    mCallback(ResourceEvent.COMPLETE, mURL, mIsTexture ? (object)mObject.texture : mObject.text, mUserData);
                }
            }
        }

        public static Resource Load(string inURL, ResourceEventHandler inCallback)
        {
            return Load(inURL, inCallback, null, false);
        }

        /// <summary>
        /// Loads a file shipped with the game, by its path in the platform's asset folder.
        /// </summary>
        public static Resource Load(string inURL, ResourceEventHandler inCallback, object inUserData, bool inIsTexture)
        {
            return Queue(new Resource(PlatformUtilities.GetPlatformAssetPath(true) + "/" + inURL, inCallback, inUserData, inIsTexture));
        }

        /// <summary>
        /// Loads a whole URL as a texture.
        /// </summary>
        public static Resource LoadRaw(string inURL, ResourceEventHandler inCallback)
        {
            return Queue(new Resource(inURL, inCallback, null, true));
        }

        public static T LoadFromResources<T>(string inName) where T : Object
        {
            return Resources.Load<T>(inName);
        }

        private static Resource Queue(Resource inResource)
        {
            AsyncLoader.Load(inResource);
            return inResource;
        }
    }
}
