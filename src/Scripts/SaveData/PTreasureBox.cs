/*
 * Holds one storage slot's treasure box and works out its unlock state from the count and the
 * unlock end time. It looks up the box's master record by id each time mData is read.
 */
namespace BombsParty.SaveData
{
	/// <summary>
	/// 宝箱 (格納庫の1枠)
	/// </summary>
	public class PTreasureBox
	{
		public enum StateIndex
		{
			NONE,		// 空き
			PENDING,	// 開錠待ち
			OPENING,	// 開錠中
			FINISHED,	// 開錠済み
		}

		/// <summary>格納庫の位置</summary>
		public int posIndex;
		public int treasureBoxId;
		/// <summary>個数 (拡張箱はまとめて持つ)</summary>
		public int havingNum;
		/// <summary>開錠終了時刻 (UnixTime 0:開錠前)</summary>
		public long openEndTime;

		public MTreasureBox mData {
			get { return MasterData.GetMTreasureBox( treasureBoxId ); }
		}

		public bool IsExtraBox() {
			return mData != null && mData.isExtraBox;
		}

		public StateIndex stateIndex {
			get {
				if( havingNum <= 0 ) {
					return StateIndex.NONE;
				}
				// Zero means unlocking has not started; if the master record is missing, this also
				// gives FINISHED.
				if( openEndTime == 0 ) {
					// 開錠時間のない箱はすぐに開けられる
					return (mData != null && mData.openSeconds > 0) ? StateIndex.PENDING : StateIndex.FINISHED;
				}
				// At exactly openEndTime the box already counts as FINISHED.
				if( TimeFunc.CurrentUnixTime < openEndTime ) {
					return StateIndex.OPENING;
				}
				return StateIndex.FINISHED;
			}
		}
	}
}
