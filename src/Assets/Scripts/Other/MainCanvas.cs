using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainCanvas : MonoBehaviour {

    public static bool IsActive {
        get {
            return _statiMainCanvas != null && _statiMainCanvas._invalidLayer != null && _statiMainCanvas._invalidLayer.gameObject.activeSelf;
        }
    }
    private static MainCanvas _statiMainCanvas = null;

    public static MainCanvas GetMainCanvas() {

        if(_statiMainCanvas == null) {
            GameObject obj = Resources.Load<GameObject>("Prefabs/Parts/MainCanvas");
            GameObject prefab = Instantiate(obj) as GameObject;
            Canvas canvas = prefab.GetComponent<Canvas>();
            canvas.worldCamera = Camera.main;
            canvas.planeDistance = 4f;
            _statiMainCanvas = prefab.GetComponent<MainCanvas>();
            _statiMainCanvas._canvas = canvas;
        }

        return _statiMainCanvas;
    }

    public static RectTransform GetLastSiblingTransform() {
        if(_statiMainCanvas == null) {
            return null;
        }

        RectTransform prevComp = null;

        foreach(RectTransform child in _statiMainCanvas.transform) {
            prevComp = child;
        }

        return prevComp;
    }

    public static T GetChildComponent<T>() {
        if( _statiMainCanvas == null) {
            return default(T);
        }

        foreach(RectTransform child in _statiMainCanvas.transform) {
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
