/*
 * Declares the storage keys for each save file. SaveDataKey forms one key per file and can turn a
 * value into its wrapper type W for storage. SaveDataKeyWithId appends "?tag=" and a formatted id,
 * so one file holds many entries. Both prefix ApiRequestBase.API_SERVER_ID, so data saved under
 * one server id is not found under another.
 */
using System;

namespace BombsParty.SaveData
{
    public class SaveDataKeyChain
    {
		/// <summary>
		/// T and W are the same type, so HasWrapper is false and the data is stored directly.
		/// </summary>
		public static readonly SaveDataKey<PUserData, PUserData> P_USER_DATA =
			new SaveDataKey<PUserData, PUserData>( SaveDataFiles.PUserData );

		/// <summary>
		/// Arrays are stored through a wrapper type W, so HasWrapper is true.
		/// </summary>
		public static readonly SaveDataKey<PReflector[], PReflectorArray> P_REFLECTOR_LIST =
			new SaveDataKey<PReflector[], PReflectorArray>( SaveDataFiles.PRelector );

		public static readonly SaveDataKey<PTreasureBox[], PTreasureBoxArray> P_TREASURE_BOX_LIST =
			new SaveDataKey<PTreasureBox[], PTreasureBoxArray>( SaveDataFiles.PTreasureBox );

		public static readonly SaveDataKeyWithId<PUserValue,string> P_USER_VALUE =
			new SaveDataKeyWithId<PUserValue,string>( SaveDataFiles.PUserValue, "Key-{0}" );

		public static readonly SaveDataKeyWithId<PUserText,string> P_USER_TEXT =
			new SaveDataKeyWithId<PUserText,string>( SaveDataFiles.PUserText, "Key-{0}" );

		/// <summary>
		/// For id 3, GetKey gives API_SERVER_ID + "_PPersonalItem?tag=Key-3".
		/// </summary>
		public static readonly SaveDataKeyWithId<PPersonalItem,int> P_PERSONAL_ITEM =
			new SaveDataKeyWithId<PPersonalItem,int>( SaveDataFiles.PPersonalItem, "Key-{0}" );


		public static readonly SaveDataKeyWithId<PStageData,string> P_STAGE_DATA =
			new SaveDataKeyWithId<PStageData,string>( SaveDataFiles.PStageData, "Key-{0}" );

		public static readonly SaveDataKeyWithId<PDailyData,int> P_DAILY_DATA =
			new SaveDataKeyWithId<PDailyData,int>( SaveDataFiles.PDailyData, "Key-{0}" );
	
		public static readonly SaveDataKeyWithId<HStageResult,int> H_STAGE_RESULT =
			new SaveDataKeyWithId<HStageResult,int>( SaveDataFiles.HStageResult, "Key-{0}" );

		public static readonly SaveDataKeyWithId<HItemChange,int> H_ITEM_CHANGE =
			new SaveDataKeyWithId<HItemChange,int>( SaveDataFiles.HItemChange, "Key-{0}" );

    }

	public class SaveDataKey<T,W>
	{
		/// <summary>
		/// The constructor always overwrites this default.
		/// </summary>
		SaveDataFiles _file = SaveDataFiles.PUserData;

		public SaveDataKey( SaveDataFiles file ) {
			_file = file;
		}

		public string key {
			get{
				return ApiRequestBase.API_SERVER_ID + "_" + _file.ToString();
			}
		}

		public bool HasWrapper {
			get{
				return typeof(T) != typeof(W);
			}
		}

		public SaveDataWrapper<T> MakeWrapper( T data ) {
			// W must derive from SaveDataWrapper<T> and have a parameterless constructor, or the
			// creation or the cast throws.
			var wrapper = (SaveDataWrapper<T>)Activator.CreateInstance( typeof(W) );
			wrapper.SetData( data );
			return wrapper;
		}
	}


	public class SaveDataKeyWithId<T,K>
	{
		SaveDataFiles _file = SaveDataFiles.PUserData;
		string _tagFormat;

		public SaveDataKeyWithId( SaveDataFiles file, string tagFormat ) {
			_file = file;
			_tagFormat = tagFormat;
		}

		public string GetKey( K id ) {
			// Concatenating the enum inserts its name, just as ToString does in SaveDataKey.
			return ApiRequestBase.API_SERVER_ID + "_" + _file + "?tag=" + string.Format( _tagFormat, id );
		}
	}

}
