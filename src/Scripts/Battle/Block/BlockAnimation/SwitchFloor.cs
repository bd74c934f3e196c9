/*
 * Shows exactly one of two objects: _on when the switch is on and _off otherwise.
 */
using UnityEngine;

namespace BlockAnimation
{
	/// <summary>
	/// スイッチフロア: ON/OFF の見た目
	/// </summary>
	public class SwitchFloor : BlockAnimationBase
	{
		[SerializeField]
		private GameObject _on;
		[SerializeField]
		private GameObject _off;

		public void Switch(bool on)
		{
			_on.SetActive(on);
			_off.SetActive(!on);
		}
	}
}
