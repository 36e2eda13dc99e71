using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LinqToVisualTree
{
    /// <summary>
    /// Interface id = LinqToTreeInterface
    /// Minimal tree node: one Parent and its Children, enough to walk up or down.
    /// </summary>
    public interface ILinqTree<T>
    {
        IEnumerable<T> Children();

        /// <summary>
        /// Together with Children, Parent lets a tree be walked both down and up.
        /// </summary>
        T Parent { get; }
    }
}
