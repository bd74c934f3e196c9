/*
 * Reads and writes save entries through Easy Save 2, with new unencrypted file settings on each
 * call. When a key has a wrapper, the value is stored inside a wrapper object of type W and taken
 * out again on load. The variants keyed by id build the tag from the id. Each load checks that the
 * entry exists first, so a missing entry gives default(T).
 */
using System;

namespace BombsParty.SaveData
{
	/// <summary>
	/// セーブデータの読み書き (Easy Save 2 を利用)
	/// キーは SaveDataKeyChain で定義したものを使う
	/// </summary>
	public class SaveDataFunc
	{
		static ES2Settings CreateES2Settings() {
			var setting = new ES2Settings();
			setting.encrypt = false;
			setting.saveLocation = ES2Settings.SaveLocation.File;
			return setting;
		}

		/// <summary>
		/// 保存 (ラッパーが必要な型はラッパーに包んで保存する)
		/// </summary>
		public static void SaveData<T, W>( SaveDataKey<T, W> key, T data ) {
			var settings = CreateES2Settings();
			if( key.HasWrapper ) {
				// The cast through object lets the generic code treat the wrapper as W; it throws
				// if the wrapper is not a W.
				ES2.Save<W>( (W)(object)key.MakeWrapper( data ), key.key, settings );
			} else {
				ES2.Save<T>( data, key.key, settings );
			}
		}

		/// <summary>
		/// 読み込み (保存されていなければ null)
		/// </summary>
		public static T LoadData<T, W>( SaveDataKey<T, W> key ) {
			var settings = CreateES2Settings();
			if( !ES2.Exists( key.key, settings ) ) {
				return default(T);
			}
			if( key.HasWrapper ) {
				// This cast needs W to be a SaveDataWrapper<T>; otherwise it throws.
				var wrapper = (SaveDataWrapper<T>)(object)ES2.Load<W>( key.key, settings );
				return wrapper == null ? default(T) : wrapper.data;
			}
			return ES2.Load<T>( key.key, settings );
		}

		/// <summary>
		/// ID付きで保存
		/// </summary>
		public static void SaveData<T, K>( SaveDataKeyWithId<T, K> key, K id, T data ) {
			ES2.Save<T>( data, key.GetKey( id ), CreateES2Settings() );
		}

		/// <summary>
		/// ID付きで読み込み (保存されていなければ null)
		/// </summary>
		public static T LoadData<T, K>( SaveDataKeyWithId<T, K> key, K id ) {
			var settings = CreateES2Settings();
			string tag = key.GetKey( id );
			if( !ES2.Exists( tag, settings ) ) {
				return default(T);
			}
			return ES2.Load<T>( tag, settings );
		}

		/// <summary>
		/// 数値ID付きで読み込み
		/// </summary>
		public static T LoadData<T>( SaveDataKeyWithId<T, int> key, int id ) {
			return LoadData<T, int>( key, id );
		}

		/// <summary>
		/// ファイルごと削除
		/// </summary>
		public static void DeleteFile( SaveDataFiles file ) {
			var settings = CreateES2Settings();
			// Example: the file PStageData gives the tag made of the server id, then
			// "_PStageData".
			string path = ApiRequestBase.API_SERVER_ID + "_" + file;
			if( ES2.Exists( path, settings ) ) {
				ES2.Delete( path, settings );
			}
		}
	}
}
