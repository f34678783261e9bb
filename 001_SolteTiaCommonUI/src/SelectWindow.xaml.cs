/*
 * A modal list picker that returns the chosen index, or -1 when cancelled.
 */
using System.Collections.Generic;
using System.Windows;

namespace SolteTia.CommonUI
{
    public partial class SelectWindow : Window
    {
        public SelectWindow()
        {
            InitializeComponent();
        }

        public static int GetSelectedItemIndex(string title, List<string> names)
        {
            var result = -1;
            var win = new SelectWindow();
            win.Title = title;
            win.elementsListBox.ItemsSource = names;
            // Preselects the first item, so confirming at once returns 0.
            if (win.elementsListBox.Items.Count > 0)
                win.elementsListBox.SelectedIndex = 0;
            // ShowDialog blocks until the window closes. Only a true result reads the index.
            if (win.ShowDialog() == true)
                result = win.elementsListBox.SelectedIndex;
            return result;
        }

        private void selectButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it and makes ShowDialog return true.
            DialogResult = true;
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
