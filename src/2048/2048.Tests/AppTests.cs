/*
 * Tests the 2048 game in two ways. The first runs the built game under script in a terminal, types
 * arrow keys, and reads each printed board back from the captured output. The second sets the
 * private arrBase board of an App made without running its constructor, then calls Move directly.
 * Output lines arrive on another thread, so the handler and WaitForBoard share the list only under
 * its lock. Cell maps a line and position to a cell, so one table of lines checks all four
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Game2048.Tests
{
    public class AppTests
    {
        // The game as a player runs it: in a terminal made by script, one key at a time.
        [Fact]
        public void StartsWithTwoTilesAndEachKeyLandsOneTile()
        {
            List<string> output = new List<string>();
            // script gives the game a terminal, so it can read keys one at a time; -c runs the
            // command and /dev/null discards the typescript.
            ProcessStartInfo start = new ProcessStartInfo("script", new[] { "-qfec", "dotnet \"" + typeof(App).Assembly.Location + "\"", "/dev/null" })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process game = Process.Start(start))
            {
                game.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data != null)
                    {
                        // The handler runs on another thread while WaitForBoard reads the same
                        // list.
                        lock (output)
                        {
                            // Strips terminal escapes (CSI sequences, BEL-ended OSC sequences and
                            // two-character escapes), so that "====" and the numbers can be
                            // matched as plain text.
                            output.Add(Regex.Replace(e.Data, @"\x1b(\[[\d;?]*[A-Za-z]|\][^\x07]*\x07|.)", ""));
                        }
                    }
                };
                game.BeginOutputReadLine();
                try
                {
                    int[] board = WaitForBoard(output, 1);
                    Assert.All(board.Where(value => value != 0), value => Assert.True(value == 2 || value == 4));
                    Assert.Equal(2, board.Count(value => value != 0));

                    // Right, left, up and down arrows, then "x"; the test expects every key to
                    // print a new board.
                    string[] keys = { "\x1b[C", "\x1b[D", "\x1b[A", "\x1b[B", "x" };
                    for (int i = 0; i < keys.Length; i++)
                    {
                        game.StandardInput.Write(keys[i]);
                        game.StandardInput.Flush();
                        int[] next = WaitForBoard(output, i + 2);
                        // Merging keeps the sum (2+2 becomes 4), so only the new tile changes it:
                        // a sum that goes from 6 to 10 means a 4 landed.
                        Assert.Contains(next.Sum() - board.Sum(), new[] { 2, 4 });
                        board = next;
                    }
                }
                finally
                {
                    // Kills script and its dotnet child as well, so no game outlives a failed
                    // assertion.
                    game.Kill(true);
                }
            }
        }

        // The n-th board printed: the four lines before the n-th "====" line, within 30 seconds.
        private static int[] WaitForBoard(List<string> output, int n)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                lock (output)
                {
                    // Indexes of "====" lines; one with fewer than four lines before it can't end
                    // a board and is skipped.
                    int[] ends = output.Select((line, index) => line.StartsWith("====") ? index : -1).Where(index => index >= 4).ToArray();
                    if (ends.Length >= n)
                    {
                        // For n = 2, this takes the four lines before the second marker, split on
                        // tabs into 16 numbers.
                        int[] board = output.Skip(ends[n - 1] - 4).Take(4)
                            .SelectMany(line => line.Trim().Split('\t').Select(int.Parse)).ToArray();
                        Assert.Equal(16, board.Length);
                        return board;
                    }
                }
                // Sleeps outside the lock, so the reader can add lines meanwhile.
                Thread.Sleep(50);
            }
            lock (output)
            {
                throw new TimeoutException("No board " + n + " within 30 seconds. Output:\n" + string.Join("\n", output));
            }
        }

        // Each line is read from the side that the tiles move to: 0 right, 1 left, 2 up, 3 down.
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void MoveSlidesAndMergesEachTileOnce(int dir)
        {
            int[][] lines = { new[] { 2, 2, 2, 2 }, new[] { 4, 4, 8, 0 }, new[] { 2, 0, 2, 4 }, new[] { 2, 0, 0, 0 } };
            // 2,2,2,2 gives 4,4, not 8, because each tile merges only once. 2,0,2,4 gives 4,4,
            // because the new 4 does not merge again.
            int[][] expected = { new[] { 4, 4, 0, 0 }, new[] { 8, 8, 0, 0 }, new[] { 4, 4, 0, 0 }, new[] { 2, 0, 0, 0 } };
            int[,] board = new int[4, 4];
            for (int line = 0; line < 4; line++)
            {
                for (int k = 0; k < 4; k++)
                {
                    (int row, int col) = Cell(dir, line, k);
                    board[row, col] = lines[line][k];
                }
            }
            // The constructor never runs, so Move must work with only arrBase set.
            App app = (App)RuntimeHelpers.GetUninitializedObject(typeof(App));
            typeof(App).GetField("arrBase", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app, board);

            app.Move(dir);

            int[][] moved = Enumerable.Range(0, 4)
                .Select(line => Enumerable.Range(0, 4).Select(k => { (int row, int col) = Cell(dir, line, k); return board[row, col]; }).ToArray())
                .ToArray();
            Assert.Equal(expected, moved);
        }

        private static (int, int) Cell(int dir, int line, int k)
        {
            switch (dir)
            {
                case 0: return (line, 3 - k);
                case 1: return (line, k);
                case 2: return (k, line);
                default: return (3 - k, line);
            }
        }
    }
}
