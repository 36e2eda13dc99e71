/*
 * Starts the WPF application: it creates the main window and its shell view model, then claims a
 * named system mutex so that only one instance goes on to do further work. When that instance sees
 * a valid weld-records database, it either runs the one-time existing-library import or imports a
 * record passed on the command line. It then checks the file associations. A handler for UI
 * language changes rebuilds the labels provider and swaps it into the "LabelsProvider" resource,
 * so bindings to that resource pick up the new language.
 */
using FendaNor.Common;
using FendaNor.View;
using FendaNor.ViewModel;
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using WindowState = System.Windows.WindowState;

namespace FendaNor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Kept in a field so the mutex stays referenced for as long as the application runs.
        /// </summary>
        Mutex m_SingleInstanceGuard;

        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Subscribed before the view model is built: its constructor selects the first
            // language, which points the "LabelsProvider" resource at the labels.
            LanguagesManager.UILanguageChanged += UILanguageChangedHandler;
            MainWindow f = new MainWindow();
            var shellVM = new ShellViewModel(Current.Dispatcher, null);
            f.DataContext = shellVM;
            f.Show();

            shellVM.WindowStateChanged += ShellVM_WindowStateChanged;
            f.Closing += shellVM.MainWindow_Closing;

            bool createdMutex = false;
            string guid = "{b213ed28-fb45-41af-a73c-e0e6ea85111c}";
            // The name is shared by every instance; createdMutex comes back false when another
            // process already holds a mutex with this name.
            m_SingleInstanceGuard = new Mutex(true, guid, out createdMutex);

            if (createdMutex == false)
            {
                // Another instance is running.
                Dispatcher.Invoke(() =>
                    Globals.ShowMessage_SingleInstanceError()
                );

                // Returning here skips the library import and the file-association check for a
                // second instance.
                return;
            }

            // Determine if there is an existing library, and import it on startup.
            if (Helpers.IsWeldRecordsDBValid())
            {
                // Before the first import, a command-line file is queued and then the
                // existing-library import runs; after that, the file is imported straight into the
                // database.
                if(!shellVM.AppSettings.LibraryImported)
                {
                    // Only the first command-line argument is used; any others are ignored.
                    if (e.Args != null && e.Args.Count() > 0)
                        shellVM.QueuedFileToImport = e.Args[0];

                    Console.WriteLine(await shellVM.ExistingLibraryImportAsync());
                }
                else
                {
                    if (e.Args != null && e.Args.Count() > 0)
                        shellVM.ImportRecordIntoDB(e.Args[0], false);
                }
                
            }

            shellVM.CheckFileAssociations();
        }

        private void ShellVM_WindowStateChanged(object sender, EventArgs e)
        {
        }

        private void UILanguageChangedHandler(object sender, EventArgs e)
        {
            try
            {
                // Refresh the UI.
                LanguagesManager.LabelsProvider = new LabelsProvider();

                var odp = Resources["LabelsProvider"] as System.Windows.Data.ObjectDataProvider;

                if (odp != null)
                {
                    // Setting MethodName and ObjectInstance makes the data provider call GetLabels
                    // on the new instance, so anything bound to it refreshes.
                    odp.MethodName = "GetLabels";
                    odp.ObjectInstance = LanguagesManager.LabelsProvider;
                }
                else
                {
                    Globals.LogError($"LabelsProvider is not found. Can't change the UI language.");
                }


            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown, so a failed language switch leaves the
                // previous labels in place.
                Globals.LogError($"InitLanguages failed. Error: {ex.Message}.");
            }
        }
    }
}
