// Small working replacement for the InternetReachabilityVerifier plug-in, which can't be had here:
// it requests the check URL of the setting SELNERA_CHECK_URL when it starts and every few seconds.
using System;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        PendingVerification,
        Error,
        NetVerified
    }

    public static InternetReachabilityVerifier Instance;

    public Status status = Status.PendingVerification;
    public Action<Status> statusChangedDelegate;

    private WWW mCheck;
    private DateTime mNextCheck;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// NetVerified when the check URL answers; Error when it fails or no URL is set.
    /// </summary>
    void Update()
    {
        if (mCheck != null && mCheck.isDone)
        {
            SetStatus(string.IsNullOrEmpty(mCheck.error) ? Status.NetVerified : Status.Error);
            mCheck = null;
        }

        if (mCheck == null && DateTime.UtcNow >= mNextCheck)
        {
            mNextCheck = DateTime.UtcNow.AddSeconds(3);
            string url = Environment.GetEnvironmentVariable("SELNERA_CHECK_URL");
            if (string.IsNullOrEmpty(url))
            {
                SetStatus(Status.Error);
            }
            else
            {
                mCheck = new WWW(url);
            }
        }
    }

    private void SetStatus(Status inStatus)
    {
        if (status != inStatus)
        {
            status = inStatus;
            if (statusChangedDelegate != null)
            {
                statusChangedDelegate(inStatus);
            }
        }
    }
}
