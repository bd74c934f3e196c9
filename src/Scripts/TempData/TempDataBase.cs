/*
 * Base class for temporary records; each subclass gives a fixed DATA_KEY, which TempDataFunc
 * prefixes with the server id.
 */
namespace BombsParty.TempData
{
	public abstract class TempDataBase {
		public abstract string DATA_KEY { get; }
	}
}
