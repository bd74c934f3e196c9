/*
 * Global loading overlay held in one static slot. Show blocks input through the shared canvas and
 * places a loading object on top, and Hide undoes both. Calls do not nest: a second Show while the
 * overlay is up returns false and changes nothing, and a single Hide clears it.
 */
using UnityEngine;

public class WaitingWindow {

    public static bool Show() {
        // A non-null rollback means an overlay is already showing.
        if( _hideCallback != null ) {
            return false;
        }

        MainCanvas canvas = MainCanvas.GetMainCanvas();
        _hideCallback = canvas.AddInvalidLayer();

        GameObject obj = Resources.Load<GameObject>("Prefabs/Parts/LoadingParts");
        GameObject loading = Object.Instantiate(obj);
        loading.transform.SetParent(canvas.transform);
        loading.transform.localPosition = Vector3.zero;
        loading.transform.localScale = Vector3.one;
        loading.transform.SetAsLastSibling();

        _loading = loading;

        return true;
    }

    /// <summary>
    /// Calling Hide when nothing is shown does nothing.
    /// </summary>
    public static void Hide() {
        if( _hideCallback != null ) {
            _hideCallback();
            _hideCallback = null;
        }
        if( _loading != null ) {
            Object.Destroy( _loading );
            _loading = null;
        }
    }

    private static System.Action _hideCallback;
    private static GameObject _loading;
}
