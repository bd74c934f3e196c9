/*
 * Saves, loads and deletes TempDataBase records with ES2 as unencrypted files, keyed by server id
 * plus the record's DATA_KEY. Save and load failures are logged rather than thrown: SaveData
 * reports success as a bool, and LoadData returns null.
 */
using System;

namespace BombsParty.TempData
{
  public class TempDataFunc
  {
		static ES2Settings CreateES2Settings() {
			var setting = new ES2Settings();
			setting.encrypt = false;
			setting.saveLocation = ES2Settings.SaveLocation.File;
			return setting;
		}

		static string MakeKey( TempDataBase data ) {
			return ApiRequestBase.API_SERVER_ID + "_" + data.DATA_KEY;
		}

		public static bool SaveData<T>( T data ) where T : TempDataBase {
			var settings = CreateES2Settings();
			var key	= MakeKey(data);

			// If the first save throws, the entry is deleted and saved once more; the method
			// returns false only when that retry also throws.
			try{
				ES2.Save<T>( data, key, settings );
				return true;
			}
			catch( Exception e ){
				TraceLog.Error(e);
				try{
					ES2.Delete( key, settings );
					ES2.Save<T>( data, key, settings );
					return true;
				}
				catch( Exception e2 ){
					TraceLog.Error(e2);
				}
			}
			return false;
		}

		public static T LoadData<T>() where T : TempDataBase {
			try{
				var settings = CreateES2Settings();
				// A throwaway instance is made just to read DATA_KEY, an instance property, so T
				// needs a parameterless constructor.
				var data = Activator.CreateInstance(typeof(T)) as TempDataBase;
				var key	= MakeKey(data);
				if( ES2.Exists( key, settings ) ){
					return ES2.Load<T>( key, settings );
				}
			}
			catch( Exception e ){
				TraceLog.Error(e);
			}
			// Reached both when no entry exists and when loading throws.
			return null;
		}

		/// <summary>
		/// Unlike SaveData and LoadData, there is no try/catch here.
		/// </summary>
		public static void DeleteData<T>( T data ) where T : TempDataBase {
			var settings = CreateES2Settings();
			var key	= MakeKey(data);
			if( ES2.Exists( key, settings ) ){
				ES2.Delete( key, settings );
			}
		}
  }

}
