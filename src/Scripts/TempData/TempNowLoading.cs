/*
 * A temporary record holding a record id and the name of the next scene, stored under
 * "TempNowLoading".
 */
namespace BombsParty.TempData
{
    public class TempNowLoading : TempDataBase
	{
		public int    recordId;
		public string nextSceneName;

		public override string DATA_KEY{
			get{
				return "TempNowLoading";
			}
		}
	}
}
