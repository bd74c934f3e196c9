/*
 * Builds a fresh list of sample rabbit-reward rows on each GetDataList call, and every row is a
 * personal item. Play counts 1 to 5 each have a single fixed reward. All rows from count 6 share
 * one weighted pool, split between rewards given without an ad and rewards flagged needMovie.
 */
using System.Collections.Generic;


//疑似データ
public class DummyMAliceReward
{
    public DummyMAliceReward() { }

/*
再生後ウサギ報酬の報酬内容決定をランダムに設定したデータです。
countFrom,countToが再生回数です。
needMovieはもっと欲しいを押した時、リワード広告を流すか否か。trueが広告を流す報酬。
weightが出現比率。
type,id,numが報酬の種類。
*/
    public static List<MAliceReward> GetDataList(){

        List<MAliceReward> list = new List<MAliceReward>();

        //再生回数、広告、出現率、種類、ID、個数
        AddItemData( list,  1,  1, false, 100.0f, MgrPersonalItem.PersonalItemId.WONDER_STONE, 10 );
        AddItemData( list,  2,  2, false, 100.0f, MgrPersonalItem.PersonalItemId.WONDER_COIN,  200 );
        AddItemData( list,  3,  3, false, 100.0f, MgrPersonalItem.PersonalItemId.WONDER_COIN,  30 );
        AddItemData( list,  4,  4, false, 100.0f, MgrPersonalItem.PersonalItemId.WONDER_STONE,  3 );
        AddItemData( list,  5,  5, false, 100.0f, MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY,  1 );

        // From here every row has countFrom 6 and countTo 0, unlike the rows above, where both
        // bounds are the same number.
        AddItemData( list,  6,  0, false,  15.0f, MgrPersonalItem.PersonalItemId.WONDER_STONE,  1 );
        AddItemData( list,  6,  0, false,  10.0f, MgrPersonalItem.PersonalItemId.WONDER_STONE,  2 );
        AddItemData( list,  6,  0, false,   5.0f, MgrPersonalItem.PersonalItemId.WONDER_STONE,  3 );

        AddItemData( list,  6,  0, false,  15.0f, MgrPersonalItem.PersonalItemId.WONDER_COIN,  30 );
        AddItemData( list,  6,  0, false,  10.0f, MgrPersonalItem.PersonalItemId.WONDER_COIN,  40 );
        AddItemData( list,  6,  0, false,   5.0f, MgrPersonalItem.PersonalItemId.WONDER_COIN,  50 );

        // The needMovie rows weigh 15+5+15+3.8 plus six rows of 0.2, which makes 40. The no-ad
        // rows above weigh 60, so the pool totals 100 and a weight of 15 is 15 out of 100; keep
        // that sum in mind when tuning.
        AddItemData( list,  6,  0, true,   15.0f, MgrPersonalItem.PersonalItemId.WONDER_STONE,  5 );
        AddItemData( list,  6,  0, true,    5.0f, MgrPersonalItem.PersonalItemId.WONDER_STONE,  10 );

        AddItemData( list,  6,  0, true,   15.0f, MgrPersonalItem.PersonalItemId.WONDER_COIN,  100 );
        AddItemData( list,  6,  0, true,    3.8f, MgrPersonalItem.PersonalItemId.WONDER_COIN,  200 );

        AddItemData( list,  6,  0, true,    0.2f, MgrPersonalItem.PersonalItemId.STAGE_ADD_DAMAGE_RATE, 1 );
        AddItemData( list,  6,  0, true,    0.2f, MgrPersonalItem.PersonalItemId.STAGE_ADD_DROP_ITEM, 1 );
        AddItemData( list,  6,  0, true,    0.2f, MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY, 1 );
        AddItemData( list,  6,  0, true,    0.2f, MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY, 1 );
        AddItemData( list,  6,  0, true,    0.2f, MgrPersonalItem.PersonalItemId.BATTLE_BREAK_OBJECT, 1 );
        AddItemData( list,  6,  0, true,    0.2f, MgrPersonalItem.PersonalItemId.BATTLE_SET_PARALIZE, 1 );

        return list;
    }

    static void AddItemData( List<MAliceReward> list, int countFrom, int countTo, bool needMovie, float weight, MgrPersonalItem.PersonalItemId itemId, int num )
    {
        // Every row gets type PERSONAL_ITEM and the enum value cast to int as its id, so only
        // personal items can be expressed through this helper.
        MAliceReward reward = new MAliceReward();
        reward.countFrom = countFrom;
        reward.countTo = countTo;
        reward.needMovie = needMovie;
        reward.weight = weight;

        reward.type = RewardType.PERSONAL_ITEM;
        reward.id = (int)itemId;
        reward.num = num;

        list.Add( reward );
    }

}
