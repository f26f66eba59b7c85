/*
 * Drives the dice game end to end and also checks parts of it in isolation. One test starts the
 * game program as a child process, and a background thread copies its output into a shared buffer.
 * NextPrompt hands that buffer out prompt by prompt while the test types one key per prompt. The
 * other tests reach into a Game by reflection or roll a Die directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Games.DiceLib;
using GameLib;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        private const string RollPrompt = "Do you want to continue rollig die?? Y/N";
        private const string NewGamePrompt = "Do you want to play new game? Y/N";

        /// <summary>
        /// Shared between the reader thread and NextPrompt, so reads and appends both take its
        /// lock.
        /// </summary>
        private StringBuilder output = new StringBuilder();
        /// <summary>
        /// End of the last prompt handed out, so each prompt is returned exactly once.
        /// </summary>
        private int position = 0;

        // Waits for the next roll or new-game prompt and returns the output up to and including it.
        private string NextPrompt()
        {
            // Polls every 20 ms for up to two minutes; on timeout the exception carries all output
            // seen so far.
            for (DateTime end = DateTime.Now.AddMinutes(2); DateTime.Now < end; Thread.Sleep(20))
            {
                string text;
                lock (output) text = output.ToString();
                int roll = text.IndexOf(RollPrompt, position);
                int newGame = text.IndexOf(NewGamePrompt, position);
                // Picks whichever prompt comes first after position, or the only one present; for
                // example, roll at 40 and newGame at -1 yields the roll prompt.
                string prompt = roll >= 0 && (newGame < 0 || roll < newGame) ? RollPrompt : NewGamePrompt;
                int found = prompt == RollPrompt ? roll : newGame;
                if (found >= 0)
                {
                    string part = text.Substring(position, found + prompt.Length - position);
                    position = found + prompt.Length;
                    return part;
                }
            }
            throw new TimeoutException(output.ToString());
        }

        private static int Score(string part, string label)
        {
            // Takes the digits right after the last occurrence of label, so the latest score in
            // part wins; for example, "Player Score: 12" gives 12.
            int start = part.LastIndexOf(label) + label.Length;
            return int.Parse(new string(part.Skip(start).TakeWhile(char.IsDigit).ToArray()));
        }

        [Fact]
        public void PlaysTwoGamesThenQuits()
        {
            // script runs the game under a pseudo-terminal and discards its transcript to
            // /dev/null; -e makes script exit with the game's own exit code, which the final
            // assertion checks.
            var info = new ProcessStartInfo("script", "-qefc \"mono TestDie.exe\" /dev/null");
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["TERM"] = "xterm";
            var game = Process.Start(info);
            game.StandardInput.AutoFlush = true;
            var reader = new Thread(() =>
            {
                int c;
                // Reads one character at a time, so a prompt that ends without a newline still
                // reaches the buffer.
                while ((c = game.StandardOutput.Read()) >= 0)
                    lock (output) output.Append((char)c);
            }) { IsBackground = true };
            reader.Start();

            // First game: roll once, then bank, answering one bank with a key other than N.
            string part;
            for (int turn = 0; !(part = NextPrompt()).EndsWith(NewGamePrompt); turn++)
                game.StandardInput.Write(turn % 2 == 0 ? 'Y' : turn == 1 ? 'X' : 'N');
            int player = Score(part, "Player Score: ");
            int computer = Score(part, "Computer Score: ");
            // Derives the expected verdict from the final scores: both at 50 or more is a draw,
            // only the computer at 50 or more is a loss, and anything else is a win.
            Assert.Contains(computer >= 50 && player >= 50 ? "Drawn Game" : computer >= 50 ? "You lose!!!" : "You win!!!", part);

            // Second game from fresh scores: banking at every prompt loses with nothing scored.
            game.StandardInput.Write('Y');
            while (!(part = NextPrompt()).EndsWith(NewGamePrompt))
                game.StandardInput.Write('N');
            Assert.Contains("You lose!!!", part);
            Assert.Contains("Player Score: 0", part);

            game.StandardInput.Write('N');
            // The reader thread finishes once the child's output reaches end of stream.
            Assert.True(game.WaitForExit(30000) && reader.Join(30000));
            Assert.Contains("The Game Is Over. Close the window.", output.ToString());
            Assert.Equal(0, game.ExitCode);
        }

        [Fact]
        public void ComputerBanksOnReachingWinningScore()
        {
            var game = new Game();
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(Game).GetField("computerScore", flags).SetValue(game, 50);
            typeof(Game).GetMethod("NextComputerTurn", flags).Invoke(game, null);
            Assert.Equal(50, game.GetComputerScore());
            // num starts at 0 and any roll sets it to 1–6, so 0 shows the computer's die was never
            // rolled.
            Assert.Equal(0, ((Die)typeof(Game).GetField("computerDice", flags).GetValue(game)).GetNum());
        }

        [Fact]
        public void DieRollsEveryFaceAndNoOther()
        {
            var die = new Die("Test:0");
            var faces = new HashSet<int>();
            for (int i = 0; i < 100; i++)
            {
                die.Roll();
                faces.Add(die.GetNum());
            }
            // A missing face or any value outside 1–6 fails; the chance of missing a face in 100
            // rolls is about 6×(5/6)^100, under one in ten million.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, faces.OrderBy(f => f));
        }
    }
}
