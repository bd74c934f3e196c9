namespace BombsParty.SaveData
{
	/// <summary>
	/// そのままでは保存できない型 (配列など) を包んで保存するためのクラス
	/// </summary>
	public class SaveDataWrapper<T>
	{
		public T data;

		/// <summary>
		/// SetData and assigning data directly have the same effect.
		/// </summary>
		public void SetData( T data ) {
			this.data = data;
		}
	}
}
