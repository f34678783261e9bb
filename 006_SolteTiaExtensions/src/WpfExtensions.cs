using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SolteTia.Extensions
{
    public static class WpfExtensions
    {
        public static void UpdateGridViewColumnsWidth(this UserControl uc, GridViewColumnCollection columns)
        {
            UpdateGridViewColumnsWidthInternal(columns);
        }

        public static void UpdateGridViewColumnsWidth(this Window window, GridViewColumnCollection columns)
        {
            UpdateGridViewColumnsWidthInternal(columns);
        }

        private static void UpdateGridViewColumnsWidthInternal(GridViewColumnCollection columns)
        {
            foreach (GridViewColumn column in columns)
            {
                // Auto-sized columns are pinned to their measured width, capped at 200, then reset
                // to NaN so WPF measures them again to fit current content.
                if (Double.IsNaN(column.Width))
                {
                    column.Width = column.ActualWidth > 200 ? 200 : column.ActualWidth;
                }
                column.Width = Double.NaN;
            }
        }

        public static void InitListViews(this UserControl uc, List<ListView> views, EventHandler action)
        {
            InitListViewsInternal(views, action);
        }

        public static void InitListViews(this Window window, List<ListView> views, EventHandler action)
        {
            InitListViewsInternal(views, action);
        }

        private static void InitListViewsInternal(List<ListView> views, EventHandler action)
        {
            foreach (var lv in views)
            {
                // The descriptor is the same for every list, so fetching it once outside the loop
                // gives the same result.
                PropertyDescriptor pd = DependencyPropertyDescriptor.FromProperty(
                    FrameworkElement.ActualWidthProperty, typeof (GridViewColumnHeader));
                // Each ListView must use a GridView; any other View makes the cast throw.
                var gridView = (GridView) lv.View;
                foreach (var column in gridView.Columns)
                {
                    // Handlers are added on every call and never removed, so repeat calls fire
                    // action more than once per width change.
                    pd.AddValueChanged(column.Header, action);
                }
            }
        }
    }
}
