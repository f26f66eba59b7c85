/*
 * Plays rounds of the dice game in a console loop, reusing one Game instance and printing both
 * scores after each round until the player declines another.
 */
using System;

namespace TestDie
{
    class DiceGame
    {
        static void Main(string[] args)
        {
            GameLib.Game game = new GameLib.Game();

            do
            {
                game.Run();
                Console.WriteLine("Player Score: " + game.GetPlayerScore());
                Console.WriteLine("Computer Score: " + game.GetComputerScore());
                
                Console.WriteLine("Do you want to play new game? Y/N");
                // Passing true keeps the pressed key from being echoed; only y or Y starts another
                // round.
                char key = Console.ReadKey(true).KeyChar;
                if (key == 'y' || key == 'Y')
                {
                    game.Reset();
                } else {
                    break;
                }
                
            } while (true);
            Console.Clear();
            Console.WriteLine("The Game Is Over. Close the window.");
        }
    }
}
