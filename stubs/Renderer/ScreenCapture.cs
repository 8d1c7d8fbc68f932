// Stand-in for the ScreenCapture component that grabs the food on screen: gives blank images of the captured area's size.
using UnityEngine;

/// <summary>
/// Captures its area (width x height pixels, 100 per unit) synchronously. Nothing is drawn, so
/// the images are blank.
/// </summary>
public class ScreenCapture : MonoBehaviour
{
    public int width = 512;
    public int height = 512;

    public Texture2D CaptureTexture2D(bool flag = false)
    {
        return new Texture2D(width, height);
    }

    public Sprite CaptureSprite()
    {
        return Sprite.Create(CaptureTexture2D(), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
    }
}
