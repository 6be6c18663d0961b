/*
 * Runs a console 2048 game on a 4 by 4 integer grid where 0 marks an empty cell. The constructor
 * places two starting tiles, prints the board and then enters GameStart, which never returns, so
 * creating an App plays the whole game. Each arrow key calls Move, which slides and merges every
 * row or column toward one edge. GameStart then adds one random 2 or 4 to an empty cell, and Show
 * reprints the grid. All methods share arrBase as the single board state.
 */
using System;

namespace Game2048
{
    public class App
    {
        /// <summary>
        /// Move takes a plain int, so callers cast these members; declaration order gives Right 0,
        /// Left 1, Top 2 and Bottom 3, with Top gathering tiles at row 0 and Bottom at row 3.
        /// </summary>
        enum EDir
        {
            Right,
            Left,
            Top,
            Bottom,
        }
        private Random rand = new Random();
        /// <summary>
        /// num1 and num2 are each 0 or 1 and choose 2 or 4 for the two starting tiles; the row and
        /// column fields hold the cells those tiles go into.
        /// </summary>
        private int num1;
        private int num2;
        private int row1;
        private int col1;
        private int row2;
        private int col2;
        /// <summary>
        /// Board indexed as [row, column], matching y and x in Move; 0 means empty and any other
        /// value is a tile.
        /// </summary>
        private int[,] arrBase = new int[4, 4];

        public App()
        {
            // rand.Next(0, 2) returns 0 or 1, giving even odds of a 2 or a 4.
            num1 = rand.Next(0, 2);
            num2 = rand.Next(0, 2);
            row1 = rand.Next(0, arrBase.GetLength(0));
            col1 = rand.Next(0, arrBase.GetLength(1));
            row2 = rand.Next(0, arrBase.GetLength(0));
            col2 = rand.Next(0, arrBase.GetLength(1));

            // Draws the second cell again until it differs from the first, so the second starting
            // tile never overwrites the first.
            while (row1 == row2 && col1 == col2)
            {
                row2 = rand.Next(0, arrBase.GetLength(0));
                col2 = rand.Next(0, arrBase.GetLength(1));
            }

            if (num1 == 0)
            {
                arrBase[row1, col1] = 2;
            }
            else
            {
                arrBase[row1, col1] = 4;
            }

            if (num2 == 0)
            {
                arrBase[row2, col2] = 2;
            }
            else
            {
                arrBase[row2, col2] = 4;
            }
            // GameStart loops forever, so the constructor never returns and the game runs entirely
            // inside new App().
            Show();
            GameStart();
        }

        public void GameStart()
        {
            while (true)
            {
                // ReadKey echoes the pressed key, so the following WriteLine starts the board on a
                // fresh line.
                ConsoleKeyInfo consoleKeyInfo = Console.ReadKey();
                Console.WriteLine();
                // Keys other than the four arrows match no case and leave the board as it is, but
                // they still reach the tile spawn below.
                switch (consoleKeyInfo.Key)
                {
                    case ConsoleKey.RightArrow:
                        Move((int)EDir.Right);
                        break;
                    case ConsoleKey.LeftArrow:
                        Move((int)EDir.Left);
                        break;
                    case ConsoleKey.UpArrow:
                        Move((int)EDir.Top);
                        break;
                    case ConsoleKey.DownArrow:
                        Move((int)EDir.Bottom);
                        break;
                }

                // Scans the whole grid for a zero; the spawn runs only when one exists, which
                // keeps the retry loop below from spinning forever on a full board.
                bool hasEmpty = false;
                foreach (int value in arrBase)
                {
                    if (value == 0)
                    {
                        hasEmpty = true;
                    }
                }

                if (hasEmpty)
                {
                    int row = rand.Next(0, arrBase.GetLength(0));
                    int col = rand.Next(0, arrBase.GetLength(1));

                    // Keeps drawing random cells until an empty one turns up; this ends because
                    // hasEmpty guaranteed at least one zero.
                    while (arrBase[row, col] != 0)
                    {
                        row = rand.Next(0, arrBase.GetLength(0));
                        col = rand.Next(0, arrBase.GetLength(1));
                    }
                    if (rand.Next(0, 2) == 0)
                    {
                        arrBase[row, col] = 2;
                    }
                    else
                    {
                        arrBase[row, col] = 4;
                    }
                }
                // A tile is added after every key press whenever a cell is empty, whether or not
                // the move changed anything.
                Show();
            }
        }
        //방향 이동 => 숫자 앞으로 이동시켬 다음 숫자가 중복된다면 더함 숫자가 비어있으면 앞으로 이동시킴
        //0,1,2,3 => 윈,왼,위,아
        
