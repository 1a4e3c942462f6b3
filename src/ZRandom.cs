/*
 * Keeps one process-wide System.Random behind static members. Setting HashCode stores the seed and
 * replaces the generator with one seeded by it, so Set_HashCode with the same code replays the
 * same sequence. Random stays null until a seed is set.
 */
using UnityEngine;
using System;

public class ZRandom
{
    protected static System.Random m_Random;
    protected static int m_HashCode;


    public ZRandom()
    {

    }

    public static System.Random Random
    {
        set { m_Random = value; }
        get { return m_Random; }
    }

    public static int HashCode
    {
        set
        {
            m_HashCode = value;
            Random = new System.Random(m_HashCode);
        }
        get { return m_HashCode; }
    }

    /// <summary>
    /// 随机一个种子
    /// </summary>
    public static int Create_HashCode()
    {
        // A fresh Guid's hash gives an unpredictable seed, which is stored and returned so the
        // same run can be replayed.
        int hashcode = Guid.NewGuid().GetHashCode();
        HashCode = hashcode;
        return hashcode;
    }

    /// <summary>
    /// 设置种子
    /// </summary>
    /// <param name="_Code"></param>
    public static void Set_HashCode(int _Code)
    {
        HashCode = _Code;
    }

    /// <summary>
    /// 种子随机一个数
    /// </summary>
    /// <param name="_Min"></param>
    /// <param name="_Max"></param>
    /// <returns></returns>
    public static int GetRandom(int _Min, int _Max)
    {
        return Random.Next(_Min, _Max);
    }

}
