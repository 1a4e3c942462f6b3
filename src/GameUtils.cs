/*
 * Static helpers shared across the game. The random helpers all use ZRandom's static
 * System.Random, which exists only after a seed is set, so SetSeed or CreateRandomSeed must run
 * before Random or nextInt; one seed always replays the same numbers. The rest cover int-list
 * arithmetic, time strings, "%s" substitution, a banned-word check against the "ppword" text asset
 * and text lookup by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameUtils
{
    #region 全局静态函数

    /// <summary>
    /// 设置随机种子
    /// </summary>
    /// <param name="seed"></param>
    public static void SetSeed(int seed)
    {
        ZRandom.Set_HashCode(seed);
    }
    /// <summary>
    /// 创建种子
    /// </summary>
    /// <returns></returns>
    public static int CreateRandomSeed()
    {
        return ZRandom.Create_HashCode();
    }
    /// <summary>
    /// 随机区间
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int Random(int min, int max)
    {
        // The upper bound is exclusive: Random(1, 10) yields 1 to 9.
        return ZRandom.Random.Next(min, max);
    }
    /// <summary>
    /// 随机最大数
    /// </summary>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int nextInt(int max)
    {
        return ZRandom.Random.Next(0, max);
    }
    /// <summary>
    /// 数组拷贝
    /// </summary>
    /// <param name="src">原数组</param>
    /// <param name="srcPos">原数组起始索引</param>
    /// <param name="dest">目标数组</param>
    /// <param name="destPos">目标数组起始索引</param>
    /// <param name="length">拷贝长度</param>
    public static void arraycopy<T>(T[] src, int srcPos, T[] dest, int destPos, int length)
    {
        // Copies from the start of the range, one element at a time; a range running past either
        // array throws IndexOutOfRangeException.
        for (int i = 0; i < length; i++)
        {
            dest[destPos + i] = src[srcPos + i];
        }
    }

    /// <summary>
    /// dest must already be allocated and be at least as large as src in both dimensions.
    /// </summary>
    public static void arraycopy<T>(T[,] src,ref T[,] dest)
    {
        for (int i = 0; i < src.GetLength(0); i++)
        {
            for (int j = 0; j < src.GetLength(1); j++)
            {
                dest[i,j] = src[i,j];
            }
            
        }
    }

    /// <summary>
    /// 创建一个数独
    /// </summary>
    /// <param name="seed"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static string CreateRandomSudu(int seed, int level)
    {
        string str = string.Empty;
        // The seed is stored on GameCore before the puzzle is built.
        GameCore.zhengdiaoCode = seed;
        int[,] data = new SudokuCore(seed, level).mySudoku();

        // Flattens the grid row by row into decimal text; for example, a first row of 5, 3, 0
        // starts the string with "530".
        for (int i = 0; i < data.GetLength(0); i++)
        {
            for (int j = 0; j < data.GetLength(1); j++)
            {
                str += data[i, j];

            }
        }
        return str;
    }
    /// <summary>
    /// list差集
    /// </summary>
    /// <param name="source"></param>
    /// <param name="child"></param>
    /// <returns></returns>
    public static List<int> SetSubtract(List<int> source, List<int> child)
    {
        // Changes source in place and returns that same list; Remove drops only the first match,
        // so {1,2,2} minus {2} gives {1,2}.
        for (int i = 0; i < child.Count; i++)
        {
            source.Remove(child[i]);
        }
        return source;
    }

    /// <summary>
    /// 比较List数组
    /// </summary>
    /// <param name="l1"></param>
    /// <param name="l2"></param>
    /// <returns></returns>
    public static bool DontContainsList(List<int> l1, List<int> l2)
    {
        // True when some element of l2 is missing from l1: l1 {1,2} and l2 {2,3} gives true; an
        // empty l2 gives false.
        bool result = false;
        for (int i = 0; i < l2.Count; i++)
        {
            if (!l1.Contains(l2[i]))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 拷贝数组到List
    /// </summary>
    /// <param name="array"></param>
    /// <returns></returns>
    public static List<T> CopyArrays<T>(T[] array)
    {
        List<T> list = new List<T>();
        for (int i = 0; i < array.Length; i++)
        {
            list.Add(array[i]);
        }
        return list;
    }

    /// <summary>
    /// 获取List范围列数据
    /// </summary>
    /// <param name="list"></param>
    /// <param name="rowLength"></param>
    /// <param name="column"></param>
    /// <returns></returns>
    public static List<int> GetListRangeColumn(List<int> list, int rowLength, int column)
    {
        List<int> l = new List<int>();
        for (int i = 0; i < list.Count; i++)
        {
            // Treats list as rows of length rowLength and keeps one column: with 9 items,
            // rowLength 3 and column 1, it picks indices 1, 4 and 7.
            if (i % rowLength == column)
            {
                l.Add(list[i]);
            }
        }

        return l;
    }

    /// <summary>
    /// 顺序拼接List
    /// </summary>
    /// <param name="list1"></param>
    /// <param name="list2"></param>
    /// <returns></returns>
    public static List<int> ListPlus(List<int> list1, List<int> list2)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < list1.Count; i++)
        {
            list.Add(list1[i]);
        }
        for (int i = 0; i < list2.Count; i++)
        {
            list.Add(list2[i]);
        }
        return list;
    }

    public static List<int> ListPlus2(List<int> list1, List<int> list2, int length)
    {
        List<int> list = new List<int>();
        // Interleaves blocks of length items: list1 {1,2,3,4}, list2 {5,6,7,8} and length 2 give
        // {1,2,5,6,3,4,7,8}. The block count comes from list1 alone, a list1 tail shorter than
        // length is dropped, list2 must be at least as long, and length 0 throws
        // DivideByZeroException.
        for (int i = 0; i < list1.Count / length; i++)
        {
            for (int j = i * length; j < length + i * length; j++)
            {
                list.Add(list1[j]);
            }
            for (int j = i * length; j < length + i * length; j++)
            {
                list.Add(list2[j]);
            }
        }
        return list;
    }
    /// <summary>
    /// 检查List中是否包含相同数据
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool ContainSameData(List<int> list)
    {
        bool result = false;
        for (int i = 0; i < list.Count; i++)
        {
            // A LastIndexOf that differs from i means the value occurs again later, so the first
            // repeat found ends the scan.
            int lastindex = list.LastIndexOf(list[i]);
            if (lastindex != i)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 整数转时间字符串
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static string IntToTiemrStrLang(int time)
    {
        string second; string minute; string hour;

        // Example: 3725 gives s = 5, m = 62, min = 2 and h = 1, so the result is "01:02:05"; hours
        // are not capped.
        int s = time % 60; int m = time / 60;

        int min = m % 60; int h = m / 60;
        hour = (h < 10) ? ("0" + h) : (h + string.Empty);
        minute = (min < 10) ? ("0" + min) : (min + string.Empty);
        second = (s < 10) ? ("0" + s) : (s + string.Empty);

        return hour + ":" + minute + ":" + second;
    }

    /// <summary>
    /// 判断字符数组是否有内容
    /// </summary>
    /// <param name="strs"></param>
    /// <returns></returns>
    public static bool StringArrayHasValue(string[] strs)
    {
        bool result = false;
        for (int i = 0; i < strs.Length; i++)
        {
            // A null entry also counts as a value, since null differs from string.Empty.
            if (strs[i] != string.Empty)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    public static string IntToTiemrStr(int time)
    {
        string minute; string second;

        // Minutes are not wrapped into hours: 3725 gives "62:05".
        int s = time % 60; int m = time / 60;

        minute = (m < 10) ? ("0" + m) : (m + string.Empty);
        second = (s < 10) ? ("0" + s) : (s + string.Empty);

        return minute + ":" + second;
    }

    /// <summary>
    /// 字符串模式匹配替换
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="value"></param>
    public static void StrReplace(ref string msg,string value)
    {
        // Replaces only the first "%s"; without one, IndexOf returns -1 and Remove throws
        // ArgumentOutOfRangeException.
        int index = msg.IndexOf("%s");
        msg = msg.Remove(index, 2);
        msg = msg.Insert(index, value);
    }

    /// <summary>
    /// 字符串格式匹配替换
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="value"></param>
    public static string StrReplace(string msg, string value)
    {
        // Unlike the ref overload, this replaces every "%s".
        return msg.Replace("%s", value);
    }
    #region --------------- 文字屏蔽系统----------------

    /// <summary>
    /// 检查字符是否包含屏蔽字符
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool StrCheck(string str)
    {
        // Returns true when no listed word occurs in str and false on the first match; the list is
        // reloaded on every call.
        bool result = true;
        string[] ppstrs = AssetManager.Instance.LoadText("ppword").Split('\n');
        foreach (var item in ppstrs)
        {
            string word = ConvertStr(item);
            if (word != string.Empty && (str.Contains(word) || str == word))
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// 字符转换
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ConvertStr(string str)
    {
        string result = string.Empty;
        char[] chars = str.ToCharArray();

        for (int i = 0; i < chars.Length; i++)
        {
            // Dropping '\r' matters because lines split on '\n' keep the '\r' of CRLF line
            // endings; char code 65279 is removed as well.
            if (chars[i]!= (char)65279&&chars[i]!='\r')
            {
                result = result + chars[i];
            }
        }
        
        return result;
    }
    #endregion

    #region---------------多语言

    public static string TransText(string id)
    {
        // Delegates to ChartManager.Instance.GetTextByID.
        return ChartManager.Instance.GetTextByID(id);
    }

    #endregion

    #endregion
}
