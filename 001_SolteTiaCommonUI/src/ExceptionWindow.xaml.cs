/*
 * Shows an exception in a window. The constructor finds the innermost exception and puts its
 * message in the text box. Its stack trace is split into frames that become a chain of tree nodes
 * under one root. The frame captions also go into _fullStack, which the copy button joins after
 * the message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SolteTia.CommonUI
{
    public partial class ExceptionWindow : Window
    {
        private List<string> _fullStack;

        public ExceptionWindow(Exception ex, string title)
        {
            InitializeComponent();
            Title = title;
            _fullStack = new List<string>();
            ParseException(ex);
        }

        private void ParseException(Exception extException)
        {
            try
            {
                var rootException = GetRootException(extException);
                messageTextBox.Text = rootException.Message;

                // Splits only on "\r\n" and drops empty entries, so a null trace yields just the
                // root node.
                var raw = (rootException.StackTrace ?? string.Empty).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                var rootNode = new ExceptionTreeNode("Корневое исключение", true);
                var currentNode = rootNode;
                foreach (var line in raw)
                {
                    var trimLine = line.Trim();
                    // Cuts off the first word, leading space kept. For example, "at A.B()" becomes
                    // " A.B()". A line without a space makes IndexOf return -1 and Substring
                    // throw. The catch below then appends that error to the message.
                    var caption = trimLine.Substring(trimLine.IndexOf(" "));
                    _fullStack.Add(caption);
                    var child = new ExceptionTreeNode(caption, false);
                    currentNode.Childs.Add(child);
                    // Each frame is nested under the previous one, so the frames form one deep
                    // chain.
                    currentNode = child;
                }

                stackTraceTextBox.ItemsSource = new List<ExceptionTreeNode> { rootNode };
            }
            catch (Exception ec)
            {
                messageTextBox.Text += ec.Message;
            }
        }

        private Exception GetRootException(Exception ex)
        {
            // Follows InnerException recursively to the innermost exception.
            return ex.InnerException == null ? ex : GetRootException(ex.InnerException);
        }

        private void copyButton_Click(object sender, RoutedEventArgs e)
        {
            // Uses the text box contents, which may include an appended parse error.
            var fullText = messageTextBox.Text + "\r\n" + string.Join("\r\n", _fullStack);
            Clipboard.SetText(fullText);
        }
    }
}
