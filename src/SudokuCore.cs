using System;

/// <summary>
/// Makes a 9x9 board from a seed: a complete valid grid, shuffled by the seed, with cells blanked
/// (0). The same seed and level give the same board; a higher level keeps fewer clues.
/// </summary>
public class SudokuCore
{
    private Random random;
    private int level;

    public SudokuCore(int seed, int level)
    {
        random = new Random(seed);
        this.level = level;
    }

    public int[,] mySudoku()
    {
        // The base grid (r * 3 + r / 3 + c) % 9 is valid; swapping rows inside a band, bands,
        // columns inside a stack and stacks, and renaming the digits keep it valid.
        int[] digits = Shuffle(new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
        int[] rows = Lines();
        int[] columns = Lines();
        int[,] grid = new int[9, 9];
        for (int r = 0; r < 9; r++)
        {
            for (int c = 0; c < 9; c++)
            {
                int br = rows[r];
                int bc = columns[c];
                grid[r, c] = digits[(br * 3 + br / 3 + bc) % 9];
            }
        }

        int clues = Math.Max(22, 48 - 8 * level);
        int[] cells = new int[81];
        for (int i = 0; i < 81; i++)
        {
            cells[i] = i;
        }
        cells = Shuffle(cells);
        for (int i = clues; i < 81; i++)
        {
            grid[cells[i] / 9, cells[i] % 9] = 0;
        }
        return grid;
    }

    /// <summary>
    /// An order of the nine lines that keeps each band of three together.
    /// </summary>
    private int[] Lines()
    {
        int[] bands = Shuffle(new int[] { 0, 1, 2 });
        int[] lines = new int[9];
        for (int b = 0; b < 3; b++)
        {
            int[] inside = Shuffle(new int[] { 0, 1, 2 });
            for (int i = 0; i < 3; i++)
            {
                lines[b * 3 + i] = bands[b] * 3 + inside[i];
            }
        }
        return lines;
    }

    private int[] Shuffle(int[] values)
    {
        for (int i = values.Length - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = values[i];
            values[i] = values[j];
            values[j] = t;
        }
        return values;
    }
}
