/*
 * Drives the frame loop through Host to check connectivity and the avatar picture loader. The
 * internet state event should fire on each change. The avatar should request the user's picture
 * only while online. A destroyed avatar should neither log nor fail when its download finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class ConnectivityTests
{
    [Fact]
    public void InternetStateFollowsTheReachabilityCheck()
    {
        List<bool> states = new List<bool>();
        Action<bool> record = states.Add;
        // Going online before subscribing means the recorded list starts with the drop to offline.
        Host.SetOnline(true);
        ConnectivityMonitor.OnInternetStateChange += record;
        Host.SetOnline(false);
        Host.SetOnline(true);
        ConnectivityMonitor.OnInternetStateChange -= record;

        Assert.Equal(new bool[] { false, true }, states);
    }

    [Fact]
    public void AvatarLoadsTheUsersPictureWhileOnline()
    {
        Host.SetOnline(true);
        DownloadFBPicture avatar = new GameObject("Avatar").AddComponent<DownloadFBPicture>();
        UITexture widget = avatar.GetComponent<UITexture>();
        avatar._MakePixelPerfect = true;
        avatar.UserID = "4";
        Host.RunUntil(() => widget.mainTexture != null);
        Texture2D first = widget.mainTexture;
        // Setting the same UserID again is expected to start a second download whose texture
        // replaces the first.
        avatar.UserID = "4";
        Host.RunUntil(() => widget.mainTexture != first);
        Texture2D picture = widget.mainTexture;
        UnityEngine.Object.Destroy(avatar.gameObject);

        Assert.Contains("/4/picture?type=square", Host.mRequests);
        // A destroyed Texture2D compares equal to null, so the first picture must have been
        // destroyed when it was replaced.
        Assert.True(first == null);
        // With _MakePixelPerfect set, the widget takes the served PNG's header size, 3 by 2.
        Assert.Equal(new int[] { 3, 2 }, new int[] { widget.width, widget.height });
        Assert.True(picture == null);
    }

    [Fact]
    public void AvatarDestroyedBeforeItsPictureOrOfflineIsLeftAlone()
    {
        Host.SetOnline(true);
        DownloadFBPicture early = new GameObject("Early").AddComponent<DownloadFBPicture>();
        early.PictureURL = "https://graph.facebook.com/5/picture?type=square";
        UnityEngine.Object.Destroy(early.gameObject);
        string log = Host.Capture(() =>
        {
            // Waits for the request, gives the download time to finish, then runs a frame so any
            // late callback would run; the captured output must stay empty.
            Host.RunUntil(() => Host.mRequests.Contains("/5/picture?type=square"));
            Thread.Sleep(100);
            Engine.RunFrame();
        });
        Assert.Equal("", log);

        Host.SetOnline(false);
        new GameObject("Offline").AddComponent<DownloadFBPicture>().UserID = "6";
        // A frame passes while offline and no request for user 6 may appear.
        Thread.Sleep(100);
        Engine.RunFrame();
        Host.SetOnline(true);
        Assert.DoesNotContain(Host.mRequests, inPath => inPath.StartsWith("/6/"));
    }
}
