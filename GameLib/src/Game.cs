/*
 * Plays a console dice race to maxScore between the user and the computer. Run alternates a player
 * turn and a computer turn, starting with the player, and checks for an end only after the
 * computer has moved, so both sides get equal turns. In each turn, rolls are added up until the
 * side stops or rolls a 1, which loses that turn's total. Kept totals go into the score fields and
 * onto the die caption. Reset restores the starting state for another Run.
 */
using System;
using Games.DiceLib;

namespace GameLib
{
    public class Game
    {
        /// <summary>
        /// 1 means the player moves next, 0 the computer; Run flips it after each turn.
        /// </summary>
        private int turn;

        private Die playerDice;
        private Die computerDice;

        private int playerScore;
        private int computerScore;

        /// <summary>
        /// Reaching it ends the game after the computer's turn; if both sides reach it, the game is
        /// drawn.
        /// </summary>
        private int maxScore;


        public Game()
        {
            maxScore = 50;
            playerDice = new Die("Player:0");
            computerDice = new Die("Comp:0");
            playerScore = 0;
            computerScore = 0;
            turn = 1;
        }

        public void Run()
        {
            for (;;)
            {
                if (turn == 1)
                {
                    NextPlayerTurn();
                    turn = 0;
                }
                else
                {
                    NextComputerTurn();

                    // For example, computer 52 and player 47 is a loss, 52 and 50 is a draw, and
                    // 30 and 50 is a win.
                    if (computerScore >= maxScore && playerScore < maxScore)
                    {
                        Console.Clear();
                        Console.WriteLine("You lose!!!");
                        break;
                    }
                    if (computerScore >= maxScore && playerScore >= maxScore)
                    {
                        Console.Clear();
                        Console.WriteLine("Drawn Game");
                        break;
                    }
                    else if (playerScore >= maxScore)
                    {
                        Console.Clear();
                        Console.WriteLine("You win!!!");
                        break;
                    }
                    // Reached only while neither side has hit maxScore.
                    turn = 1;
                }
            }
        }

        public void Reset()
        {
            playerScore = 0;
            computerScore = 0;
            turn = 1;
            playerDice.SetCaption("Player:0");
            computerDice.SetCaption("Comp:0");
            Console.Clear();
        }

        public int GetComputerScore()
        {
            return computerScore;
        }

        public int GetPlayerScore()
        {
            return playerScore;
        }

        private void NextPlayerTurn()
        {
            int points_in_turn = 0;
            int num_dice;

            Console.Clear();
            Console.WriteLine("Points in this turn: " + points_in_turn);
            Console.WriteLine("Do you want to continue rollig die?? Y/N");

            // Any key other than Y or y ends the turn and keeps points_in_turn; rolling 4 and 6
            // and then pressing N adds 10.
            char c = Console.ReadKey(true).KeyChar;
            while (c == 'Y' || c == 'y')
            {
                playerDice.Roll();
                num_dice = playerDice.GetNum();
                // Discards keys pressed during the roll so they are not read as the next answer.
                while (Console.KeyAvailable)
                {
                    Console.ReadKey(false);
                }
                // Returning here skips the scoring lines, so the whole turn total is lost and the
                // caption keeps the old score.
                if (num_dice == 1)
                {
                    Console.Clear();
                    Console.WriteLine("Points in this turn: 0");
                    return;
                }
                points_in_turn += num_dice;
                Console.Clear();
                Console.WriteLine("Points in this turn: " + points_in_turn);
                Console.WriteLine("Do you want to continue rollig die?? Y/N");

                c = Console.ReadKey(true).KeyChar;
            }
            playerScore += points_in_turn;
            playerDice.SetCaption("Player:" + playerScore);
        }

        private void NextComputerTurn()
        {
            int num_points = 0;
            // && binds tighter than ||, so the computer rolls while its turn total is at most 20
            // and the running sum stays below maxScore, or, once the player has reached maxScore,
            // keeps rolling to catch up regardless of the 20 limit. A sum of maxScore or more
            // banks; e.g. 40 + 8 = 48 rolls on, and 40 + 10 = 50 stops.
            while(num_points <= 20 && computerScore + num_points < maxScore || playerScore >= maxScore && computerScore + num_points < maxScore)
            {
                computerDice.Roll();
                int num_dice = computerDice.GetNum();
                while (Console.KeyAvailable)
                {
                    Console.ReadKey(false);
                }
                if (num_dice == 1)
                {
                    // As for the player, a 1 drops the turn's points and leaves computerScore and
                    // its caption unchanged.
                    return;
                }
                num_points += num_dice;
            }
            // Reached only when the loop condition fails, never after a 1.
            computerScore += num_points;
            computerDice.SetCaption("Comp:" + computerScore);
        }
    }
}
