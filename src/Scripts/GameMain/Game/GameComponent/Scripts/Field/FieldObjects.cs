/*
 * Grid index of the blocks placed on the field. Each cell holds a list, created on first use, of
 * every block covering it; a block of width by height is entered in every cell it spans, clipped
 * at the upper edges. Lookups by cell go straight to that list. Whole-field lookups use one
 * deduplicated list that is built on demand and cached until the next AddBlock or RemoveBlock. The
 * typed and Has helpers filter those lists by type, broken state or block attributes, and Init
 * must be called before anything else.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fieldのオブジェクトのハンドリングを行うクラス
/// </summary>
public class FieldObjects
{
    private int _cols;
    private int _rows;

    //配置されているブロックのリスト
    private List<BlockBase>[,] _blocks;

    //施設の座標問い合わせ中にブロックリストが変化するとエラーになるので、OnTapFieldが完了してから消す
    private List<BlockBase> _tmpBlockList;


    //_blockにnullを渡さないように、indexがおかしい時はこれを返す
    private List<BlockBase> EMPTY_LIST = new List<BlockBase>(0);

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int cols, int rows)
    {
        _cols = cols;
        _rows = rows;
        // Cells stay null until a block is added; the readers treat null as empty.
        _blocks = new List<BlockBase>[cols, rows];

    }

    public void AddBlock(BlockBase block, int bx, int by)
    {

        int width = block.width;
        int height = block.height;

        // Clips the block's span at the field edge, e.g. a width-2 block at the last column fills
        // only that column. Only the upper edges are clipped.
        int cols = Mathf.Min(bx + width, _cols);
        int rows = Mathf.Min(by + height, _rows);

        for (int col = bx; col < cols; col++)
        {
            for (int row = by; row < rows; row++)
            {
                if (_blocks[col, row] == null)
                {
                    _blocks[col, row] = new List<BlockBase>();
                }

                // There is no duplicate check: adding the same block to a cell again lists it
                // twice there.
                _blocks[col, row].Add(block);
            }
        }

        Cleanup();
    }

    public void RemoveBlock(BlockBase block)
    {
        // Every cell is scanned because the cells a block occupies are not recorded.
        for (var x = 0; x < _cols; x++)
        {
            for (var y = 0; y < _rows; y++)
            {
                if (_blocks[x, y] == null){
                    continue;
                }

                // List.Remove drops only the first occurrence in each cell.
                _blocks[x, y].Remove(block);
            }
        }

        Cleanup();
    }

    /// <summary>
    /// リストを全消去する
    /// </summary>
    public void Cleanup()
    {
        // Dropping the reference instead of clearing the list leaves any list a caller is
        // iterating untouched; the next GetFieldBlockList() builds a new one.
        _tmpBlockList = null;
    }

    /// <summary>
    /// 配置されているすべてのBlockのListを作成
    /// </summary>
    public List<BlockBase> GetFieldBlockList()
    {
        if (_tmpBlockList == null)
        {
            List<BlockBase> list = new List<BlockBase>();

            List<BlockBase>[,] blocks = _blocks;
            int col = blocks.GetLength(0);
            int row = blocks.GetLength(1);

            // y walks dimension 0 (columns) and x dimension 1, so blocks[y, x] matches the [col,
            // row] layout and the result comes out column by column.
            for (var y = 0; y < col; y++)
            {
                for (var x = 0; x < row; x++)
                {
                    List<BlockBase> blockList = blocks[y, x];

                    if (blockList == null){
                        continue;
                    }

                    foreach (BlockBase block in blockList)
                    {
                        if (block == null){
                            continue;
                        }

                        // A block spanning several cells appears in each of them; this keeps one
                        // entry per block, in first-seen order.
                        if (list.Contains(block)){
                            continue;
                        }

                        list.Add(block);
                    }
                }
            }

            _tmpBlockList = list;
        }

        // The cached list is shared by all callers until the next Cleanup.
        return _tmpBlockList;
    }

    /// <summary>
    /// 指定座標のBlockのリストを取得する
    /// </summary>
    public List<BlockBase> GetFieldBlockList(int x, int y)
    {
        if (x < 0 || y < 0 || x >= _cols || y >= _rows){
            // This empty list is shared, and for a real cell the live internal list is returned.
            return EMPTY_LIST;
        }

        List<BlockBase> block = _blocks[x, y];

        return (block != null ) ? block : EMPTY_LIST;
    }

    /// <summary>
    /// 指定型のBlockのリストを取得する
    /// </summary>
    public List<T> GetFieldBlockList<T>() where T : BlockBase
    {
        List<T> list = new List<T>();

        List<BlockBase> blockList = GetFieldBlockList();
        foreach (BlockBase block in blockList)
        {
            if (block == null){
                continue;
            }

            // is binds tighter than ==, so this reads as (block is T) == false.
            if (block is T == false){
                continue;
            }

            list.Add((T)block);
        }

        return list;
    }

    /// <summary>
    /// 指定座標の指定型のBlockのリストを取得する
    /// </summary>
    public List<T> GetFieldBlockList<T>(int x, int y) where T : BlockBase
    {
        List<T> list = new List<T>();

        List<BlockBase> blockList = GetFieldBlockList(x, y);
        foreach (BlockBase block in blockList)
        {
            if (block == null){
                continue;
            }

            if (block is T == false){
                continue;
            }

            list.Add((T)block);
        }

        return list;
    }

    /// <summary>
    /// 指定ブロック取得
    /// </summary>
    public T GetFieldBlock<T>(int x, int y) where T : BlockBase
    {
        List<BlockBase> blockList = GetFieldBlockList(x, y);
        foreach (BlockBase block in blockList){
            if (block == null) {
                continue;
            }

            if (block is T == false) {
                continue;
            }

            // Returns the first match in the cell's insertion order, or null.
            return (T)block;
        }

        return null;
    }

    /// <summary>
    /// 条件にあてはまるブロックの最初の１つを返す
    /// </summary>
    public T GetFieldBlock<T>(System.Func<T, bool> func) where T : BlockBase
    {
        // Returns the first match in the cached list's column-first order, or null.
        foreach (T node in GetFieldBlockList<T>())
        {
            if (func(node)){
                return node;
            }
        }

        return null;
    }
    #region Hasなんとかオブジェクト

    public bool HasFloorObject(int x, int y)
    {
        List<BlockBase> blockList = GetFieldBlockList(x, y);
        foreach (BlockBase block in blockList)
        {
            if (block == null){
                continue;
            }

            // Broken blocks are skipped here, as in HasAirObject, HasGimmick and
            // HasDisableStopBlock; HasTargetBlock and GetGimmickBlock do not check IsBroken.
            if (block.IsBroken()){
                continue;
            }

            if (block.IsBlockAttributeFloor() == false){
                continue;
            }

            return true;
        }

        return false;
    }

    public bool HasAirObject(int x, int y)
    {
        List<BlockBase> blockList = GetFieldBlockList(x, y);
        foreach (BlockBase block in blockList)
        {
            if (block == null){
                continue;
            }

            if (block.IsBroken()){
                continue;
            }

            if (block.IsBlockAttributeAir() == false){
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// T names a gimmick action type, matched through IsBlock&lt;T&gt; on each GimmickBlock in the
    /// cell.
    /// </summary>
    public bool HasGimmick<T>(int x, int y) where T : BattleGimmick.GimmickActionBase
    {
        List<GimmickBlock> blockList = GetFieldBlockList<GimmickBlock>(x, y);
        foreach (GimmickBlock block in blockList)
        {
            if (block == null){
                continue;
            }

            if (block.IsBlock<T>() == false){
                continue;
            }

            if (block.IsBroken()){
                continue;
            }

            return true;
        }

        return false;
    }

    public bool HasDisableStopBlock(int x, int y)
    {
        List<BlockBase> blockList = GetFieldBlockList(x, y);
        foreach (BlockBase block in blockList)
        {
            if (block == null){
                continue;
            }

            if (block.IsBroken()){
                continue;
            }

            if (block.IsDisableStop() == false){
                continue;
            }

            return true;
        }

        return false;
    }

    public bool HasTargetBlock(int x, int y, BlockBase block)
    {
        var blockList = GetFieldBlockList(x, y);
        foreach (var node in blockList)
        {
            // Compares references against the cell's list, whether the block is broken or not.
            if (node == block)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    public GimmickBlock GetGimmickBlock<T>(int x, int y) where T : BattleGimmick.GimmickActionBase
    {
        List<GimmickBlock> blockList = GetFieldBlockList<GimmickBlock>(x, y);
        foreach (GimmickBlock block in blockList)
        {
            if (block == null){
                continue;
            }

            if (block.IsBlock<T>() == false){
                continue;
            }

            return block;
        }

        return null;
    }

    public List<T> GetGimmickBlocks<T>() where T : BattleGimmick.GimmickActionBase
    {
        List<T> list = new List<T>();

        List<GimmickBlock> blockList = GetFieldBlockList<GimmickBlock>();
        foreach (GimmickBlock block in blockList)
        {
            if (block == null){
                continue;
            }

            if (block.IsBlock<T>() == false){
                continue;
            }

            // Collects the action objects, not the blocks.
            list.Add(block.GetGimmickAction<T>());
        }

        return list;
    }
}
