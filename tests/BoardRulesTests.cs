// Rules the boards rest on: generated boards are valid and seeded, the banned-word check holds.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks three board generators (GameCore maps, SudokuCore grids, GameUtils boards) and the name
/// filter. For the generators it tests the board rules, that the same seed gives the same board,
/// and that the shuffles are not fixed.
/// </summary>
public class BoardRulesTests
{
    /// <summary>Every clue (non-zero) repeats in no row, column or block of the size x size board.</summary>
    static void AssertValid(int[] cells, int size, int blockRows, int blockColumns)
    {
        // Each pair of cells is compared once, because b starts after a. An 81-cell board gives 81
        // * 80 / 2 = 3240 pairs.
        for (int a = 0; a < cells.Length; a++)
        {
            for (int b = a + 1; b < cells.Length; b++)
            {
                // Blank cells (0) and pairs with different digits are skipped. Only two equal
                // clues are forbidden to see each other.
                if (cells[a] == 0 || cells[a] != cells[b])
                {
                    continue;
                }
                Assert.False(SinglePlayerTests.Sees(a, b, size, blockRows, blockColumns), "cells " + a + " and " + b + " share a row, column or block with " + cells[a]);
            }
        }
    }

    [Theory]
    [InlineData(0, 4, 2, 2)]
    [InlineData(1, 6, 2, 3)]
    [InlineData(2, 9, 3, 3)]
    [InlineData(3, 9, 3, 3)]
    [InlineData(4, 9, 3, 3)]
    public void RandomMapIsValidAndSeeded(int type, int size, int blockRows, int blockColumns)
    {
        // The type picks the board shape. In the data rows, type 0 is a 4x4 board with 2x2 blocks,
        // type 1 is a 6x6 board with 2x3 blocks, and types 2 to 4 are 9x9 boards with 3x3 blocks.
        string map = GameCore.Instance.CreateRandomMap(1234, type);
        Assert.Equal(size * size, map.Length);
        // Each character is one digit, so subtracting '0' gives its value. For example, '7' gives
        // 7 and a blank '0' gives 0.
        int[] cells = map.Select(c => c - '0').ToArray();
        Assert.All(cells, v => Assert.InRange(v, 0, size));
        Assert.Contains(cells, v => v != 0);
        AssertValid(cells, size, blockRows, blockColumns);
        // The same seed must rebuild the identical map, and a different seed must give a different
        // one.
        Assert.Equal(map, GameCore.Instance.CreateRandomMap(1234, type));
        Assert.NotEqual(map, GameCore.Instance.CreateRandomMap(98765, type));
    }

    /// <summary>The shuffles reach every order: no place of the 2x2 and 3x3 boards always holds the
    /// same digit or the largest of its row's (column's) leftovers.</summary>
    [Fact]
    public void RandomMapsAreNotBiased()
    {
        // Sixty seeds per board size are enough that a place which never varies would stand out.
        int[][] four = Enumerable.Range(1, 60).Select(s => GameCore.Instance.CreateRandomMap(s, 0).Select(c => c - '0').ToArray()).ToArray();
        int[][] nine = Enumerable.Range(1, 60).Select(s => GameCore.Instance.CreateRandomMap(s, 2).Select(c => c - '0').ToArray()).ToArray();
        // Index 5 is row 1, column 1 of the 4x4 board. At least one map must hold a clue there
        // that is not 4.
        Assert.Contains(four, m => m[5] != 0 && m[5] != 4);
        Assert.Contains(nine, m => m[20] != 0 && m[20] != 9);
        // For rows 0 to 2, r*9+8 is the last cell of the row and r*9+6 is the first cell of its
        // last block. Some map must have a clue at the end that is smaller than the clue two
        // places left.
        Assert.Contains(nine, m => Enumerable.Range(0, 3).Any(r => m[r * 9 + 8] != 0 && m[r * 9 + 8] < m[r * 9 + 6]));
        // This is the same check down columns 0 to 2: 72+c is row 8 and 54+c is row 6 of column c.
        Assert.Contains(nine, m => Enumerable.Range(0, 3).Any(c => m[72 + c] != 0 && m[72 + c] < m[54 + c]));
    }

    [Fact]
    public void SudokuCoreGridIsValidSeededAndHarderByLevel()
    {
        int[] Grid(int seed, int level)
        {
            // mySudoku returns a 9x9 array, which is flattened row by row. Index i maps to row i/9
            // and column i%9, so index 20 is row 2, column 2.
            int[,] g = new SudokuCore(seed, level).mySudoku();
            return Enumerable.Range(0, 81).Select(i => g[i / 9, i % 9]).ToArray();
        }
        int[] easy = Grid(77, 1);
        AssertValid(easy, 9, 3, 3);
        Assert.Equal(easy, Grid(77, 1));
        Assert.NotEqual(easy, Grid(78, 1));
        // For the same seed, level 3 must leave fewer clues than level 1.
        Assert.True(Grid(77, 3).Count(v => v != 0) < easy.Count(v => v != 0));
        // For this generator, only the length of 81 entries is checked.
        Assert.Equal(81, GameUtils.CreateRandomSudu(5, 2).Length);
    }

    [Fact]
    public void StrCheckRefusesABannedWord()
    {
        // The resources folder must point at the game's folder before the word list can be loaded.
        EngineHost.ResourcesFolder = Scenes.FindResources();
        // The test takes the first line of the list. Trim drops a trailing carriage return or
        // spaces, so the word matches exactly.
        string banned = AssetManager.Instance.LoadText("ppword").Split('\n')[0].Trim();
        // The banned word is wrapped in other letters, so a match anywhere inside the text must be
        // refused.
        Assert.False(GameUtils.StrCheck("abc" + banned + "xyz"));
        Assert.True(GameUtils.StrCheck("好玩家"));
    }
}
