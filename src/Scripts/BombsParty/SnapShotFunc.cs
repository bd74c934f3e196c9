/*
 * Captures the centre of the screen at a 750:1334 aspect into one reused texture and writes it as
 * a PNG under the temporary cache path. DoSnapShot must run as a coroutine and finish before
 * SaveSnapShot reads the texture.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class SnapShotFunc
{
    public const int SNAP_SHOT_WIDTH = 750;
    public const int SNAP_SHOT_HEIGHT = 1334;

    private static Texture2D _lastTexture = null;
    public static void ClearTexture()
    {
        if (_lastTexture != null)
        {
            UnityEngine.Object.Destroy(_lastTexture);
            _lastTexture = null;
        }
    }
    public static Texture2D GetLastTexture()
    {
        return _lastTexture;
    }

    public static IEnumerator DoSnapShot()
    {
        // ReadPixels needs the finished frame, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();

        // 750:1334 より縦長の画面では幅に合わせて上下の中央を撮る
        int sHeight = Mathf.Min(Screen.height, Screen.width * SNAP_SHOT_HEIGHT / SNAP_SHOT_WIDTH);
        // Example: on a 1125x2436 screen, height is min(2436, 1125*1334/750 = 2001) = 2001, width
        // is 2001*750/1334 = 1125, and sY is 217.5.
        int sWidth = (sHeight * SNAP_SHOT_WIDTH / SNAP_SHOT_HEIGHT);
        float sX = (Screen.width - sWidth) / 2f;
        float sY = (Screen.height - sHeight) / 2f;

        //カメラのスクリーンロード または スクリーンのサイズが変わっている
        if (_lastTexture == null || _lastTexture.width != sWidth || _lastTexture.height != sHeight)
        {
            ClearTexture();
            _lastTexture = new Texture2D(sWidth, sHeight, TextureFormat.RGB24, false);
        }

        _lastTexture.ReadPixels(new Rect(sX, sY, sWidth, sHeight), 0, 0, false);
        _lastTexture.Apply();
    }
    
    public static void SaveSnapShot(string fileName)
    {
        byte[] png = _lastTexture.EncodeToPNG();
        string path = Application.temporaryCachePath + "/" + fileName;
        File.WriteAllBytes(path, png);
    }
}
