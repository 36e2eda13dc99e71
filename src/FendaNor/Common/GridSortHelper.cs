/*
 * Handles GridView column header clicks by requesting a sort and showing a direction arrow on the
 * sorted column. Each click picks a direction, builds a one-entry dictionary from sort key to
 * direction and hands it to SortCommand, which does the actual sorting. The helper remembers the
 * last clicked header and direction so that a repeat click toggles, and it swaps header templates
 * from Resources to move the arrow. Resources must be assigned before clicks arrive; SortCommand
 * and GridViewColumns may stay null.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace FendaNor.Common
{
  public class GridSortHelper
  {
    #region Attached Properties
    private GridViewColumnHeader _lastHeaderClicked = null;
    private ListSortDirectionEx _lastDirection;

    public GridViewColumnCollection GridViewColumns;

    public ICommand SortCommand { get; set; }
    public ResourceDictionary Resources { get; set; }

    /// <summary>
    /// Defaults to true, so every column sorts unless this is set to false on it.
    /// </summary>
    public static readonly DependencyProperty SortingEnabledProperty =
                DependencyProperty.RegisterAttached("SortingEnabled",
                                                    typeof(bool),
                                                    typeof(GridSortHelper),
                                                    new FrameworkPropertyMetadata((bool)true,
                                                                                  FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public static void SetSortingEnabled(GridViewColumn element, bool value)
    {
      element.SetValue(SortingEnabledProperty, value);
    }
    public static bool GetSortingEnabled(GridViewColumn element)
    {
      return (bool)element.GetValue(SortingEnabledProperty);
    }

    /// <summary>
    /// The empty default makes the handler fall back to the column's header text as the sort key.
    /// </summary>
    public static readonly DependencyProperty SortingTitleProperty =
                DependencyProperty.RegisterAttached("SortingTitle",
                                                    typeof(string),
                                                    typeof(GridSortHelper),
                                                    new FrameworkPropertyMetadata("",
                                                                                  FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public static void SetSortingTitle(GridViewColumn element, string value)
    {
      element.SetValue(SortingTitleProperty, value);
    }
    public static string GetSortingTitle(GridViewColumn element)
    {
      return (string)element.GetValue(SortingTitleProperty);
    }
    #endregion

    /// <summary>
    /// Reused for every sort and cleared first, so SortCommand always receives the same instance,
    /// holding just the latest key.
    /// </summary>
    Dictionary<string, ListSortDirectionEx> _headersToSort = new Dictionary<string,ListSortDirectionEx>();

    /// <summary>
    /// Index in GridViewColumns of a column shown as sorted before any click; its arrow is cleared
    /// when the first click is on another column. -1 means none.
    /// </summary>
    public int InitialSelectedColumn = -1;

    public GridSortHelper()
    {
    }

    #region Sorting
    public void GridHeaderClickHandler(object sender, RoutedEventArgs e)
    {
      GridViewColumnHeader headerClicked =  e.OriginalSource as GridViewColumnHeader;

      // Ignores clicks whose source is not a header, and the padding header that fills the space
      // after the last column.
      if (headerClicked != null && headerClicked.Role != GridViewColumnHeaderRole.Padding)
      {
        if (GetSortingEnabled(headerClicked.Column))
        {
          ListSortDirectionEx direction;
          if (headerClicked != _lastHeaderClicked)
          {
            direction = ListSortDirectionEx.Ascending;
          }
          else
          {
            // Advances the previous direction and takes it modulo 2, so a repeated click
            // alternates between the enum values 0 and 1; a click on a different header always
            // restarts at Ascending.
            direction = _lastDirection + 1;
            direction = (ListSortDirectionEx)((int)direction % 2);
          }

          string sortBy = GetSortingTitle(headerClicked.Column);
          if (string.IsNullOrEmpty(sortBy)) 
          { 
            // A header that is not a string, such as a content element, yields an empty sort key.
            sortBy = headerClicked.Column.Header as string ?? string.Empty;
          }
          Sort(headerClicked, sortBy, direction);

          // This is the way to notify the sort sign on the header - WPF does not support it yet.
          switch (direction)
          {
          case ListSortDirectionEx.Ascending:
            headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
            break;
          case ListSortDirectionEx.Descending:
            headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
            break;
          }

          // On the first click, the preset InitialSelectedColumn loses its arrow unless it is the
          // column clicked. On later clicks only the previous header's arrow is cleared, and a
          // repeat click on the same header keeps its new arrow.
          if (_lastHeaderClicked == null && InitialSelectedColumn != -1 && GridViewColumns != null
              && GridViewColumns[InitialSelectedColumn] != headerClicked.Column)
          {
            GridViewColumns[InitialSelectedColumn].HeaderTemplate = null;
          }
          else if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
          {
            _lastHeaderClicked.Column.HeaderTemplate = null;
          }
          
          _lastHeaderClicked = headerClicked;
          _lastDirection = direction;
        }
      }
    }

    private void Sort(GridViewColumnHeader headerClicked, string sortBy, ListSortDirectionEx direction)
    {
      _headersToSort.Clear();
      switch (direction)
      {
      case ListSortDirectionEx.Ascending:
        _headersToSort[sortBy] = ListSortDirectionEx.Ascending;   //Ascending
        break;
      case ListSortDirectionEx.Descending:
        _headersToSort[sortBy] = ListSortDirectionEx.Descending;   //Descending
        break;
      }

      // CanExecute receives the same dictionary, so a command can refuse a key before Execute
      // runs.
      if (SortCommand != null && SortCommand.CanExecute(_headersToSort))
      {
        SortCommand.Execute(_headersToSort);
      }
    }
    #endregion
  }
}