        public void Move(int dir)
        {
            // Each direction runs the same three steps on every row or column: compact tiles
            // toward the target edge, merge equal neighbours in one pass starting at that edge,
            // then compact again to close the gaps the merge left. A dir outside 0 to 3 matches no
            // case and changes nothing.
            switch(dir)
            {
                //오른쪽
                case (int)EDir.Right:
                    for (int y = 0; y < 4; y++)
                    {
                        //뒤에 0 있으면 한 번 이동
                        for (int c = 0; c < 4; c++)
                        {
                            // Each pass scans from the right edge and pulls the left neighbour
                            // into an empty cell, so a tile moves at most one cell per pass; four
                            // passes cover the longest slide of three cells. Example: the first
                            // pass turns [2,2,4,0] into [0,2,2,4].
                            for (int x = 3; x > 0; x--)
                            {
                                if (x - 1 > -1 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y, x - 1];
                                    arrBase[y, x - 1] = 0;
                                }
                            }

                        }

                        //한 번 이동 한 후 같은 값 있으면 더함 
                        for (int x = 3; x > 0; x--)
                        {
                            // A merge leaves a 0 in the source cell, and the scan has already
                            // passed the new tile, so no tile merges twice in one move. Two empty
                            // cells also match but add 0. Example: [2,2,2,2] becomes [0,4,0,4],
                            // and the final compaction gives [0,0,4,4].
                            if (arrBase[y, x] == arrBase[y, x - 1])
                            {
                                arrBase[y, x] += arrBase[y, x - 1];
                                arrBase[y, x - 1] = 0;
                                
                            }
                        }

                        //한 번 이동했지만 가운데 또는 왼쪽 배열에 0이 있다면 한 칸씩 더 이동시킴
                        for (int c = 0; c < 4; c++)
                        {
                            for (int x = 3; x > 0; x--)
                            {
                                if (x - 1 > -1 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y, x - 1];
                                    arrBase[y, x - 1] = 0;
                                }
                            }

                        }
                    }
                    break;

                //왼쪽
                case (int)EDir.Left:
                    for (int y = 0; y < 4; y++)
                    {
                        //뒤에 0 있으면 한 번 이동
                        for (int c = 0; c < 4; c++)
                        {
                            // Mirror of the right move: scans from column 0 and pulls from the
                            // right, so tiles gather at column 0.
                            for (int x = 0; x < 3; x++)
                            {
                                if (x + 1 < 4 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y, x + 1];
                                    arrBase[y, x + 1] = 0;
                                }
                            }

                        }
                        //한 번 이동 한 후 같은 값 있으면 더함 
                        for (int x = 0; x < 3; x++)
                        {
                            // Merges toward column 0. Example: [2,2,2,0] becomes [4,0,2,0], then
                            // [4,2,0,0] after the second compaction.
                            if (arrBase[y, x] == arrBase[y, x + 1])
                            {
                                arrBase[y, x] += arrBase[y, x + 1];
                                arrBase[y, x + 1] = 0;
                            }
                        }
                        //한 번 이동했지만 가운데 또는 왼쪽 배열에 0이 있다면 한 칸씩 더 이동시킴
                        for (int c = 0; c < 4; c++)
                        {
                            for (int x = 0; x < 3; x++)
                            {
                                if (x + 1 < 4 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y, x + 1];
                                    arrBase[y, x + 1] = 0;
                                }
                            }

                        }
                    }
                    break;

                //위쪽
                case (int)EDir.Top:
                    // Top works column by column, pulling each lower cell up into an empty one so
                    // tiles gather at row 0.
                    for (int x = 0; x < 4; x++)
                    {
                        //뒤에 0 있으면 한 번 이동
                        for (int c = 0; c < 4; c++)
                        {
                            for (int y = 0; y < 3; y++)
                            {
                                if (y + 1 < 4 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y + 1, x];
                                    arrBase[y + 1, x] = 0;
                                }
                            }

                        }
                        //한 번 이동 한 후 같은 값 있으면 더함 
                        for (int y = 0; y < 3; y++)
                        {
                            if (y + 1 < 4 && arrBase[y, x] == arrBase[y + 1, x])
                            {
                                arrBase[y, x] += arrBase[y + 1, x];
                                arrBase[y + 1, x] = 0;
                            }
                        }
                        //한 번 이동했지만 가운데 또는 왼쪽 배열에 0이 있다면 한 칸씩 더 이동시킴
                        for (int c = 0; c < 4; c++)
                        {
                            for (int y = 0; y < 3; y++)
                            {
                                if (y + 1 < 4 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y + 1, x];
                                    arrBase[y + 1, x] = 0;
                                }
                            }

                        }
                    }
                    break;

                //아래쪽
                case (int)EDir.Bottom:
                    // Bottom mirrors Top, scanning each column from row 3 upward so tiles gather
                    // at row 3.
                    for (int x = 0; x < 4; x++)
                    {
                        //뒤에 0 있으면 한 번 이동
                        for (int c = 0; c < 4; c++)
                        {
                            for (int y = 3; y > 0; y--)
                            {
                                if (y - 1 > -1 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y - 1, x];
                                    arrBase[y - 1, x] = 0;
                                }
                            }

                        }
                        //한 번 이동 한 후 같은 값 있으면 더함 
                        for (int y = 3; y > 0; y--)
                        {
                            if (y - 1 > -1 && arrBase[y, x] == arrBase[y - 1, x])
                            {
                                arrBase[y, x] += arrBase[y - 1, x];
                                arrBase[y - 1, x] = 0;
                            }
                        }
                        //한 번 이동했지만 가운데 또는 왼쪽 배열에 0이 있다면 한 칸씩 더 이동시킴
                        for (int c = 0; c < 4; c++)
                        {
                            for (int y = 3; y > 0; y--)
                            {
                                if (y - 1 > -1 && arrBase[y, x] == 0)
                                {
                                    arrBase[y, x] = arrBase[y - 1, x];
                                    arrBase[y - 1, x] = 0;
                                }
                            }

                        }
                    }
                    break;
            }
        }


        // 값 표시
        public void Show()
        {
            // Prints one grid row per line with tab-separated values, empty cells showing as 0,
            // and closes with a separator line.
            for (int i = 0; i < arrBase.GetLength(0); i++)
            {
                for (int j = 0; j < arrBase.GetLength(1); j++)
                {
                    Console.Write(string.Format("{0}\t", arrBase[i, j]));
                }
                Console.WriteLine();
            }
            Console.WriteLine("=============================");
        }
    }
}
