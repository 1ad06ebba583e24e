using UnityEngine;

public sealed class ThumbnailCapture : MonoBehaviour
{
    public int resolution = 256;

    public Texture2D GetThumbnail()
    {
        base.gameObject.SetActive(value: true);
        RenderTexture renderTexture = new RenderTexture(resolution, resolution, 24, RenderTextureFormat.ARGB32, 0);
        Camera component = GetComponent<Camera>();
        component.targetTexture = renderTexture;
        component.Render();
        component.targetTexture = null;
        Texture2D texture2D = new Texture2D(resolution, resolution, TextureFormat.RGBA32, mipChain: false);
        RenderTexture.active = renderTexture;
        texture2D.ReadPixels(new Rect(0f, 0f, renderTexture.width, renderTexture.height), 0, 0);
        texture2D.Apply();
        Object.Destroy(renderTexture);
        base.gameObject.SetActive(value: false);
        return texture2D;
    }
}
