/*
 * One node of the exception stack tree. Each caption, expansion or selection change notifies
 * bindings through the base class.
 */
using System;
using System.Collections.Generic;

namespace SolteTia.CommonUI
{
    internal sealed class ExceptionTreeNode : BaseNPC
    {
        public ExceptionTreeNode(string caption, bool isRoot)
        {
            // Set once here, IsRoot picks the icon and has no setter to change it later.
            IsRoot = isRoot;
            Caption = caption;
            // Starts empty so callers can add children at once.
            Childs = new List<ExceptionTreeNode>();
            // Nodes start expanded, so the whole chain shows without clicks.
            Expanded = true;
        }

        public bool IsRoot { get; }

        /// <summary>
        /// A new relative Uri is built on each read: one image for the root, another for frame
        /// lines.
        /// </summary>
        public Uri ImageSource => IsRoot ? new Uri("/Images/Exception_16.png", UriKind.Relative) : new Uri("/Images/ExceptionLine_16.png", UriKind.Relative);

        private string _caption;
        public string Caption
        {
            get => _caption;
            set => SetPropertyCustom(ref _caption, value);
        }


        private bool _expanded;
        public bool Expanded
        {
            get => _expanded;
            set => SetPropertyCustom(ref _expanded, value);
        }


        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set => SetPropertyCustom(ref _selected, value);
        }

        public List<ExceptionTreeNode> Childs { get; set; }
    }
}
