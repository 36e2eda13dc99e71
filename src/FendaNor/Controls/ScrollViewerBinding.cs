/*
 * Setting the attached VerticalOffset value, usually through a binding, scrolls the ScrollViewer
 * it sits on. The first such change also hooks the viewer's ScrollChanged, so scrolling by the
 * user writes the new offset back to the bound source. A private attached flag marks viewers that
 * are already hooked, so each viewer gets one handler. The property binds two-way by default, so
 * XAML needs no Mode.
 */
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.Controls.Util
{
    /// <summary>
    /// Attached property that makes a ScrollViewer's vertical offset bindable both ways: a new
    /// value scrolls the viewer, and scrolling the viewer writes the offset back.
    /// </summary>
    public static class ScrollViewerBinding
    {
        /// <summary>
        /// The NaN default never equals a real offset, so the first bound value, even 0, counts as
        /// a change and fires the callback that hooks the viewer.
        /// </summary>
        public static readonly DependencyProperty VerticalOffsetProperty =
            DependencyProperty.RegisterAttached("VerticalOffset",
                                                typeof(double),
                                                typeof(ScrollViewerBinding),
                                                new FrameworkPropertyMetadata(double.NaN,
                                                                              FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                              OnVerticalOffsetPropertyChanged));

        /// <summary>
        /// Stays null until BindVerticalOffset sets it on a viewer; nothing clears it again.
        /// </summary>
        private static readonly DependencyProperty VerticalScrollBindingProperty =
            DependencyProperty.RegisterAttached("VerticalScrollBinding", typeof(bool?), typeof(ScrollViewerBinding));

        public static double GetVerticalOffset(DependencyObject depObj)
        {
            return (double)depObj.GetValue(VerticalOffsetProperty);
        }

        public static void SetVerticalOffset(DependencyObject depObj, double value)
        {
            depObj.SetValue(VerticalOffsetProperty, value);
        }

        private static void OnVerticalOffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // On anything but a ScrollViewer the value is stored but has no effect.
            ScrollViewer scrollViewer = d as ScrollViewer;
            if (scrollViewer == null)
                return;

            BindVerticalOffset(scrollViewer);
            scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }

        private static void BindVerticalOffset(ScrollViewer scrollViewer)
        {
            // The ScrollChanged handler is hooked once per viewer.
            if (scrollViewer.GetValue(VerticalScrollBindingProperty) != null)
                return;

            scrollViewer.SetValue(VerticalScrollBindingProperty, true);
            scrollViewer.ScrollChanged += (s, se) =>
            {
                // Horizontal scrolls and size changes that leave the vertical position alone are
                // skipped, so the bound source is written only when the view really scrolled
                // vertically.
                if (se.VerticalChange == 0)
                    return;
                SetVerticalOffset(scrollViewer, se.VerticalOffset);
            };
        }
    }
}
