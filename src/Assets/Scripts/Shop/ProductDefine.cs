/*
 * Defines the fixed set of store products, each holding only its store product id. The private
 * constructor limits instances to these static fields, and ALL lists them for code that goes
 * through every product.
 */
namespace BombsParty.Purchase
{
	/// <summary>
	/// ストアで販売する商品の定義
	/// </summary>
	public class ProductDefine
	{
		public static readonly ProductDefine WONDER_STONE_80 = new ProductDefine("bombsparty.wonderstone.80");
		public static readonly ProductDefine WONDER_STONE_400 = new ProductDefine("bombsparty.wonderstone.400");
		public static readonly ProductDefine WONDER_STONE_1200 = new ProductDefine("bombsparty.wonderstone.1200");
		public static readonly ProductDefine WONDER_STONE_3700 = new ProductDefine("bombsparty.wonderstone.3700");
		public static readonly ProductDefine WONDER_STONE_5300 = new ProductDefine("bombsparty.wonderstone.5300");
		public static readonly ProductDefine WONDER_STONE_12000 = new ProductDefine("bombsparty.wonderstone.12000");

		/// <summary>
		/// ALL must stay below the fields it lists, because static initializers run in text order
		/// and it would otherwise hold nulls.
		/// </summary>
		public static readonly ProductDefine[] ALL = {
			WONDER_STONE_80, WONDER_STONE_400, WONDER_STONE_1200, WONDER_STONE_3700, WONDER_STONE_5300, WONDER_STONE_12000,
		};

		/// <summary>
		/// ストアの商品ID
		/// </summary>
		public readonly string productId;

		ProductDefine(string productId)
		{
			this.productId = productId;
		}
	}
}
