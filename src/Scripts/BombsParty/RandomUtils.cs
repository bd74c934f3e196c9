/*
 * Random helpers on UnityEngine.Random for lists, ranges and weighted tables. Empty input returns
 * default(T) instead of throwing, and RandomSelect draws from a copy, so the caller's list is not
 * changed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class RandomUtils
{
    public RandomUtils()
    {
    }

    //----- Listからランダムに抜き出す -----//
    public static T RandomRemove<T>(List<T> list)
    {
        int count = list.Count;
        if (count == 0)
        {
            return default (T);
        }

        // The int Range overload excludes its upper bound, so idx runs from 0 to count-1.
        int idx = UnityEngine.Random.Range(0, count);
        T val = list[idx];
        list.RemoveAt(idx);
        return val;
    }

    // 重複ありの版 (インデックの超えもない)
    public static T NextValue<T>(List<T> list)
    {
        int count = list.Count;
        if (count == 0)
        {
            return default(T);
        }

        int idx = UnityEngine.Random.Range(0, count);
        return list[idx];
    }

    //----- Listからランダムに抜き出す(複数) -----//
    public static List<T> RandomSort<T>(List<T> list)
    {
        // Drawing every element without replacement gives a shuffled copy.
        return RandomSelect(list, list.Count);
    }

    //----- Listからランダムに抜き出す(複数) -----//
    public static List<T> RandomSelect<T>(List<T> list, int count)
    {
        List<T> result = new List<T>();
        List<T> tmp = new List<T>(list);
        while (result.Count < count && tmp.Count > 0)
        {
            T val = RandomRemove(tmp);
            result.Add(val);
        }
        return result;
    }

    //----- 成功確率から真偽を返す -----//
    public static bool RandomBool(float rate = 0.5f)
    {
        return rate > UnityEngine.Random.Range(0f, 1f);
    }

    //----- 整数 -----//
    public static int RandomBetween(int from, int to)
    {
        // Adding one makes to inclusive, since the int Range excludes its upper bound:
        // RandomBetween(1, 3) returns 1, 2 or 3.
        return UnityEngine.Random.Range(from, to + 1);
    }

    //----- 小数 -----//
    public static float RandomBetween(float from, float to)
    {
        return UnityEngine.Random.Range(from, to);
    }

    // Dictionary<T,float> の確率テーブルからランダムに値を選ぶ
    // floatの値が大きいほど選ばれやすくなる
    public static T NextValue<T>(Dictionary<T, float> rndMap)
    {
        if (rndMap == null || rndMap.Count == 0)
        {
            return default(T);
        }

        float total = 0f;
        foreach (float v in rndMap.Values)
        {
            total += v;
        }
        return NextValue(rndMap, total, default(T));
    }

    // Dictionary<T,float> の確率テーブルからランダムに値を選ぶ
    public static T NextValue<T>(Dictionary<T, float> rndMap, float total, T def)
    {
        // Subtracts weights in iteration order until the value goes below zero. Example: with A=1,
        // B=3, total 4 and a draw of 2.5, the value is 1.5 after A and -1.5 after B, so B is
        // chosen. def is returned only when the draw is never brought below zero.
        float weight = UnityEngine.Random.Range(0f, total);
        foreach (KeyValuePair<T, float> rate in rndMap)
        {
            weight -= rate.Value;
            if (weight < 0f)
            {
                return rate.Key;
            }
        }
        return def;
    }
}
