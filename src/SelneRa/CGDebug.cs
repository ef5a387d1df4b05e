/*
 * Filters Unity log calls by a priority threshold and by a set of category flags. A message is
 * written when its priority is at or above mLogPriority, or when any of its Mask bits is enabled
 * in the shared mDebugMask. AddMask, AddMaskFromArray, RemoveMask and ClearMask edit that mask.
 * LogException writes regardless of either setting.
 */
using UnityEngine;
using System;

namespace SelneRa
{
    public static class CGDebug
    {
        /// <summary>
        /// Each category is one bit, so several can be combined and tested with a bitwise AND. None
        /// is zero and never matches.
        /// </summary>
        [Flags]
        public enum Mask
        {
            None = 0,
            Resources = 1 << 0,
            Prefetching = 1 << 1,
            UpdateManager = 1 << 2,
            Facebook = 1 << 3,
            Ads = 1 << 4,
            WebService = 1 << 5,
            UI = 1 << 6,
            Analytics = 1 << 7,
            Authetication = 1 << 8,
            Sale = 1 << 9,
            Tournament = 1 << 10,
            Notifications = 1 << 11,
            MoreGames = 1 << 12,
        }

        [Serializable]
        public enum Priority
        {
            Always = 0,
            Low = 10,
            Mid = 50,
            High = 100,
            None = 1000
        }

        /// <summary>
        /// Starts as None, so only the priority threshold applies until bits are added.
        /// </summary>
        private static Mask mDebugMask;
        public static Mask pMask { get { return mDebugMask; } }

        public static Priority mLogPriority = Priority.High;

        public static void Log(object log, Mask inMask = Mask.None, Priority inPriority = Priority.Low)
        {
            if (CanLog(inMask, inPriority))
            {
                Debug.Log(log);
            }
        }

        public static void LogWarning(object log, Mask inMask = Mask.None, Priority inPriority = Priority.Mid)
        {
            if (CanLog(inMask, inPriority))
            {
                Debug.LogWarning(log);
            }
        }

        public static void LogError(object log, Mask inMask = Mask.None, Priority inPriority = Priority.High)
        {
            if (CanLog(inMask, inPriority))
            {
                Debug.LogError(log);
            }
        }

        public static void LogException(Exception ex, Priority inPriority = Priority.High)
        {
            // The priority argument does not gate this call.
            Debug.LogException(ex);
        }

        public static void LogException(string exceptionMessage, Priority inPriority = Priority.High)
        {
            LogException(new Exception(exceptionMessage), inPriority);
        }

        public static void AddMask(Mask inMask)
        {
            mDebugMask |= inMask;
        }

        /// <summary>
        /// Parses comma-separated integers and casts each one to Mask, so "1,64" enables Resources
        /// and UI. A bad entry throws, and the catch logs it. Entries before it stay enabled, and
        /// the ones after it are skipped.
        /// </summary>
        public static void AddMaskFromArray(string inMask)
        {
            try
            {
                if(!string.IsNullOrEmpty(inMask))
                { 
                    string[] masks = inMask.Split(',');
                    foreach (string mask in masks)
                    {
                        AddMask((Mask)int.Parse(mask));
                    }
                }
            }
            catch (Exception e)
            {
                LogError("AddMaskFromArray:: Failed to Add mask : " + e.Message);
            }
        }

        /// <summary>
        /// Parses names case-insensitively, so "resources,UI" works. As in AddMaskFromArray, the
        /// first bad name stops the rest.
        /// </summary>
        public static void AddMask(string inMask)
        {
            try
            {
                string[] masks = inMask.Split(',');
                foreach(string mask in masks)
                {
                    AddMask((Mask)Enum.Parse(typeof(Mask), mask, true));
                }
            }
            catch(Exception e)
            {
                LogError("AddMask:: Failed to Add mask : " + e.Message);
            }
        }
        
        public static void ClearMask()
        {
            mDebugMask = Mask.None;
        }

        public static void RemoveMask(Mask inMask)
        {
            // Clears only the given bits and leaves the others as they are.
            mDebugMask &= ~inMask;
        }

        public static bool CanLog(Mask inMask, Priority inPriority)
        {
            if(inPriority >= mLogPriority || (mDebugMask & inMask) != Mask.None)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ignores priority and returns true only when one of the given bits is enabled.
        /// </summary>
        public static bool CanLog(Mask inMask)
        {
            if ((mDebugMask & inMask) != Mask.None)
            {
                return true;
            }

            return false;
        }
    }
}
