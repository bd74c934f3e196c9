/*
 * Holds the game's master tables in memory behind a lazily created singleton. The first call to
 * any static getter builds the instance, and the private constructor loads every table at once
 * from its GetDataList source. Most tables are kept both as the loaded list and as a dictionary
 * keyed by the record's id, which the matching Init method fills in a loop. Lookups go through
 * TryGetValue and return null for an unknown id. Stage clear rewards, guide messages and Alice
 * rewards are list-only, and stage locks are map-only, keyed by stage id string.
 */
using System.Collections.Generic;

//=================================================================
/// <summary>
/// マスターデータ
/// </summary>
//=================================================================
public class MasterData
{
    /// <summary>
    /// Each list/map pair holds the same record objects: the list keeps the source order and the
    /// map gives lookup by id.
    /// </summary>
    private List<MReflector> _mReflectorList;
    private Dictionary<int, MReflector> _mReflectorMap;
    private List<MEnemy> _mEnemyList;
    private Dictionary<int, MEnemy> _mEnemyMap;
    private List<MGimmick> _mGimmickList;
    private Dictionary<int, MGimmick> _mGimmickMap;
    private List<MFieldItem> _mFieldItemList;
    private Dictionary<int, MFieldItem> _mFieldItemMap;
    private List<MPersonalItem> _mPersonalItemList;
    private Dictionary<int, MPersonalItem> _mPersonalItemMap;
    private List<MShopItem> _mShopItemList;
    private Dictionary<int, MShopItem> _mShopItemMap;
    private List<MStageType> _mStageTypeList;
    private Dictionary<int, MStageType> _mStageTypeMap;
    private List<MTreasureBox> _mTreasureBoxList;
    private Dictionary<int, MTreasureBox> _mTreasureBoxMap;
    private List<MStageClearReward> _mStageClearRewardList;
    private Dictionary<string, MStageLock> _mStageLockMap;
    private List<MNowLoading> _mNowLoadingList;
    private Dictionary<int, MNowLoading> _mNowLoadingMap;
    private List<MGuideMessage> _mGuideMessageList;
    private List<MUserIcon> _mUserIconList;
    private Dictionary<string, MUserIcon> _mUserIconMap;
    private List<MAliceReward> _mAliceRewardList;

    //インスタンス
    private static MasterData _staticInstance = null;



    //===========================================
    /// <summary>
    /// 生成時に全マスターを初期化
    /// </summary>
    //===========================================
    private MasterData()
    {
        // Every table is loaded here, so the first access to any single table pays for loading all
        // of them.
        InitMReflector();
        InitMEnemy();
        InitMGimmick();
        InitMFieldItem();
        InitMPersonalItem();
        InitMShopItem();
        InitMStageType();
        InitMTreasureBox();
        InitMStageClearReward();
        InitMStageLock();
        InitMNowLoading();
        InitMGuideMessage();
        InitMUserIcon();
        InitMAliceReward();
    }



    //===========================================
    /// <summary>
    /// インスタンス取得
    /// </summary>
    //===========================================
    public static MasterData Instance
    {
        get
        {
            // Created on first access and reused for the rest of the run; nothing else in the
            // class assigns this field.
            if (_staticInstance == null)
            {
                _staticInstance = new MasterData();
            }
            return _staticInstance;
        }
    }



    //===========================================
    // リフレクター
    //===========================================
    public static List<MReflector> GetMReflectorList()
    {
        // Returns the stored list itself, so changes made by a caller are seen by every later
        // reader of this table.
        return Instance._mReflectorList;
    }

