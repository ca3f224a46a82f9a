// Stand-in for the Everyplay screen-recording SDK: recording is not supported here, so nothing records or shows.
using UnityEngine;

public class Everyplay : MonoBehaviour
{
    public delegate void ThumbnailTextureReadyDelegate(Texture2D texture, bool portrait);

    public static event ThumbnailTextureReadyDelegate ThumbnailTextureReady;

    public static bool IsRecordingSupported()
    {
        return false;
    }

    public static void SetThumbnailTargetTexture(Texture2D texture)
    {
    }

    public static void Show()
    {
    }

    public static void ShowSharingModal()
    {
    }

    public static void StartRecording()
    {
    }

    public static void StopRecording()
    {
    }

    public static void TakeThumbnail()
    {
    }
}
