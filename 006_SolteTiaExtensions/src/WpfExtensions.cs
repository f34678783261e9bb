/*
 * Helps WPF GridView list views size their columns to their content. UpdateGridViewColumnsWidth
 * forces each column to re-measure by setting a fixed width and then NaN, which means automatic
 * width. InitListViews hooks a caller's handler to ActualWidth changes of each column header and
 * unhooks it when the owning control unloads or the window closes.
 */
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
                // An auto-width column is first pinned to its actual width, capped at 200, so the
                // following reset to NaN is a real change and WPF sizes it to its content again.
                // For example, an ActualWidth of 350 is pinned to 200.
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
            // The handlers are released while the control is unloaded and added again when it is
            // loaded.
            uc.Unloaded += (s, e) => InitListViewsInternal(views, action, false);
            // Loaded can fire after the first hookup, but InitListViewsInternal removes before it
            // adds, so the handlers do not double.
            uc.Loaded += (s, e) => InitListViewsInternal(views, action);
        }

        public static void InitListViews(this Window window, List<ListView> views, EventHandler action)
        {
            // A window gets no re-add on load, so once it closes the handlers stay removed.
            InitListViewsInternal(views, action);
            // The handlers are released when the window closes.
            window.Closed += (s, e) => InitListViewsInternal(views, action, false);
        }

        private static void InitListViewsInternal(List<ListView> views, EventHandler action, bool add = true)
        {
            foreach (var lv in views)
            {
                PropertyDescriptor pd = DependencyPropertyDescriptor.FromProperty(
                    FrameworkElement.ActualWidthProperty, typeof (GridViewColumnHeader));
                // The cast throws if a list view's View is not a GridView.
                var gridView = (GridView) lv.View;
                foreach (var column in gridView.Columns)
                {
                    // The handler is removed before it is added, so repeat calls fire action once
                    // per width change.
                    pd.RemoveValueChanged(column.Header, action);
                    if (add)
                        pd.AddValueChanged(column.Header, action);
                }
            }
        }
    }
}
