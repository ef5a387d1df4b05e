/*
 * Tests a full game run over typed lines, frame capture and the debug log mask. The run should
 * give one reply per line and nothing on the error stream. Capture should write one numbered shot
 * per frame while it is on. A message should pass on high priority or an enabled mask.
 */
using System;
using System.IO;
using System.Linq;
using SelneRa;
using UnityEngine;
using Xunit;

public class EngineJobTests
{
    [Fact]
    public void StartAnswersEachTypedLineWithoutAnError()
    {
        string[] run = Host.RunGame(Directory.CreateTempSubdirectory().FullName, "Currency add 1\nUpgrade add 1\nnothing\n");

        Assert.Equal(new string[] { "Added currency 1 New Currency : 1", "Added upgrade currency 1 New Currency : 1", "Unknown command : nothing" }, run[0].Split('\n', StringSplitOptions.RemoveEmptyEntries));
        Assert.Equal("", run[1]);
    }

    [Fact]
    public void CaptureWritesOneShotAFrameUntilItEnds()
    {
        Environment.CurrentDirectory = Directory.CreateTempSubdirectory().FullName;
        CaptureFrames.StartCapture(25);
        int first = Time.frameCount;
        Engine.RunFrame();
        Engine.RunFrame();
        Engine.RunFrame();
        CaptureFrames.EndCapture();
        // This frame comes after EndCapture and must write no shot, so only three files are
        // expected.
        Engine.RunFrame();

        Assert.Equal(0, Time.captureFramerate);
        // {0:D04} pads the frame number to four digits, so frame 7 is expected as "0007 shot.png".
        Assert.Equal(Enumerable.Range(first, 3).Select(inFrame => string.Format("{0:D04} shot.png", inFrame)), Directory.GetFiles("ScreenshotFolder").Select(Path.GetFileName).Order());
    }

    [Fact]
    public void MessagePassesByPriorityOrByAnEnabledMask()
    {
        CGDebug.ClearMask();
        Assert.True(CGDebug.CanLog(CGDebug.Mask.None, CGDebug.Priority.High));
        Assert.False(CGDebug.CanLog(CGDebug.Mask.UI, CGDebug.Priority.Mid));

        CGDebug.AddMask("ui,ads");
        Assert.True(CGDebug.CanLog(CGDebug.Mask.UI, CGDebug.Priority.Low));
        CGDebug.RemoveMask(CGDebug.Mask.UI);
        Assert.Equal(CGDebug.Mask.Ads, CGDebug.pMask);
        CGDebug.ClearMask();
        Assert.False(CGDebug.CanLog(CGDebug.Mask.Ads));
    }

    [Fact]
    public void MaskFromArrayKeepsTheEntriesBeforeABadOne()
    {
        CGDebug.ClearMask();
        string log = Host.Capture(() => CGDebug.AddMaskFromArray("1,x,128"));
        CGDebug.AddMaskFromArray("64");

        Assert.Contains("AddMaskFromArray:: Failed to Add mask", log);
        // Only 1, which comes before the bad "x", and the later 64 are expected to be set; 128 is
        // not.
        Assert.Equal(CGDebug.Mask.Resources | CGDebug.Mask.UI, CGDebug.pMask);
        CGDebug.ClearMask();
    }
}
