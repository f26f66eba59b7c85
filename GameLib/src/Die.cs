using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Games.DiceLib
{
    /// <summary>
    /// A six-sided die shown in a small window of its own, titled with its caption and showing
    /// the face of its last roll. The window lives on the thread that makes the Die.
    /// </summary>
    public class Die
    {
        private static Random random = new Random();
        private static int count = 0;

        private Form window;
        private Label face;
        private int num;

        public Die(string caption)
        {
            face = new Label();
            face.Dock = DockStyle.Fill;
            face.Font = new Font(FontFamily.GenericSansSerif, 48);
            face.TextAlign = ContentAlignment.MiddleCenter;
            window = new Form();
            window.ClientSize = new Size(160, 120);
            // Each die opens beside the previous one, so none hides another.
            window.StartPosition = FormStartPosition.Manual;
            window.Location = new Point(200 * count++, 0);
            window.Controls.Add(face);
            window.Show();
            SetCaption(caption);
        }

        public void Roll()
        {
            // A brief tumble of random faces; the last one shown is the roll.
            for (int i = 0; i < 5; i++)
            {
                num = random.Next(1, 7);
                face.Text = num.ToString();
                Application.DoEvents();
                Thread.Sleep(40);
            }
        }

        public int GetNum()
        {
            return num;
        }

        public void SetCaption(string caption)
        {
            window.Text = caption;
            Application.DoEvents();
        }
    }
}
