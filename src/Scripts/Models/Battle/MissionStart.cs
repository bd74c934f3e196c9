using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ミッション開始の演出 (勝利条件の表示)
/// </summary>
public class MissionStart : MonoBehaviour
{
	[SerializeField]
	private Text _missionText;

	/// <summary>
	/// ミッション内容
	/// </summary>
	public string missionText
	{
		set { _missionText.text = value; }
	}
}
