/*
 * Lazily creates one shared UI canvas from a prefab and keeps it in a static field, so that every
 * window can parent itself to it. Each AddInvalidLayer call moves a blocking layer into a fresh
 * top-level child of the canvas. The delegate it returns undoes one such step. The stack of
 * earlier parents lets nested modal windows unwind in reverse order. IsActive reports whether any
 * block is still up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainCanvas : MonoBehaviour {

    public static bool IsActive {
        get {
            // True only while at least one AddInvalidLayer has not been rolled back, because the
            // layer is activated on add and deactivated only when the parent stack empties.
            return _staticMainCanvas != null && _staticMainCanvas._invalidLayer != null && _staticMainCanvas._invalidLayer.gameObject.activeSelf;
        }
    }
    private static MainCanvas _staticMainCanvas = null;

    public static MainCanvas GetMainCanvas() {

        // Created on first use and reused afterward, so the camera and plane distance are set
        // once.
        if(_staticMainCanvas == null) {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/MainCanvas");
            GameObject obj = Instantiate(prefab);
            Canvas canvas = obj.GetComponent<Canvas>();
            canvas.worldCamera = Camera.main;
            canvas.planeDistance = 4f;
            _staticMainCanvas = obj.GetComponent<MainCanvas>();
            _staticMainCanvas._canvas = canvas;
        }

        return _staticMainCanvas;
    }

    /// <summary>
    /// Returns the last child in sibling order, which is drawn on top, or null when the canvas does
    /// not exist yet or has no children.
    /// </summary>
    public static RectTransform GetLastSiblingTransform() {
        if(_staticMainCanvas == null) {
            return null;
        }

        RectTransform prevComp = null;

        foreach(RectTransform child in _staticMainCanvas.transform) {
            prevComp = child;
        }

        return prevComp;
    }

    /// <summary>
    /// Searches direct children only and returns the first match in sibling order, or default when
    /// the canvas has not been created.
    /// </summary>
    public static T GetChildComponent<T>() {
        if( _staticMainCanvas == null) {
            return default(T);
        }

        foreach(RectTransform child in _staticMainCanvas.transform) {
            var comp = child.GetComponent<T>();
            if(comp != null) {
                return comp;
            }
        }

        return default(T);
    }

    public Canvas canvas {
        get {
            return _canvas;
        }
    }

    private Canvas _canvas;

    [SerializeField]
    private RectTransform _invalidLayer;

    /// <summary>
    /// Pushes the layer's current parent, then wraps the layer in a new last sibling. The layer
    /// then covers every window opened before this call, and windows placed afterward with
    /// SetAsLastSibling sit above it. Each returned delegate is meant to be invoked once per add.
    /// </summary>
    public Action AddInvalidLayer() {
        _invalidLayer.gameObject.SetActive(true);

        Transform currLayerParent = _invalidLayer.parent;

        _layerParents.Add(currLayerParent);

        GameObject newLayerObj = new GameObject("InvalidLayerObj", typeof(RectTransform));
        newLayerObj.transform.SetParent(transform);
        newLayerObj.transform.SetAsLastSibling();
        _invalidLayer.SetParent(newLayerObj.transform);

        return RollbackInvalidLayer;
    }

    /// <summary>
    /// Pops the most recent parent, moves the layer back to it and destroys the wrapper it leaves
    /// behind. With an empty stack it does nothing. The layer is hidden only once the last pending
    /// add has been undone.
    /// </summary>
    private void RollbackInvalidLayer() {

        if(_layerParents.Count == 0) {
            return;
        }

        Transform currLayer = _invalidLayer.parent;
        Transform nextLayerParent = _layerParents[_layerParents.Count - 1];
        _layerParents.Remove(nextLayerParent);

        _invalidLayer.SetParent(nextLayerParent);
        _invalidLayer.SetAsFirstSibling();

        Destroy(currLayer.gameObject);

        if(_layerParents.Count == 0) {
            _invalidLayer.gameObject.SetActive(false);
        }
    }

    private List<Transform> _layerParents = new List<Transform>();
}
