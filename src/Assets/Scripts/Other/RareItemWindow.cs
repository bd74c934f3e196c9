/*
 * Shows a modal popup for a rare reward. The coroutine blocks input through the shared canvas,
 * loads the prefab asynchronously, opens the window and then waits until the window destroys
 * itself. The window plays a sound, ignores taps for half a second and waits for a tap. It then
 * releases the blocking layer through its callback and destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RareItemWindow : MonoBehaviour, IPointerClickHandler {
    public static IEnumerator ShowAsync( RewardResult reward ) {
        MainCanvas canvas = MainCanvas.GetMainCanvas();
        // The layer is added before the async load, so input is already blocked while the prefab
        // loads.
        Action modalCancel = canvas.AddInvalidLayer();

        ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/Parts/RareItemWindow");
        yield return request;

        GameObject prefab = request.asset as GameObject;
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent( canvas.transform );
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.SetAsLastSibling();

        RareItemWindow window = obj.GetComponent<RareItemWindow>();
        window.Open( reward, modalCancel );

        // Unity's overloaded null check turns true once Destroy has run, so the caller's yield
        // ends when the popup closes.
        yield return new WaitWhile(() => window != null);
    }

    public void Open( RewardResult reward, Action callback ) {
        _reward = reward;
        _callback = callback;

        // ゴウコウとアイコンを表示
        ReflectorRarity rarity = RewardFunc.GetRewardRarity( _reward.data );
        _gokouImage.sprite = RewardFunc.GetGokouSprite( rarity );
        // The glow image is hidden when the rarity yields no sprite.
        _gokouImage.gameObject.SetActive( _gokouImage.sprite != null );
        _itemImage.sprite = RewardFunc.GetRewardSprite( _reward.data );
        _itemImage.SetNativeSize();

        StartCoroutine( DoAnimation() );
    }

    private IEnumerator DoAnimation() {
        SeDefine.RARE_ITEM.Play();
        yield return new WaitForSeconds( 0.5f );

        // The flag is reset after the delay, so taps during the first half second are discarded.
        _clicked = false;
        yield return new WaitUntil(() => _clicked);

        // The callback is the rollback from AddInvalidLayer, so invoking it before Destroy lifts
        // this popup's input block.
        if ( _callback != null ) {
            _callback();
        }
        Destroy( gameObject );
    }

    public void OnPointerClick( PointerEventData eventData ) {
        _clicked = true;
    }

    [SerializeField]
    private Image _gokouImage;

    [SerializeField]
    private Image _itemImage;

    private RewardResult _reward;
    private Action _callback;

    private bool _clicked;
}
