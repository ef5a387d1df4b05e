// Small working replacement for NGUI's UITexture widget, which can't be had here: the texture it
// shows and its size.
using UnityEngine;

public class UITexture : MonoBehaviour
{
    public Texture2D mainTexture;
    public int width = 100;
    public int height = 100;

    /// <summary>
    /// Sizes the widget to its texture.
    /// </summary>
    public void MakePixelPerfect()
    {
        if (mainTexture != null)
        {
            width = mainTexture.width;
            height = mainTexture.height;
        }
    }
}
