/*
 * Works out the stone cost of ending a timer now, and takes stones only after the guarded action
 * reports success.
 */
using System;

/// <summary>
/// ワンダーストーンを使う処理
/// </summary>
public class WonderStoneFunc {
	/// <summary>時短でストーン1個あたりの秒数</summary>
	const int SHORTEN_SECONDS_PER_STONE = 10 * 60;

	/// <summary>
	/// 指定時刻までの時間を今すぐ終わらせるのに必要なストーン数 (10分ごとに1個)
	/// </summary>
	static public int CalcStoneForShortenTime( DateTime endTime ) {
		long restSeconds = TimeFunc.ToUnixTime( endTime ) - TimeFunc.CurrentUnixTime;
		if( restSeconds <= 0 ) {
			return 0;
		}
		// Rounds up per stone: 601 seconds left costs 2 stones, 600 costs 1.
		return (int)( ( restSeconds + SHORTEN_SECONDS_PER_STONE - 1 ) / SHORTEN_SECONDS_PER_STONE );
	}

	/// <summary>
	/// ストーンを使って処理を行う
	/// 足りなければ警告を出し、処理が成功したときだけストーンを消費する
	/// </summary>
	static public void CheckUseStone( int stoneNum, ItemChangeHistory.ChangeInfo changeInfo, Func<bool> func ) {
		MPersonalItem mStone = MgrPersonalItem.GetMItemStone();
		if( MgrPersonalItem.GetItemNum( mStone ) < stoneNum ) {
			// The action is not run when stones are short.
			DialogFunc.AddWarningDialog( string.Format( "{0}が不足しています", mStone.name ) );
			return;
		}

		// If func returns false, no stones are taken.
		if( func() ) {
			MgrPersonalItem.AddItem( mStone, -stoneNum, changeInfo );
		}
	}
}
