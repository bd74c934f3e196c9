/// <summary>
/// Decides which blocks the break-object item may destroy: any unbroken card block, and any
/// unbroken gimmick block except immortal ones, attribute floors and flags. Null, broken and other
/// block types never qualify. HasItemBreakableBlocks reports whether any block on the field
/// qualifies.
/// </summary>
public class BattleItemFunc {

    public static bool IsItemBreakableBlock(BlockBase block) {
        if(block == null || block.IsBroken()) {
            return false;
        }
        if(block is CardBlock) {
            return true;
        }
        if(block is GimmickBlock) {
            // オブジェクトの種類を調べる
            var gim = (GimmickBlock)block;
            if(gim.IsBlockImmortal()) {
                return false;
            }
            if(gim.IsBlockAttributeFloor()) {
                return false;
            }
            if(gim.IsBlock<BattleGimmick.FlagBlock>()) {
                return false;
            }
            return true;
        }
        return false;
    }

    public static bool HasItemBreakableBlocks(Field field) {
        var blocks = field.fieldObjects.GetFieldBlockList();
        foreach(var block in blocks) {
            if(IsItemBreakableBlock(block)) {
                return true;
            }
        }
        return false;
    }

}
