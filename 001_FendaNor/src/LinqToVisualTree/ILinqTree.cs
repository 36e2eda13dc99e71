using System.Collections.Generic;
using System.Windows.Controls;

namespace LinqToVisualTree
{
   /// <summary>
   /// Minimal tree node: one Parent and its Children, enough to walk up or down.
   /// </summary>
   public interface ILinqTree<T>
   {
      IEnumerable<T> Children();
      T Parent { get; }
   }
}
