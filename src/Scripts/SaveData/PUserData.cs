/*
 * Stores life as a value fixed at a base time, lifeTime, and works out the current life from the
 * time since then: one point per LIFE_RECOVER_SECONDS, up to MAX_LIFE. AddLife folds recovered
 * points into life and moves lifeTime forward, so progress toward the next point is kept.
 */
using System;

namespace BombsParty.SaveData
{
	/// <summary>
	/// ユーザーデータ
	/// </summary>
	public class PUserData
	{
		/// <summary>最大ライフ(バッテリー)</summary>
		public const int MAX_LIFE = 5;
		/// <summary>ライフ1つの回復にかかる秒数</summary>
		public const int LIFE_RECOVER_SECONDS = 30 * 60;

		/// <summary>ユーザーID (サーバ登録で発行)</summary>
		public string userId;
		/// <summary>最後に選んでいたステージ</summary>
		public string lastStageId;
		/// <summary>クリア済みの最大ステージ</summary>
		public string maxStageId;
		/// <summary>最終ログイン時刻 (UnixTime)</summary>
		public long lastLoginTime;

		/// <summary>ライフ (lifeTime 時点の値)</summary>
		public int life = MAX_LIFE;
		/// <summary>ライフ回復の起点時刻 (UnixTime)</summary>
		public long lifeTime;

		/// <summary>
		/// 起点から回復した数
		/// </summary>
		int CalcRecoveredLife() {
			if( life >= MAX_LIFE ) {
				return 0;
			}
			long passed = TimeFunc.CurrentUnixTime - lifeTime;
			// Example: life 2 and 4000 seconds passed gives 4000 / 1800 = 2 recovered, capped at
			// 3; a clock behind lifeTime gives 0.
			return (int)Math.Min( MAX_LIFE - life, Math.Max( 0, passed / LIFE_RECOVER_SECONDS ) );
		}

		/// <summary>
		/// 現在のライフ
		/// </summary>
		public int GetCurrentLife() {
			return life + CalcRecoveredLife();
		}

		public bool IsLifeMax {
			get {
				return GetCurrentLife() >= MAX_LIFE;
			}
		}

		/// <summary>
		/// 全回復する時刻
		/// </summary>
		public DateTime CalcMaxRecoverTime() {
			if( IsLifeMax ) {
				return TimeFunc.CurrentTime;
			}
			// Counts from lifeTime with the stored life, so with life 3 the full time is lifeTime
			// + 3600 seconds.
			return TimeFunc.ToDateTime( lifeTime + (long)(MAX_LIFE - life) * LIFE_RECOVER_SECONDS );
		}

		/// <summary>
		/// ライフの増減 (足りなければ false)
		/// </summary>
		public bool AddLife( int addValue ) {
			int recovered = CalcRecoveredLife();
			int current = life + recovered;
			// A refused change leaves life and lifeTime untouched; adding may push life above
			// MAX_LIFE.
			if( current + addValue < 0 ) {
				return false;
			}

			if( current < MAX_LIFE ) {
				// 回復途中の時間は引き継ぐ
				lifeTime += (long)recovered * LIFE_RECOVER_SECONDS;
			} else {
				// 満タンからの消費はここから回復開始
				lifeTime = TimeFunc.CurrentUnixTime;
			}
			life = current + addValue;
			return true;
		}
	}
}
