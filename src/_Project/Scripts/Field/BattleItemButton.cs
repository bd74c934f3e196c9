/*
 * Toggles the battle's card holder between reflector cards and up to three item slots. Each switch
 * closes the holder gates, waits their effect time, swaps which objects are active, reopens the
 * gates for filled slots and waits again; _inAnimation blocks further switches in the meantime.
 * Item slots are built lazily from a prefab beside each gate and reused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class BattleItemButton : MonoBehaviour {
	[SerializeField] private Field _field;
	[SerializeField] private Text _text;
	[SerializeField] private Text _textItemNotFound;

	private bool _inAnimation;
	private bool _buttonOn;
	private bool _enable;
	/// <summary>
	/// A fixed three slots, so battle items past the third are not shown.
	/// </summary>
	private BattleItem[] _items = new BattleItem[3];

	public void Awake() {
		_textItemNotFound.gameObject.SetActive(false);
	}

	public bool isAnimating { get{ return _inAnimation; } }
	public bool isItems { get{ return _buttonOn; } }
	
	public void SetEnable(bool enable) {
		GetComponent<Button>().enabled = enable;
	}
	
	public void OnClicked() {
		DoSwitch(SeDefine.BUTTON_SELECT);
	}
	
	public void DoSwitch(SeDefine se) {
		if(_field.IsFinished()) {
			return;
		}
		if(!_field.IsStarted()) {
			return;
		}
		if(_inAnimation) {
			return;
		}
		
		if(se != null) {
			se.Play();
		}
		
		_buttonOn = !_buttonOn;
		_text.text = _buttonOn ? "B A C K" : "I T E M";
		
		if(_buttonOn) {
			StartCoroutine(OpenItems());
		} else {
			StartCoroutine(CloseItems());
		}
	}
	
	private IEnumerator OpenItems() {
		_inAnimation = true;
		// Reflector placement stays off until the item slots are fully open.
		_field.SetEnableAction(Field.FieldAction.SET_REFLECTOR, false);
		
		{
			var effTime = _field.CloseCardHolderGates();
			yield return new WaitForSeconds(effTime);
		}

		var itemIds = MgrPersonalItem.GetBattleItems(_field);
		// Example: 5 items fill 3 slots and 2 items fill 2; unused slots stay inactive from the
		// last CloseItems.
		int itemNum = Mathf.Min(itemIds.Count, _items.Length);
		var itemFlags = new bool[itemNum];
		for (int i = 0; i < itemNum; i++) {
			itemFlags[i] = true;
			
			if(_items[i] == null) {
				var gate = _field.GetCardHolderGate(i);
				var obj = BattlePrefabCache.Instantiate(BattlePrefab.ITEM_GATE);
				obj.transform.SetParent(gate.transform.parent);
				// Being first sibling puts the slot behind the other children of the gate's
				// parent.
				obj.transform.SetAsFirstSibling();
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				BattleItem item = obj.GetComponent<BattleItem>();
				_items[i] = item;
			}
			_items[i].SetInfo(_field, itemIds[i]);
			_items[i].gameObject.SetActive(true);
		}
		
		foreach(var card in _field.cardArray) {
			if(card != null) {
				card.gameObject.SetActive(false);
			}
		}

		{
			var effTime = _field.OpenCardHolderGates(itemFlags);
			yield return new WaitForSeconds(effTime);
		}

		// The not-found text shows only when there are no battle items at all.
		_textItemNotFound.gameObject.SetActive( itemIds.Count == 0 );
		_inAnimation = false;
		_field.SetEnableAction(Field.FieldAction.SET_REFLECTOR, true);
	}
	
	private IEnumerator CloseItems() {
		_inAnimation = true;
		_textItemNotFound.gameObject.SetActive( false );

		{
			var effTime = _field.CloseCardHolderGates();
			yield return new WaitForSeconds(effTime);
		}
		
		int cardNum = _field.cardArray.Length;
		// Gates reopen only at indexes that hold a card.
		var itemFlags = new bool[cardNum];
		for(int i=0; i<cardNum; i++) {
			var card = _field.cardArray[i];
			if(card != null) {
				card.gameObject.SetActive(true);
				itemFlags[i] = true;
			}
		}
		
		foreach(var item in _items) {
			if(item != null) {
				item.gameObject.SetActive(false);
			}
		}

		{
			var effTime = _field.OpenCardHolderGates(itemFlags);
			yield return new WaitForSeconds(effTime);
		}
		
		_inAnimation = false;
	}
}
