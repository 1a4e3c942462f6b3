/*
 * Builds a complete number-placement board block by block and turns it into a digit string, with
 * some cells blanked to 0. CreateRandomMap reseeds GameUtils' generator, asks Generate4, Generate6
 * or Generate9 for a grid of blocks, zeroes the cells it does not keep, and flattens the grid row
 * by row. Each Generate method shuffles block (0,0), then fills the blocks beside and below it
 * from the values their shared rows and columns still lack, using ListRandomAdd to fill one line
 * at a time. The remaining blocks are solved by MatrixSingle, which intersects row and column
 * candidates and lets GetSingle pick distinct values. Failed draws are retried by loops and
 * recursion, all drawing from the one seeded generator, so the order of calls fixes the board.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps no per-board state between calls: every list the generators build is local, and only the
/// value sets and the static seed code outlive a call.
/// </summary>
public class GameCore
{
    private static GameCore instance = null;
    /// <summary>
    /// Set to the seed of the latest CreateRandomMap call; being static, it is shared by every
    /// instance.
    /// </summary>
    public static int zhengdiaoCode = 0;

    /// <summary>
    /// 单例
    /// </summary>
    public static GameCore Instance
    {
        get
        {
            // Created lazily on first access; the constructor then seeds the generator once.
            if (instance == null)
            {
                instance = new GameCore();
            }

            return instance;
        }
    }

    //第一格数据
    private int[] nums_9 = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
    /// <summary>
    /// Full value sets for each block size (nums_9 above, nums_6, nums_4): block (0,0) is a
    /// shuffled copy, and every candidate set is one of these minus values already placed in a
    /// shared row or column.
    /// </summary>
    private int[] nums_6 = { 1, 2, 3, 4, 5, 6 };
    private int[] nums_4 = { 1, 2, 3, 4 };
    #region 立方体
    public GameCore()
    {
        // Seeds GameUtils with a fresh seed so draws made before any CreateRandomMap call are not
        // fixed; CreateRandomMap reseeds anyway.
        GameUtils.SetSeed(GameUtils.CreateRandomSeed());
    }
    public string CreateRandomMap(int seed, int type)
    {
        List<int>[,] result=null;
        // Seeding here, before any draw, makes the draws below follow from seed alone rather than
        // from earlier calls.
        zhengdiaoCode = seed;
        GameUtils.SetSeed(seed);
        // type must be 0 to 4: 0 gives the 2x2-block board, 1 the 3x2-block board, and 2 to 4 the
        // 3x3-block board with different clue counts; any other value leaves result null, and
        // result[0, 0] below throws.
        switch (type)
        {
            case 0:
                result = Generate4();
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        // Only the cell at index keptIndex keeps its value; e.g. keptIndex 2 zeroes
                        // cells 0, 1 and 3 of the block.
                        var keptIndex = GameUtils.Random(0, 4);
                        for (int k = 0; k < 4; k++)
                        {
                            if (keptIndex == k)
                            {
                                continue;
                            }
                            result[i, j][k] = 0;
                        }
                    }
                }
                break;
            case 1:
                result = Generate6();
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 2; j++)
                    {
                        // Picks count distinct cell indices to keep: each pass takes a random
                        // entry of the shrinking copy_array and removes it, so no index repeats,
                        // and the range 6 - r follows the list's size.
                        var count = GameUtils.Random(2, 5);
                        var c_array = new List<int>();
                        var copy_array = GameUtils.CopyArrays(new int[] { 0, 1, 2, 3, 4, 5 });
                        for (int r = 0; r < count; r++)
                        {
                            var c=GameUtils.Random(0, 6-r);
                            c_array.Add(copy_array[c]);
                            copy_array.Remove(copy_array[c]);
                        }
                        // Every cell whose index was not drawn is blanked to 0, the value the
                        // string uses for an empty cell.
                        for (int k = 0;k<6;k++)
                        {
                            if(c_array.Contains(k))
                            {
                                continue;
                            }
                            result[i, j][k] = 0;
                        }
                    }
                }
                break;
            case 2:
                result = Generate9();

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        // Same keep-and-blank scheme as the 3x2 case, on nine cells; cases 2, 3
                        // and 4 differ only in the range passed for count, (5, 9), (3, 7) and (1,
                        // 6), which sets how many clues each block keeps.
                        var count = GameUtils.Random(5, 9);
                        var c_array = new List<int>();
                        var copy_array = GameUtils.CopyArrays(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 });
                        for (int r = 0; r < count; r++)
                        {
                            var c = GameUtils.Random(0, 9 - r);
                            c_array.Add(copy_array[c]);
                            copy_array.Remove(copy_array[c]);
                        }
                        for (int k = 0; k < 9; k++)
                        {
                            if (c_array.Contains(k))
                            {
                                continue;
                            }
                            result[i, j][k] = 0;
                        }
                    }
                }
                break;
            case 3:
                result = Generate9();
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        var count = GameUtils.Random(3, 7);
                        var c_array = new List<int>();
                        var copy_array = GameUtils.CopyArrays(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 });
                        for (int r = 0; r < count; r++)
                        {
                            var c = GameUtils.Random(0, 9 - r);
                            c_array.Add(copy_array[c]);
                            copy_array.Remove(copy_array[c]);
                        }
                        for (int k = 0; k < 9; k++)
                        {
                            if (c_array.Contains(k))
                            {
                                continue;
                            }
                            result[i, j][k] = 0;
                        }
                    }
                }
                break;
            case 4:
                result = Generate9();

                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        var count = GameUtils.Random(1, 6);
                        var c_array = new List<int>();
                        var copy_array = GameUtils.CopyArrays(new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 });
                        for (int r = 0; r < count; r++)
                        {
                            var c = GameUtils.Random(0, 9 - r);
                            c_array.Add(copy_array[c]);
                            copy_array.Remove(copy_array[c]);
                        }
                        for (int k = 0; k < 9; k++)
                        {
                            if (c_array.Contains(k))
                            {
                                continue;
                            }
                            result[i, j][k] = 0;
                        }
                    }
                }
                break;
        }
        List<string> array = new List<string>();
        // each is the number of cells in one row of a block: 4 / 2 = 2 for the 2x2 layout, 6 / 2 =
        // 3 for 3x2, 9 / 3 = 3 for 3x3. Blocks are stored row-major, and GetLength(1) doubles as
        // the number of rows inside a block, which holds for all three layouts.
        var each = result[0, 0].Count / result.GetLength(1);

        // Walks block rows, then rows inside a block, then blocks across, then cells, so the
        // string lists the board's rows top to bottom, each left to right. For the 2x2 layout the
        // first four digits are result[0,0][0], result[0,0][1], result[0,1][0] and result[0,1][1].
        for (var row = 0; row < result.GetLength(0); row++)
        {
            for (var j = 0; j < result.GetLength(1); j++)
            {
                for (var column = 0; column < result.GetLength(1); column++)
                {
                    for (var k = 0; k < each; k++)
                    {
                        // Each value is a single digit from 0 to 9, so string positions map one to
                        // one onto board cells: 16, 36 or 81 characters.
                        array.Add(result[row, column][j * each + k] + string.Empty);
                    }
                }
            }
        }

        var str = string.Empty;
        for (int i = 0; i < array.Count; i++)
        {
            str+= array[i];
        }

        return str;
    }
    /// <summary>
    /// 生成2x2
    /// </summary>
    private List<int>[,] Generate4()
    {
        // Indexed [block row, block column]; each block is a list of four values, two rows of two,
        // row-major.
        var result = new List<int>[2, 2];
        var first = GameUtils.CopyArrays(nums_4);
        // Shuffles in place: each pass moves a randomly chosen element from the not-yet-moved
        // front part to the end, so all four values stay present exactly once.
        for (int i = 0; i < first.Count; i++)
        {
            var value = first[GameUtils.Random(0, first.Count - i)];
            first.Remove(value);
            first.Add(value);
        }
        result[0, 0] = first;
        PrintList(first);
        var next = true;
        // Block (0,0) stays fixed; a null from MatrixSingle restarts this loop, redrawing blocks
        // (0,1), (1,0) and (1,1) from scratch.
        while (next)
        {
            // Row r of block (0,1) shares a board row with row r of first, so its candidates are
            // the values that row lacks, taken in random order.
            var twoVertical_1 = new List<List<int>>();
            twoVertical_1.Add(GameUtils.SetSubtract(nums_4.ToList(), first.GetRange(0, 2)));
            twoVertical_1.Add(GameUtils.SetSubtract(nums_4.ToList(), first.GetRange(2, 2)));
            var twoResult_1 = new List<int>();

            for (int i = 0; i < twoVertical_1.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    var index = GameUtils.Random(0, 2 - j);
                    int value = twoVertical_1[i][index];
                    twoResult_1.Add(value);
                    twoVertical_1[i].Remove(value);
                }
            }
            result[0, 1] = twoResult_1;
            PrintList(twoResult_1);
            var twoHorizontal = new List<List<int>>();
            twoHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(first, 2, 0)));
            twoHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(first, 2, 1)));

            var twoResult_2 = new List<int>();
            InitUnit(twoResult_2, 4);
            // Fills block (1,0) by column: entry i of twoHorizontal supplies column i, and j * 2 +
            // i is the row-major slot of row j in that column.
            for (int i = 0; i < twoHorizontal.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    var w = twoHorizontal[i][GameUtils.Random(0, 2 - j)];
                    twoResult_2[j * 2 + i] = w;
                    twoHorizontal[i].Remove(w);
                }
            }
            result[1, 0] = twoResult_2;
            PrintList(twoResult_2);

            // Block (1,1) must avoid the values in its rows from block (1,0) and in its columns
            // from block (0,1); MatrixSingle takes the column sets first, then the row sets, and
            // returns null when some cell has no candidate.
            var twoVertical = new List<List<int>>();
            twoVertical.Add(GameUtils.SetSubtract(nums_4.ToList(), twoResult_2.GetRange(0, 2)));
            twoVertical.Add(GameUtils.SetSubtract(nums_4.ToList(), twoResult_2.GetRange(2, 2)));
            var allHorizontal = new List<List<int>>();
            allHorizontal.Add(GameUtils.SetSubtract(nums_4.ToList(), GameUtils.GetListRangeColumn(twoResult_1, 2, 0)));
            allHorizontal.Add(GameUtils.SetSubtract(nums_4.ToList(), GameUtils.GetListRangeColumn(twoResult_1, 2, 1)));

            var twoResult = MatrixSingle(allHorizontal, twoVertical, 2, 2);
            if (twoResult == null)
            {
                continue;
            }
            result[1, 1] = twoResult;
            PrintList(twoResult);

            next = false;
        }
        return result;
    }

    /// <summary>
    /// 生成3x2
    /// </summary>
    private List<int>[,] Generate6()
    {

        // Indexed [block row, block column] for a 3 by 2 grid of blocks; each block holds six
        // values as two rows of three, giving a 6 by 6 board.
        var result = new List<int>[3, 2];

        var first = GameUtils.CopyArrays(nums_6);

        // Same move-to-end shuffle as Generate4, here drawing from the first Count - i entries.
        for (int i = 0; i < first.Count; i++)
        {
            var value = first[GameUtils.Random(0, first.Count - i)];
            first.Remove(value);
            first.Add(value);
        }
        result[0, 0] = first;
        PrintList(first);
        //第二格竖行
        var next = true;
        while (next)
        {
            // Rows of block (0,1): each gets the three values missing from the matching row of
            // first, in random order.
            var twoVertical = new List<List<int>>();
            twoVertical.Add(GameUtils.SetSubtract(nums_6.ToList(), first.GetRange(0, 3)));
            twoVertical.Add(GameUtils.SetSubtract(nums_6.ToList(), first.GetRange(3, 3)));
            var twoResult_1 = new List<int>();

            for (int i = 0; i < twoVertical.Count; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    var value = twoVertical[i][GameUtils.Random(0, 3-j)];
                    twoResult_1.Add(value);
                    twoVertical[i].Remove(value);
                }
            }
            result[0, 1] = twoResult_1;
            PrintList(twoResult_1);

            //第三格横向
            var twoHorizontal = new List<List<int>>();
            // Each column of first holds two values, so each column set for the blocks below
            // starts with four candidates.
            twoHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(first, 3, 0)));
            twoHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(first, 3, 1)));
            twoHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(first, 3, 2)));

            var twoResult_2 = new List<int>();
            bool isChecked2 = true;
            // ListRandomAdd writes column c of twoResult_2 (isRow false, two cells, stride 3) and
            // hands back the unused candidates; any null means a column could not be completed
            // without repeating a value in the block, so InitUnit resets the block and it is drawn
            // again.
            while(isChecked2)
            {
                InitUnit(twoResult_2, 6);
                var o1 = ListRandomAdd(ref twoResult_2, twoHorizontal[0], 0, 2, 3,false);
                var o2 = ListRandomAdd(ref twoResult_2, twoHorizontal[1], 1, 2, 3, false);
                var o3 = ListRandomAdd(ref twoResult_2, twoHorizontal[2], 2, 2, 3, false);
                if (o1!=null && o2 != null && o3 != null)
                {
                    twoHorizontal[0] = o1== null ? twoHorizontal[0]:o1;
                    twoHorizontal[1] = o2 == null ? twoHorizontal[1] : o2;
                    twoHorizontal[2] = o3 == null ? twoHorizontal[2] : o3;
                    isChecked2 = false;
                }
            }
            PrintList(twoResult_2);
            result[1, 0] = twoResult_2;


            // Block (2,0) takes, per column, the two candidates left after block (1,0), so each
            // board column of the left stack holds all six values; j * 3 + i is row j, column i.
            var twoResult_3 = new List<int>();
            InitUnit(twoResult_3, 6);
            for (int i=0;i< twoHorizontal.Count; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    var w = twoHorizontal[i][GameUtils.Random(0, 2 - j)];
                    twoResult_3[j * 3 + i] = w;
                    twoHorizontal[i].Remove(w);
                }
            }

            PrintList(twoResult_3);
            result[2, 0] = twoResult_3;

            // Block (1,1) rows exclude the rows of block (1,0), and its columns exclude the
            // columns of block (0,1).
            var firstHorizontal = new List<List<int>>();
            firstHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), twoResult_2.GetRange(0, 3)));
            firstHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), twoResult_2.GetRange(3, 3)));
            var allVertical_1 = new List<List<int>>();
            allVertical_1.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(twoResult_1, 3, 0)));
            allVertical_1.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(twoResult_1, 3, 1)));
            allVertical_1.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(twoResult_1, 3, 2)));

            var twoResult = MatrixSingle(allVertical_1, firstHorizontal, 2, 3);
            result[1, 1] = twoResult;

            PrintList(twoResult);

            var allHorizontal = new List<List<int>>();
            allHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), twoResult_3.GetRange(0, 3)));
            allHorizontal.Add(GameUtils.SetSubtract(nums_6.ToList(), twoResult_3.GetRange(3, 3)));

           
            var allVertical = new List<List<int>>();
            // Columns of block (2,1) must avoid both blocks above it, so the column sets are built
            // from GameUtils.ListPlus(twoResult_1, twoResult), read with row length 3.
            var twoValue = GameUtils.ListPlus(twoResult_1, twoResult);
            allVertical.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(twoValue, 3, 0)));
            allVertical.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(twoValue, 3, 1)));
            allVertical.Add(GameUtils.SetSubtract(nums_6.ToList(), GameUtils.GetListRangeColumn(twoValue, 3, 2)));

            // Only a non-null block (2,1) ends the loop; otherwise every block except first is
            // drawn again.
            var threeResult = MatrixSingle(allVertical, allHorizontal, 2, 3);
            if (threeResult != null)
            {
                result[2, 1] = threeResult;
                PrintList(threeResult);
                next = false;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// 生成3x3
    /// </summary>
    private List<int>[,] Generate9()
    {
        // Indexed [block row, block column]; nine blocks of nine values, each three rows of three.
        var result = new List<int>[3, 3];

        var first = GameUtils.CopyArrays(nums_9);

        for (int i = 0; i < first.Count; i++)
        {
            var value = first[GameUtils.Random(0, first.Count - i)];
            first.Remove(value);
            first.Add(value);
        }

        result[0, 0] = first;
        PrintList(first);

        //第二格
        var verticalArray = new List<List<int>>();
        // Each row set starts with six candidates: the values missing from that row of first.
        verticalArray.Add(GameUtils.SetSubtract(nums_9.ToList(), first.GetRange(0, 3)));
        verticalArray.Add(GameUtils.SetSubtract(nums_9.ToList(), first.GetRange(3, 3)));
        verticalArray.Add(GameUtils.SetSubtract(nums_9.ToList(), first.GetRange(6, 3)));
        var second = new List<int>();
        bool isChecked1 = true;
        // Fills second row by row (isRow true, slot line * 3 + i); a null from any ListRandomAdd
        // resets the block and retries, and on success each row set shrinks to the three values
        // left.
        while (isChecked1)
        {
            InitUnit(second, 9);
            var o1 = ListRandomAdd(ref second, verticalArray[0], 0, 3,3);
            var o2 = ListRandomAdd(ref second, verticalArray[1], 1, 3,3);
            var o3 = ListRandomAdd(ref second, verticalArray[2], 2, 3,3);

            if ((o1 != null) && (o2 != null) && (o3 != null))
            {
                verticalArray[0] = o1 == null ? verticalArray[0] : o1;
                verticalArray[1] = o2 == null ? verticalArray[1] : o2;
                verticalArray[2] = o3 == null ? verticalArray[2] : o3;
                isChecked1 = false;
            }
        }
        result[0, 1] = second;
        PrintList(second);
        //第三格
        var thirdHorizontal = new List<int>();
        // Block (0,2) row i receives exactly the three values left for that row, in random order,
        // which completes the top three board rows.
        for (int i = 0; i < verticalArray.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                var value = verticalArray[i][GameUtils.Random(0, 3 - j)];
                thirdHorizontal.Add(value);
                verticalArray[i].Remove(value);
            }
        }
        result[0, 2] = thirdHorizontal;
        PrintList(thirdHorizontal);
        //第四格
        var fourthVertical = new List<List<int>>();
        // Column sets for block (1,0): the six values missing from each column of first.
        fourthVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(first, 3, 0)));
        fourthVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(first, 3, 1)));
        fourthVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(first, 3, 2)));

        var fourth = new List<int>();
        bool isChecked2 = true;
        // Same retry loop as for second, but column by column (isRow false, slot 3 * i + line).
        while (isChecked2)
        {
            InitUnit(fourth, 9);
            var o1 = ListRandomAdd(ref fourth, fourthVertical[0], 0, 3,3,false);
            var o2 = ListRandomAdd(ref fourth, fourthVertical[1], 1, 3,3,false);
            var o3 = ListRandomAdd(ref fourth, fourthVertical[2], 2, 3,3,false);
            if ( (o1 != null) && (o2 != null) && (o3 != null))
            {
                fourthVertical[0] = o1 == null ? fourthVertical[0] : o1;
                fourthVertical[1] = o2 == null ? fourthVertical[1] : o2;
                fourthVertical[2] = o3 == null ? fourthVertical[2] : o3;
                isChecked2 = false;
            }
        }
        result[1, 0] = fourth;
        PrintList(fourth);

        //第七格
        var seventh = new List<int>();
        InitUnit(seventh, 9);
        // Block (2,0) column i takes the three leftovers of column i, completing the left three
        // board columns; slot j * 3 + i is row j of that column.
        for (int i = 0; i < fourthVertical.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                var value = fourthVertical[i][GameUtils.Random(0, 3 - j)];
                seventh[j * 3 + i] = value;
                fourthVertical[i].Remove(value);
            }
        }

        result[2, 0] = seventh;

        PrintList(seventh);
        //第五格
        bool isChecked = true;
        // Blocks (0,0), (0,1), (0,2), (1,0) and (2,0) stay fixed from here on; each retry redraws
        // only (1,1), (2,1), (1,2) and (2,2).
        while (isChecked)
        {
            var fifthVertical = new List<List<int>>();
            fifthVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), fourth.GetRange(0, 3)));
            fifthVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), fourth.GetRange(3, 3)));
            fifthVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), fourth.GetRange(6, 3)));

            var fifthHorizontal = new List<List<int>>();
            fifthHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(second, 3, 0)));
            fifthHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(second, 3, 1)));
            fifthHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(second, 3, 2)));

            // Block (1,1): its columns must avoid second's columns above it, and its rows must
            // avoid fourth's rows to its left.
            var fifth = MatrixSingle(fifthHorizontal, fifthVertical);
            result[1, 1] =  fifth;

            PrintList(fifth);
            //第六
            var sixHorizontal = new List<List<int>>();
            sixHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), seventh.GetRange(0, 3)));
            sixHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), seventh.GetRange(3, 3)));
            sixHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), seventh.GetRange(6, 3)));

            var sixVertical = new List<List<int>>();
            // Columns of block (2,1) lie under both second and fifth, so their exclusions come
            // from the combined list.
            var fifthToSixValue = GameUtils.ListPlus(second, fifth);
            sixVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(fifthToSixValue, 3, 0)));
            sixVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(fifthToSixValue, 3, 1)));
            sixVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(fifthToSixValue, 3, 2)));
            var sixth = MatrixSingle(sixVertical, sixHorizontal);
            result[2, 1] = sixth;
            if (sixth != null)
            {
                result[2, 1] = sixth;
                PrintList(sixth);
            }
            else
            {
                continue;
            }
            //第八
            var eightHorizontal = new List<List<int>>();
            // Row sets for block (1,2) take six values at a time from GameUtils.ListPlus2(fourth,
            // fifth, 3), at offsets 0, 6 and 12 for rows 0 to 2.
            var eightRowValue = GameUtils.ListPlus2(fourth, fifth,3);
            eightHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), eightRowValue.GetRange(0, 6)));
            eightHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), eightRowValue.GetRange(6, 6)));
            eightHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), eightRowValue.GetRange(12, 6)));

            var eightVertical = new List<List<int>>();
            eightVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(thirdHorizontal, 3, 0)));
            eightVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(thirdHorizontal, 3, 1)));
            eightVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(thirdHorizontal, 3, 2)));

            var eighth = MatrixSingle(eightVertical, eightHorizontal);
            if (eighth != null)
            {
                result[1, 2] = eighth;
                PrintList(eighth);
            }
            else
            {
                continue;
            }
            //第九
            var nineHorizontal = new List<List<int>>();
            var nineRowValue = GameUtils.ListPlus2(seventh, sixth, 3);
            nineHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), nineRowValue.GetRange(0, 6)));
            nineHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), nineRowValue.GetRange(6, 6)));
            nineHorizontal.Add(GameUtils.SetSubtract(nums_9.ToList(), nineRowValue.GetRange(12, 6)));

            var nineVertical = new List<List<int>>();
            var nineValue = GameUtils.ListPlus(thirdHorizontal, eighth);

            nineVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(nineValue, 3, 0)));
            nineVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(nineValue, 3, 1)));
            nineVertical.Add(GameUtils.SetSubtract(nums_9.ToList(), GameUtils.GetListRangeColumn(nineValue, 3, 2)));

            // The full grid is returned only when block (2,2) also resolves; any null continues
            // the loop with new draws.
            var nine = MatrixSingle(nineVertical, nineHorizontal);
            if (nine != null)
            {
                isChecked = false;
                result[2, 2] = nine;
                PrintList(nine);
                break;
            }
            else
            {
                continue;
            }
        }
        return result;
    }

    /// <summary>
    /// Has an empty body, so the calls made after each block is built do nothing.
    /// </summary>
    private void PrintList(List<int> list)
    {
    }
    /// <summary>
    /// Solves one block whose rows and columns are constrained by neighbours: cell (i, j) gets the
    /// values present in both vertical[j] and horizontal[i], kept in horizontal[i]'s order. Returns
    /// null as soon as a cell has no candidate; otherwise GetSingle picks one value per cell and
    /// returns a row-major list of row * column values.
    /// </summary>
    private List<int> MatrixSingle(List<List<int>> vertical, List<List<int>> horizontal, int row = 3, int column = 3)
    {
        var result = new List<int>[row, column];

        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                result[i, j] = FindSameData(vertical[j], horizontal[i]);
                if (result[i, j].Count == 0)
                {
                    return null;
                }
            }
        }
        return GetSingle(result);
    }
    /// <summary>
    /// Draws a value per cell in row-major order from a copy of the candidates and strikes it from
    /// all later cells, so no value repeats in the block. If that empties a later cell, the partial
    /// answer is dropped and the draw starts over from the untouched result. Example: candidates
    /// {1,2}, {1}, {3,4}, {4}: drawing 1 first empties cell 1 and restarts, while 2, 1, 3, 4
    /// succeeds.
    /// </summary>
    private List<int> GetSingle(List<int>[,] result)
    {
        var values = new List<int>();
        // Works on a copy because draws and strikes remove entries, and a restart needs the
        // original candidate lists.
        var copy = CopyArray(result);
        for (int i = 0; i < copy.GetLength(0); i++)
        {
            for (int j = 0; j < copy.GetLength(1); j++)
            {
                var array = copy[i, j];
                var value = array[GameUtils.Random(0, array.Count)];
                values.Add(value);
                array.Remove(value);
               
                if (!RemoveSameValue(ref copy, value, i, j))
                {
                    values.Clear();
                    return GetSingle(result);
                }
            }
        }
        return values;
    }
    /// <summary>
    /// 拷贝二维数组
    /// </summary>
    private List<int>[,] CopyArray(List<int>[,] array)
    {
        // Cell lists in the result come from GameUtils.CopyArrays over each source list's
        // ToArray(), not from the source lists themselves.
        var result = new List<int>[array.GetLength(0), array.GetLength(1)];
        for (int i = 0; i < array.GetLength(0); i++)
        {
            for (int j = 0; j < array.GetLength(1); j++)
            {
                result[i, j] = GameUtils.CopyArrays(array[i, j].ToArray());
            }
        }
        return result;
    }
    /// <summary>
    /// Removes value from every cell after (start_i, start_j) in row-major order; start_j is
    /// advanced first so the scan begins at the next cell, and it is reset to 0 for the following
    /// rows. Returns false at the first cell left empty, leaving later cells unchanged, and true
    /// otherwise; the array is changed in place.
    /// </summary>
    private bool RemoveSameValue(ref List<int>[,] result, int value, int start_i, int start_j)
    {
        start_j++;
        for (int i = start_i; i < result.GetLength(0); i++)
        {
            for (int j = start_j; j < result.GetLength(1); j++)
            {
                result[i, j].Remove(value);
                if (result[i, j].Count == 0)
                {
                    return false;
                }
            }
            start_j = 0;
        }

        return true;
    }
    /// <summary>
    /// Intersection in list2's order; a value repeated in list2 appears as often as it does there,
    /// and an empty result means the cell has no candidate.
    /// </summary>
    private List<int> FindSameData(List<int> list1, List<int> list2)
    {
        var result = new List<int>();
        for (int i = 0; i < list2.Count; i++)
        {
            if (list1.Contains(list2[i]))
            {
                result.Add(list2[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Writes lineLength values drawn from a copy of clist into one line of slist: row line at line
    /// * count + i when isRow, column line at count * i + line otherwise. Each value is absent from
    /// slist when it is chosen, so the block gains no repeats. Returns the unused candidates, or
    /// null when GameUtils.DontContainsList(slist, tempList) is false before a draw; slist may then
    /// hold a partly filled line, which callers clear with InitUnit.
    /// </summary>
    private List<int> ListRandomAdd(ref List<int> slist,List<int> clist, int line,int lineLength, int count, bool isRow=true)
    {
        List<int> tempList = GameUtils.CopyArrays(clist.ToArray());
        for (int i = 0; i < lineLength; i++)
        {
            if (GameUtils.DontContainsList(slist, tempList))
            {
                var value = RandomGetValue(slist, tempList);
                tempList.Remove(value);
                if (isRow)
                {
                    slist[line * count + i] = value;
                }
                else
                {
                    slist[count*i+line] = value;
                }
            }
            else
            {
                return null;
            }
        }
        return tempList;
    }
    /// <summary>
    /// Redraws uniformly from clist until it hits a value not already in slist, so it returns only
    /// if such a value exists in clist; ListRandomAdd calls it only after its DontContainsList
    /// check.
    /// </summary>
    private int RandomGetValue(List<int> slist, List<int> clist)
    {
        int value = clist[GameUtils.Random(0, clist.Count)];
        if (!slist.Contains(value))
        {
            return value;
        }
        else
        {
            return RandomGetValue(slist, clist);
        }
    }
    /// <summary>
    /// Resets unit to count zeros. Zero never matches the values 1 to 9, so empty slots do not
    /// block RandomGetValue, and the indexed writes in ListRandomAdd need the list already at full
    /// length.
    /// </summary>
    private void InitUnit(List<int> unit, int count)
    {
        unit.Clear();
        for (int i = 0; i < count; i++)
        {
            unit.Add(0);
        }
    }
    private void Update()
    {
    }
    #endregion
}
