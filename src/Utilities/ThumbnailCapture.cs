/*
 * Renders the attached Camera once into a square texture of resolution pixels and returns it as a
 * new Texture2D. The object is active only for the capture.
 */
using UnityEngine;

public sealed class ThumbnailCapture : MonoBehaviour
{
    public int resolution = 256;

    public Texture2D GetThumbnail()
    {
        gameObject.SetActive(true);
        RenderTexture renderTexture = new RenderTexture(resolution, resolution, 24, RenderTextureFormat.ARGB32, 0);
        Camera camera = GetComponent<Camera>();
        camera.targetTexture = renderTexture;
        camera.Render();
        camera.targetTexture = null;
        Texture2D thumbnail = new Texture2D(resolution, resolution, TextureFormat.RGBA32, false);
        // ReadPixels copies from RenderTexture.active, so it must point at the render first.
        RenderTexture.active = renderTexture;
        thumbnail.ReadPixels(new Rect(0f, 0f, renderTexture.width, renderTexture.height), 0, 0);
        thumbnail.Apply();
        Destroy(renderTexture);
        gameObject.SetActive(false);
        return thumbnail;
    }
}
