/*
 * Runs one item slot on the stage confirmation panel. SetInfo binds it to an item id or clears it
 * with NONE, and UpdateNum shows the stock from MgrPersonalItem. A click toggles selection only
 * when stock is above zero, and a long press shows the item's name and explanation in a dialog.
 * The selected flag and mItem are read when the stage starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// ステージ選択時のアイテムボタン
/// </summary>
public class StageItemButton : ExPointerHandler , IPointerClickHandler
{
	//==============================================================
	// variables

	//プロパティ
	[SerializeField]
	private Image _itemImage = null;
	[SerializeField]
	private Text _numText = null;
	[SerializeField]
	private Image _numIcon = null;
	[SerializeField]
	private Image _checkIcon = null;

	//変数
	private MgrPersonalItem.PersonalItemId _itemId;
	private bool _selected;
	private int _num;

	//==============================================================
	// UnityEvent methods

	/// <summary>
	/// 選択されているかどうか
	/// </summary>
	/// <value>true if selected; otherwise, false.</value>
	public bool selected
	{
		get{ return _selected; }
	}

	/// <summary>
	/// 内部にストックされているアイテムマスタデータを取得
	/// </summary>
	/// <value>The item.</value>
	public MPersonalItem mItem
	{
		// Looked up on each read, not cached, so it follows the current _itemId.
		get{ return MgrPersonalItem.GetMItem(_itemId); }
	}

	public void Awake()
	{
		//ID指定されていなければ非表示
		if(_itemId == MgrPersonalItem.PersonalItemId.NONE)
		{
			_numIcon.gameObject.SetActive(false);
			_itemImage.gameObject.SetActive(false);
			_checkIcon.gameObject.SetActive(false);
		}
	}

	//表示を更新する
	public void SetInfo(MgrPersonalItem.PersonalItemId itemId)
	{
		//ID指定されてなければ非表示
		if (itemId == MgrPersonalItem.PersonalItemId.NONE)
		{
			_numIcon.gameObject.SetActive(false);
			_itemImage.gameObject.SetActive(false);
			_checkIcon.gameObject.SetActive(false);
			_itemId = itemId;
			_selected = false;
			_num = 0;
			return;
		}

		//表示情報として記録
		_numIcon.gameObject.SetActive(true);
		_itemImage.gameObject.SetActive(true);
		_checkIcon.gameObject.SetActive(false);
		_itemId = itemId;
		MPersonalItem mItem = MgrPersonalItem.GetMItem(_itemId);
		string path = SpriteLoadFunc.GetPersonalItemThumbnailPath(mItem);
		_itemImage.sprite = SpriteLoadFunc.GetPooledSprite(path);

		//変数セット
		UpdateNum();
		// Rebinding always clears the selection and grays the image, so each Open of the panel
		// starts with nothing selected.
		_selected = false;
		_itemImage.color = Color.gray;
	}
	
	//個数表示を更新する
	public void UpdateNum()
	{
		if(_itemId!= MgrPersonalItem.PersonalItemId.NONE)
		{
			_num = MgrPersonalItem.GetItemNum(_itemId);
			_numIcon.gameObject.SetActive(_num > 0);
			// Counts of 100 or more show as 99+, while 42 shows as 42; the count icon is hidden at
			// zero.
			_numText.text = _num >= 100 ? "99+" : "" + _num;
		}
	}


	//クリック時の処理
	public void OnPointerClick(PointerEventData eventData)
	{
		//ヌルなら最初から何もしない（マジに音出しちゃうので
		if(_itemId == MgrPersonalItem.PersonalItemId.NONE)
		{
			return;
		}

		//数がないなら反応なし
		if(_num <= 0)
		{
			// With no stock the click is ignored, so an item can only be selected while at least
			// one is held.
			return;
		}

		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//選択状態を反転
		_selected = !_selected;
		_itemImage.color = _selected ? Color.white : Color.gray;
		_checkIcon.gameObject.SetActive(_selected);
	}

	//長押し
	public override void OnPointerLongDown()
	{
		//アイテム情報が無いなら意味ないんで何もしない
		if (_itemId == MgrPersonalItem.PersonalItemId.NONE)
		{
			return;
		}

		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//アイテム情報ウィンドウの設定
		MPersonalItem mItem = MgrPersonalItem.GetMItem(_itemId);
		string title = mItem.name;
		string message = mItem.explanation;

		//ダイアログを出す
		DialogFunc.AddNoticeDialog(title, message);
	}
}
