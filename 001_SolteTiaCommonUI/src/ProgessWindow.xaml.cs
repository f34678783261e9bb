/*
 * Shows a non-modal message window and returns it without blocking.
 */
using System.Windows;

namespace SolteTia.CommonUI
{
    public partial class ProgessWindow : Window
    {
        /// <summary>
        /// Holds only the most recent window from Start; each call overwrites it.
        /// </summary>
        static ProgessWindow Instance;

        public ProgessWindow(string message)
        {
            InitializeComponent();
            lblMessage.Content = message;
        }

        public static ProgessWindow Start(string message)
        {
            Instance = new ProgessWindow(message);
            Instance.Show();
            return Instance;
        }
    }
}
