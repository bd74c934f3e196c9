/*
 * Supplies four sample field items, each with a name, explanation text, image name and one effect
 * that fires with BROKEN timing. The local variable be is reused, but each item gets a newly
 * created BlockEffect and its own list.
 */
using System.Collections.Generic;

//疑似データ
public class DummyMFieldItem
{
    public DummyMFieldItem() { }

    public static List<MFieldItem> GetDataList(){

        List<MFieldItem> list = new List<MFieldItem>();
        MFieldItem item;

        item = new MFieldItem();
        item.fieldItemId = 1;
        item.name = "インスタントボム";
        // The explanation text is written by hand and is not derived from range or value, so
        // update it whenever those change.
        item.explanation = "5×5マスの敵に50ダメージ";
        item.imageName = "FieldItem0001";
	    // Each item builds its own effect list before being added, so no two items share a list.
	    item.blockEffects = new List<BlockEffect>();
	    	BlockEffect be;
	    	be = new BlockEffect();
	    	be.type = BlockEffectType.RANGE_DAMAGE;
	    	be.timing = BlockEffectTiming.BROKEN;
	    	be.range = 3;
	    	be.value = 50;//ダメージ
	    	item.blockEffects.Add(be);
	    list.Add( item );

        item = new MFieldItem();
        item.fieldItemId = 2;
        item.name = "パワーエナジー";
        item.explanation = "コンボ数を2倍にする";
        // imageName follows FieldItem plus the zero-padded four-digit ID, so ID 2 gives
        // FieldItem0002.
        item.imageName = "FieldItem0002";
	    item.blockEffects = new List<BlockEffect>();
	    	be = new BlockEffect();
	    	be.type = BlockEffectType.MUL_COMBO;
	    	be.timing = BlockEffectTiming.BROKEN;
	    	be.value = 100;//(コンボ+値%)倍になる。
	    	item.blockEffects.Add(be);
	    list.Add( item );

        item = new MFieldItem();
        item.fieldItemId = 3;
        item.name = "リペアキット";
        item.explanation = "ボム数を+１する";
        item.imageName = "FieldItem0003";
	    item.blockEffects = new List<BlockEffect>();
	    	be = new BlockEffect();
	    	be.type = BlockEffectType.RECOVER_BOMB;
	    	be.timing = BlockEffectTiming.BROKEN;
	    	be.value = 1;//回数
	    	item.blockEffects.Add(be);
	    list.Add( item );

        item = new MFieldItem();
        item.fieldItemId = 4;
        item.name = "ブースター";
        item.explanation = "貫通効果+1";
        item.imageName = "FieldItem0004";
	    item.blockEffects = new List<BlockEffect>();
	    	be = new BlockEffect();
	    	be.type = BlockEffectType.ADD_PENETRATE;
	    	be.timing = BlockEffectTiming.BROKEN;
	    	be.value = 1;//貫通数
	    	item.blockEffects.Add(be);
	    list.Add( item );


        return list;
    }

}
