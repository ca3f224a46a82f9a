// Stand-in for the UniShare sharing plugin: a screenshot is a blank screen-sized texture; sharing prints to the console.
using System;
using UnityEngine;

public class UniShare : MonoBehaviour
{
    private Texture2D _screenshot;

    public void TakeScreenshot()
    {
        _screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
    }

    public void ShareScreenshot(string text)
    {
        Console.WriteLine("[Share] " + text);
        if (_screenshot != null)
        {
            Console.WriteLine("[Share] image " + _screenshot.width + "x" + _screenshot.height);
        }
    }
}
