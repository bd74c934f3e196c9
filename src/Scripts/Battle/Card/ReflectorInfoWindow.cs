using BombsParty.SaveData;

/// <summary>
/// バトル中のリフレクター情報ウィンドウ
/// </summary>
public static class ReflectorInfoWindow
{
	/// <summary>
	/// リフレクターの情報を表示する (デッキ編成・強化のボタンなし)
	/// </summary>
	public static void DisplayWindow(PReflector reflector)
	{
		ReflectorParams.Show(reflector, false);
	}
}