    public static MReflector GetMReflector(int id)
    {
        MReflector found;
        // TryGetValue keeps an unknown id from throwing; callers get null instead and must check
        // for it.
        return Instance._mReflectorMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMReflector()
    {
        _mReflectorList = DummyMReflector.GetDataList();
        _mReflectorMap = new Dictionary<int, MReflector>();
        foreach (var m in _mReflectorList)
        {
            // Indexer assignment rather than Add means a duplicate reflectorId keeps the last
            // record in the map, while the list keeps both.
            _mReflectorMap[m.reflectorId] = m;
        }
    }



    //===========================================
    // 敵
    //===========================================
    public static List<MEnemy> GetMEnemyList()
    {
        return Instance._mEnemyList;
    }

    public static MEnemy GetMEnemy(int id)
    {
        MEnemy found;
        return Instance._mEnemyMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMEnemy()
    {
        _mEnemyList = DummyMEnemy.GetDataList();
        _mEnemyMap = new Dictionary<int, MEnemy>();
        foreach (var m in _mEnemyList)
        {
            // Keyed by enemyId, with the same last-one-wins rule for duplicate ids as the other
            // maps.
            _mEnemyMap[m.enemyId] = m;
        }
    }



    //===========================================
    // ギミック
    //===========================================
    public static List<MGimmick> GetMGimmickList()
    {
        return Instance._mGimmickList;
    }

    public static MGimmick GetMGimmick(int id)
    {
        MGimmick found;
        return Instance._mGimmickMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMGimmick()
    {
        _mGimmickList = DummyMGimmick.GetDataList();
        _mGimmickMap = new Dictionary<int, MGimmick>();
        foreach (var m in _mGimmickList)
        {
            _mGimmickMap[m.gimmickId] = m;
        }
    }



    //===========================================
    // フィールドアイテム
    //===========================================
    public static List<MFieldItem> GetMFieldItemList()
    {
        return Instance._mFieldItemList;
    }

    public static MFieldItem GetMFieldItem(int id)
    {
        MFieldItem found;
        return Instance._mFieldItemMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMFieldItem()
    {
        _mFieldItemList = DummyMFieldItem.GetDataList();
        _mFieldItemMap = new Dictionary<int, MFieldItem>();
        foreach (var m in _mFieldItemList)
        {
            _mFieldItemMap[m.fieldItemId] = m;
        }
    }



    //===========================================
    // 個人アイテム
    //===========================================
    public static List<MPersonalItem> GetMPersonalItemList()
    {
        return Instance._mPersonalItemList;
    }

    public static MPersonalItem GetMPersonalItem(int id)
    {
        MPersonalItem found;
        return Instance._mPersonalItemMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMPersonalItem()
    {
        _mPersonalItemList = DummyMPersonalItem.GetDataList();
        _mPersonalItemMap = new Dictionary<int, MPersonalItem>();
        foreach (var m in _mPersonalItemList)
        {
            // Personal items are keyed by itemId; shop items use a field of the same name but live
            // in their own map, so equal ids in the two tables don't collide.
            _mPersonalItemMap[m.itemId] = m;
        }
    }



    //===========================================
    // ショップアイテム
    //===========================================
    public static List<MShopItem> GetMShopItemList()
    {
        return Instance._mShopItemList;
    }

    public static MShopItem GetMShopItem(int id)
    {
        MShopItem found;
        return Instance._mShopItemMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMShopItem()
    {
        _mShopItemList = DummyMShopItem.GetDataList();
        _mShopItemMap = new Dictionary<int, MShopItem>();
        foreach (var m in _mShopItemList)
        {
            _mShopItemMap[m.itemId] = m;
        }
    }



    //===========================================
    // ステージタイプ
    //===========================================
    public static List<MStageType> GetMStageTypeList()
    {
        return Instance._mStageTypeList;
    }

    public static MStageType GetMStageType(int id)
    {
        MStageType found;
        // Stage types resolve through stageTypeId; a missing id returns null like every other
        // lookup here.
        return Instance._mStageTypeMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMStageType()
    {
        _mStageTypeList = DummyMStageType.GetDataList();
        _mStageTypeMap = new Dictionary<int, MStageType>();
        foreach (var m in _mStageTypeList)
        {
            _mStageTypeMap[m.stageTypeId] = m;
        }
    }



    //===========================================
    // 宝箱
    //===========================================
    public static List<MTreasureBox> GetMTreasureBoxList()
    {
        return Instance._mTreasureBoxList;
    }

    public static MTreasureBox GetMTreasureBox(int id)
    {
        MTreasureBox found;
        // The result screen uses this for the battle's treasure box rarity and thumbnail; an id
        // with no entry in the table yields null.
        return Instance._mTreasureBoxMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMTreasureBox()
    {
        _mTreasureBoxList = DummyMTreasureBox.GetDataList();
        _mTreasureBoxMap = new Dictionary<int, MTreasureBox>();
        foreach (var m in _mTreasureBoxList)
        {
            _mTreasureBoxMap[m.treasureBoxId] = m;
        }
    }



    //===========================================
    // ステージクリア報酬
    //===========================================
    public static List<MStageClearReward> GetMStageClearRewardList()
    {
        return Instance._mStageClearRewardList;
    }

    private void InitMStageClearReward()
    {
        // Kept as a list only, with no lookup by id for clear rewards.
        _mStageClearRewardList = DummyMStageClearReward.GetDataList();
    }



    //===========================================
    // ステージロック
    //===========================================
    public static MStageLock GetMStageLock(string id)
    {
        MStageLock found;
        // Keyed by the string stageId with the default comparer, so a lookup must match the stage
        // id exactly, including case.
        return Instance._mStageLockMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMStageLock()
    {
        _mStageLockMap = new Dictionary<string, MStageLock>();
        // The source list isn't stored, so only the map remains; with duplicate stage ids the last
        // lock entry wins.
        foreach (var m in DummyMStageLock.GetDataList())
        {
            _mStageLockMap[m.stageId] = m;
        }
    }



    //===========================================
    // ナウローディング
    //===========================================
    public static List<MNowLoading> GetMNowLoadingList()
    {
        return Instance._mNowLoadingList;
    }

    public static MNowLoading GetMNowLoading(int id)
    {
        MNowLoading found;
        return Instance._mNowLoadingMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMNowLoading()
    {
        _mNowLoadingList = DummyMNowLoading.GetDataList();
        _mNowLoadingMap = new Dictionary<int, MNowLoading>();
        foreach (var m in _mNowLoadingList)
        {
            // Keyed by recordId rather than by an id named after the table.
            _mNowLoadingMap[m.recordId] = m;
        }
    }



    //===========================================
    // ガイドメッセージ
    //===========================================
    public static List<MGuideMessage> GetMGuideMessageList()
    {
        return Instance._mGuideMessageList;
    }

    private void InitMGuideMessage()
    {
        // List-only table; callers walk it in source order.
        _mGuideMessageList = DummyMGuideMessage.GetDataList();
    }



    //===========================================
    // ユーザーアイコン
    //===========================================
    public static List<MUserIcon> GetMUserIconList()
    {
        return Instance._mUserIconList;
    }

    public static MUserIcon GetMUserIcon(string id)
    {
        MUserIcon found;
        return Instance._mUserIconMap.TryGetValue(id, out found) ? found : null;
    }

    private void InitMUserIcon()
    {
        _mUserIconList = DummyMUserIcon.GetDataList();
        _mUserIconMap = new Dictionary<string, MUserIcon>();
        foreach (var m in _mUserIconList)
        {
            // Icon ids are strings, matching GetMUserIcon's string parameter.
            _mUserIconMap[m.iconId] = m;
        }
    }



    //===========================================
    // アリス報酬
    //===========================================
    public static List<MAliceReward> GetMAliceRewardList()
    {
        return Instance._mAliceRewardList;
    }

    private void InitMAliceReward()
    {
        // Last table loaded by the constructor; list-only, like the guide messages.
        _mAliceRewardList = DummyMAliceReward.GetDataList();
    }
}
