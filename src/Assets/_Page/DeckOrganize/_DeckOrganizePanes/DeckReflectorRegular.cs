/*
 * A reflector frame used in the deck layout that reads the player's data for a given master entry.
 * When that reflector is not owned, the frame is hidden. Selecting it opens ReflectorParams,
 * passing along whether this frame is on the deck page, so the edit and upgrade buttons appear
 * only there.
 */
using UnityEngine;
using BombsParty.SaveData;

/// <summary>
/// 編成で使う反射盤
/// </summary>
public class DeckReflectorRegular : MonoBehaviour
{
#pragma warning disable 649

    [SerializeField] private ReflectorFrame _frame;

#pragma warning restore 649

    /// <summary>
    /// 反射盤のIndex
    /// </summary>
    private int _posIndex;

    /// <summary>
    /// 反射盤のデータ
    /// </summary>
    private PReflector _pData;

    /// <summary>
    /// 反射盤がデッキ編成か
    /// </summary>
    private bool _isDeckPage;

    public void SetReflector(MReflector mData, bool isDeckPage)
    {
        _isDeckPage = isDeckPage;
        // A null result means the reflector is not owned. The frame is then hidden and OnSelect
        // only plays the sound.
        _pData = MgrReflector.Get(mData);

        // 反射盤データがないので消しとく
        if (_pData == null)
        {
            _frame.gameObject.SetActive(false);
        }
        else
        {
            _frame.gameObject.SetActive(true);
            // Read only when data exists. Otherwise the index stays at its previous value.
            _posIndex = _pData.deckPosIndex;
            _frame.SetData(_pData);
        }
    }

    /// <summary>
    /// フレームが押された時
    /// </summary>
    public void OnSelect()
    {
        SeDefine.BUTTON_SELECT.Play();

        // 反射盤データあり
        if (_pData != null)
        {
            ReflectorParams.Show(_pData, _isDeckPage);
        }
    }
}
