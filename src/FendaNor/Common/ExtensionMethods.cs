/*
 * Forces a WPF element to process pending render work by synchronously invoking an empty delegate
 * on its dispatcher at Render priority.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace FendaNor.Common
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Blocks the caller until the dispatcher has run every queued operation at Render priority
        /// or higher, so layout and drawing queued for this element are done when it returns.
        /// </summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        private static Action EmptyDelegate = delegate() { };
    }
}
