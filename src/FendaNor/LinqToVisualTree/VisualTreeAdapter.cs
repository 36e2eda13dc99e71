/*
 * Adapts a WPF DependencyObject to ILinqTree by reading its visual-tree children and parent
 * through VisualTreeHelper.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace LinqToVisualTree
{
    public class VisualTreeAdapter : ILinqTree<DependencyObject>
    {
        private DependencyObject _item;

        public VisualTreeAdapter(DependencyObject item)
        {
            _item = item;
        }

        /// <summary>
        /// Children are yielded lazily, so the child count is read only when enumeration starts.
        /// </summary>
        public IEnumerable<DependencyObject> Children()
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(_item);

            for (int i = 0; i < childrenCount; i++)
            {
                yield return VisualTreeHelper.GetChild(_item, i);
            }
        }

        /// <summary>
        /// Read fresh on each access; returns null when the element has no visual parent.
        /// </summary>
        public DependencyObject Parent => VisualTreeHelper.GetParent(_item);
    }
}
