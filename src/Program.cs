/*
 * Logs in with five command-line arguments, the third and fifth parsed as integers. A non-empty
 * result is shown as an error and ends the program; otherwise the main form is shown and the first
 * open form runs the message loop.
 */
using System;
using System.Windows.Forms;
using CCWin;

namespace GG2014
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            InfoManager manager = InfoManager.GetInstance();
            string message = manager.Login(args[0], string.Empty, args[1], int.Parse(args[2]), args[3], int.Parse(args[4]));
            if (message != string.Empty)
            {
                MessageBoxEx.Show(message);
                return;
            }
            manager.ShowForm();
            Application.Run(Application.OpenForms[0]);
        }
    }
}
