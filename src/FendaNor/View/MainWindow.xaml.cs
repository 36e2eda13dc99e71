/*
 * Code-behind for the main shell window. At construction it gives Globals the window's message
 * pages. When a weld record is picked in the record tree, it copies that record's identifying
 * fields into SelectedRecord. When the UI language changes, it scrolls the horizontal language
 * selector so the chosen language's button is in view. The scroll offset is computed from the
 * Width and Margin setters of the LanguageSelectButtonStyle resource, so every language button is
 * assumed to be that same size.
 */
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FendaNor.Common;
using FendaNor.Model;
using FendaNor.ViewModel;

namespace FendaNor.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            LanguagesManager.UILanguageChanged += LanguagesManager_UILanguageChanged;

            // Globals keeps these shell pages so that other code can show messages and message
            // lists through this window's controls.
            Globals.MessageBox = shellMessagePage;
            Globals.MessageListBox = shellMessageListPage;
        }

        #region Public Event Handler
        private void trvRecords_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The exact-type test ignores nodes of any other type, including subclasses of
            // WeldRecord. A null NewValue also leaves SelectedRecord unchanged.
            if (e.NewValue != null && e.NewValue.GetType() == typeof(WeldRecord))
            {
                var selctedWeldData = (WeldRecord)e.NewValue;
                SelectedRecord.SerialNumber = selctedWeldData.SerialNumber;
                SelectedRecord.WeldNumber = selctedWeldData.WeldNumber;
                SelectedRecord.DBTable = selctedWeldData.DBTable;
                SelectedRecord.SourceFile = selctedWeldData.SourceFile;
                SelectedRecord.SeqNo = selctedWeldData.SeqNo;
            }
        }

        /// <summary>
        /// Fills the record tree once the window is shown (App sets the ShellViewModel before Show).
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            (DataContext as ShellViewModel).MainWindowShownCommand.Execute(null);
        }

        private void LanguagesManager_UILanguageChanged(object sender, EventArgs e)
        {
            BringSelectedLangIntoView();
        }
        #endregion

        #region Utilities for language selector
        public void BringSelectedLangIntoView()
        {
            if (LanguagesManager.Languages != null)
            {
                // IndexOf gives -1 when SelectedLanguage is null or not in the list, and then the
                // selector is not scrolled.
                var index = LanguagesManager.Languages.IndexOf(LanguagesManager.SelectedLanguage);
                if (index > -1)
                {
                    Double offset = 0;
                    Style statusStyle = (Style)FindResource("LanguageSelectButtonStyle");

                    // Width and Margin are read from the style's setters, not from rendered
                    // buttons. The casts below need both setters to be present, holding a double
                    // and a Thickness.
                    var itemWidth = (from w in statusStyle.Setters.OfType<Setter>() where w.Property.Name == "Width" select w.Value).FirstOrDefault();
                    var itemMargin = (from w in statusStyle.Setters.OfType<Setter>() where w.Property.Name == "Margin" select w.Value).FirstOrDefault();
                    // Example: Width 40 and a margin of 4 on each side give 48 per button, so
                    // index 3 scrolls to offset 144.
                    offset = (((Thickness)itemMargin).Left + ((double)itemWidth) + ((Thickness)itemMargin).Right) * index;
                    LanguageSelector.ScrollToHorizontalOffset(offset);
                }
            }
        }
        #endregion
    }
}
