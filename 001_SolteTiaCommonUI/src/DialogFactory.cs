/*
 * Shows modal WPF message boxes with a single OK button: errors under a fixed caption and icon,
 * warnings under a caption the caller passes in.
 */
using System.Windows;

namespace SolteTia.CommonUI
{
    /// <summary>
    /// Стандартные окна сообщений для пользователя.
    /// </summary>
    public static class DialogFactory
    {
        public static void ShowError(string msg)
        {
            MessageBox.Show(msg, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowWarning(string msg, string caption)
        {
            MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }
}
