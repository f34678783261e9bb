/*
 * Each method shows a modal box with only an OK button and blocks until it is closed; the two
 * differ only in their icon.
 */
using System.Windows.Forms;

namespace EdExtensions
{
    /// <summary>
    /// Окна сообщений WinForms.
    /// </summary>
    public static class EdMessa
    {
        public static void ShowInfo(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowStop(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
    }
}
