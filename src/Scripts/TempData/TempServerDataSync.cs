/*
 * A temporary record listing stage and reflector ids plus a stone purchase flag, stored under
 * "TempServerDataSync".
 */
using System.Collections.Generic;

namespace BombsParty.TempData
{
    public class TempServerDataSync : TempDataBase
	{
		public List<string> stageIds;
		public List<int>    reflectorIds;
		public bool         purchasedStoneNum;

		public override string DATA_KEY{
			get{
				return "TempServerDataSync";
			}
		}
	}
}
