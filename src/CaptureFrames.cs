/*
 * Saves a numbered PNG screenshot every frame into a folder while fixing game time to a set frame
 * rate. StartCapture creates the single static instance on demand; EndCapture destroys it and lets
 * time run freely.
 */
using UnityEngine;
using System.IO;

public class CaptureFrames : BaseBehaviour {

    public static CaptureFrames mInstance;

    public string _OutFolder = "ScreenshotFolder";
    public int _FrameRate= 25;

    void Awake() {
        mInstance = this;
    }

    void Start() {
        // Each frame then advances game time by 1/_FrameRate seconds, 0.04 s at 25, however slow
        // saving is.
        Time.captureFramerate = _FrameRate;
        Directory.CreateDirectory(_OutFolder);
    }

    void Update() {
        // Frame 7 becomes ScreenshotFolder/0007 shot.png.
        string name = string.Format("{0}/{1:D04} shot.png", _OutFolder, Time.frameCount);
        Application.CaptureScreenshot(name);
    }
    public static void StartCapture(int frameRate=25) {
        if(mInstance == null) {
            mInstance = new GameObject("CaptureFrames").AddComponent<CaptureFrames>();            
        }
        mInstance._FrameRate = frameRate;
        Time.captureFramerate = mInstance._FrameRate;
    }

    public static void EndCapture() {
        if(mInstance != null) {
            // Destroying the object stops Update, ending the sequence; game time runs freely again.
            Destroy(mInstance.gameObject);
            Time.captureFramerate = 0;
        }
        mInstance = null;
    }
}
