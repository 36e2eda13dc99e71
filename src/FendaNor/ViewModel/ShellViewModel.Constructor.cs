/*
 * Sets up and drives the main application shell: the constructor prepares data folders, the label
 * provider, the weld database and the app settings, picks the UI language, builds the list of data
 * views and subscribes to record selection. Filter commands change the record filter, then rebuild
 * the weld record tree and go back to the data view with an empty name. When a record is selected,
 * the matching data view fills its details off the UI thread, becomes the current view and resets
 * its display. On close, the window state and language are written back to the settings file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;



namespace FendaNor.ViewModel
{
	partial class ShellViewModel : Common.BaseViewModel, Common.IShellViewModel
	{

		#region ##### VARIABLES #####

		/// <summary>
		/// Set in the constructor from the SQL folder and database name, then passed to the WeldDb.
		/// </summary>
		private string _DATABASE_FILEPATH = "";

		private Common.Printing Printing = new Common.Printing();
		private Common.ExcelExport ExcelExport = new Common.ExcelExport();

		private WindowStyle _WindowStyle = WindowStyle.SingleBorderWindow;
		private ResizeMode _ResizeMode = ResizeMode.CanResizeWithGrip;

		#endregion


		#region ##### BUTTON COMMANDS - MAIN #####

		/// <summary>
		/// The command is created once and cached in its backing field. It stays disabled while
		/// IsUIDisabled is set, which happens in MainWindowShown when the database check fails.
		/// </summary>
		public ICommand Filter_OpenDialogCommand => _Filter_OpenDialogCommand ?? (_Filter_OpenDialogCommand = new Common.DelegateCommand(OpenFilters_Execute, OpenFilters_CanExecute));
		/// <summary>
		/// The details view is reset before the filter dialog opens.
		/// </summary>
		private void OpenFilters_Execute(object param) { ShellResetDetailsView(); IsFilterDialogOpen = true; }
		private bool OpenFilters_CanExecute(object param) { return !IsUIDisabled; }


		public ICommand Filter_CloseDialogCommand => _Filter_CloseDialogCommand ?? (_Filter_CloseDialogCommand = new Common.DelegateCommand(CloseFilters_Execute, CloseFilters_CanExecute));
		private void CloseFilters_Execute(object param) { IsFilterDialogOpen = false; }
		private bool CloseFilters_CanExecute(object param) { return true; }

		public ICommand Filter_AddSelectionCommand => _Filter_AddSelectionCommand ?? (_Filter_AddSelectionCommand = new Common.DelegateCommand(AddFilterSelection_Execute, AddFilterSelection_CanExecute));
		private void AddFilterSelection_Execute(object param)
		{			
			// Only the first error in the output list is shown to the user; the rest are dropped.
			RecordFilter.AddStagedToActiveFilters(out List<string> filterErrorList);

			if (filterErrorList.Count > 0)
			{
				// UserMessageActive is true only while the warning is on screen.
				Dispatcher.Invoke(() => {
					UserMessageActive = true;
					Common.Globals.ShowMessage_Warning(filterErrorList.FirstOrDefault());
					UserMessageActive = false;
				});
			}
			else
			{
				// On success, the tree is rebuilt from the active filters and the current record
				// is unloaded by switching to the empty-named view.
				_FillWeldRecordTreeView();
				ChangeViewModel( DataViews.Where(dv => dv.DVMName == "").FirstOrDefault());
				RecordLoaded = false;
			}

			// Makes WPF query CanExecute on all commands again, so buttons such as this one, which
			// depends on the staged filter count, update their enabled state.
			CommandManager.InvalidateRequerySuggested();
		}
		/// <summary>
		/// Enabled only while at least one filter is staged.
		/// </summary>
		private bool AddFilterSelection_CanExecute(object param) { return RecordFilter.StagedFilters.Count > 0; }


		public ICommand Filter_ClearAllCommand => _Filter_ClearAllCommand ?? (_Filter_ClearAllCommand = new Common.DelegateCommand(ClearFilters_Execute, ClearFilters_CanExecute));
		private void ClearFilters_Execute(object param)
		{
			RecordFilter.ClearFilters();

			_FillWeldRecordTreeView();
			ChangeViewModel(DataViews.Where(dv => dv.DVMName == "").FirstOrDefault());
			RecordLoaded = false;
		}
		private bool ClearFilters_CanExecute(object param) { return true; }

		public ICommand Filter_ClearOneCommand => _Filter_ClearOneCommand ?? (_Filter_ClearOneCommand = new Common.DelegateCommand(ClearOneFilter_Execute, ClearOneFilter_CanExecute));
		private void ClearOneFilter_Execute(object param)
		{
			// The command parameter must be a FilterContainer; any other type throws
			// InvalidCastException here.
			RecordFilter.ClearOneFilter((Model.FilterContainer)param);

			_FillWeldRecordTreeView();
			ChangeViewModel(DataViews.Where(dv => dv.DVMName == "").FirstOrDefault());
			RecordLoaded = false;
		}
		private bool ClearOneFilter_CanExecute(object param) { return true; }

		public ICommand Filter_SetAllCommand => _Filter_SetAllCommand ?? (_Filter_SetAllCommand = new Common.DelegateCommand(ConfirmFilters_Execute, ConfirmFilters_CanExecute));
		/// <summary>
		/// Does the same as the close command: it only hides the dialog, because filters are
		/// applied when they are added.
		/// </summary>
		private void ConfirmFilters_Execute(object param) { IsFilterDialogOpen = false; }
		private bool ConfirmFilters_CanExecute(object param) { return true; }




		/// <summary>
		/// No CanExecute is given, so this command is always enabled.
		/// </summary>
		public ICommand MainWindowShownCommand => _MainWindowShownCommand ?? (_MainWindowShownCommand = new Common.DelegateCommand(MainWindowShown));

		#endregion


		#region ##### CONSTRUCTOR #####
		public ShellViewModel(Dispatcher dispatcher, ShellViewModel shellVM) : base(dispatcher, shellVM)
		{
			WindowTitle = string.Format(Common.Globals.WindowTitleFormat, Common.Globals.AppName, Common.Globals.Version);

			// Runs before the database path and the settings file are used, since both depend on
			// these folders.
			SetAppDataDirectories();
			// The settings messages below and the first language selection read the provider.
			Common.LanguagesManager.LabelsProvider = new Common.LabelsProvider();
			_DATABASE_FILEPATH = Path.Combine(Common.Globals.SQL_FOLDER, Common.Globals.SQL_DB_NAME);
			
			// The database object is created only when the file passes validation; otherwise
			// _WeldDB is left unset and MainWindowShown later disables the UI.
			if (Common.Helpers.IsWeldRecordsDBValid()) _WeldDB = new Model.WeldDb(_DATABASE_FILEPATH);

			//Check to see if App.settings file exists.
			if (!File.Exists(Common.Globals.APP_SETTINGS))
			{
				// With no settings file, defaults are used and saved at once together with the
				// current window state. If saving fails, the error is logged and shown, but the
				// defaults stay in use.
				AppSettings = Model.Settings.GetDefaultSettings();
				//Save the apps settings.

				try
				{
					AppSettings.RunsMaximized = WindowState == WindowState.Maximized;
					Model.Settings.SaveSettings(AppSettings);
				}

				catch (Exception ex) { Common.Globals.LogError($"Saving App settings failed. {ex.Message}"); Dispatcher.Invoke(() => { Common.Globals.ShowMessage_Error(Common.LanguagesManager.LabelsProvider.GetLabelTranslation("TText005", "Saving settings failed.\nPlease check the error log.")); }); }
			}
			else
			{
				try
				{
					// If loading fails, the error is logged and shown, and the defaults replace
					// the settings, so AppSettings is always set before the language is chosen
					// below.
					AppSettings = Model.Settings.LoadSettings();

					WindowState = AppSettings.RunsMaximized ? WindowState.Maximized : WindowState.Normal;
				}

				catch (Exception ex)
				{ Common.Globals.LogError($"Loading App settings failed. {ex.Message}"); Dispatcher.Invoke(() => { Common.Globals.ShowMessage_Error(Common.LanguagesManager.LabelsProvider.GetLabelTranslation("TText006", "Saving settings failed.\nPlease check the error log.")); }); AppSettings = Model.Settings.GetDefaultSettings(); }
			}

			Common.LanguagesManager.SelectedLanguage = Common.LanguagesManager.GetSettingsLanguage(AppSettings);

			// BeginInvoke queues the language change, so it runs after the constructor returns and
			// the dispatcher processes its queue.
			Dispatcher.BeginInvoke(new Action(() => { Common.LanguagesManager.ForceLanguageChange(); }));


			// The order matters: index 0 becomes the view shown at start.
			DataViews = new List<Common.IDataViewModel>() { 
				new ViewModel.BlankViewModel(Application.Current.Dispatcher, null),
				new ViewModel.SolnorixDataViewModel(Application.Current.Dispatcher, null),
				new ViewModel.SBOXDataViewModel(Application.Current.Dispatcher, null),
				new ViewModel.GATORDataViewModel(Application.Current.Dispatcher, null) 
			};

			CurrentDataViewModel = DataViews[0];


			AvailableRecordCollection = new ObservableCollection<Model.WeldRecordCollection>();
			RecordFilter = new Model.RecordFilter();

			SelectedImageDialog = new Dialogs.SelectedImageDialog();

			// Subscribes to a static event, so every selection made through Model.SelectedRecord
			// reaches this instance.
			Model.SelectedRecord.OnRecordSelected += SelectedRecord_OnRecordSelected;
		}
		#endregion





		#region ##### EVENTS #####

		public event EventHandler WindowStateChanged;
		public event EventHandler AvailableRecordsChanged;
		public event EventHandler ImageSelected;

		/// <summary>
		/// Runs when the main window is shown. A valid database fills the record tree; otherwise
		/// the UI is disabled, the error is logged, and a translated message is shown.
		/// </summary>
		public void MainWindowShown(object param)
		{
			if (Common.Helpers.IsWeldRecordsDBValid())
			{
				_FillWeldRecordTreeView();
			}
			else 
			{ 
				IsUIDisabled = true;

				string usererrormsg = Common.LanguagesManager.LabelsProvider.GetLabelTranslation("TErrorDatabaseRead", "Database read error. Please contact Dalrarix Technology");
				Common.Globals.LogError($" DB Read error");

				Dispatcher.Invoke(() => { Common.Globals.ShowMessage_Error(usererrormsg); }); 
			}
		}


		public void MainWindow_Closing(object sender, EventArgs e)
		{			
			// Stores whether the window is maximized and which culture is selected, so the next
			// start restores them in the constructor.
			AppSettings.RunsMaximized = WindowState == WindowState.Maximized;

			AppSettings.UILanguage = Common.LanguagesManager.SelectedLanguage.Culture;

			Model.Settings.SaveSettings(AppSettings);
		}



		/// <summary>
		/// Dispatcher.Invoke with an async lambda returns at the first await, and the remaining
		/// steps run on the dispatcher as each task finishes. For a known table, the steps run in
		/// this order: fill details, make the view current, reset its view.
		/// </summary>
		private void SelectedRecord_OnRecordSelected(object sender, EventArgs e)
		{
			var seq = Model.SelectedRecord.SeqNo;
			var serial = Model.SelectedRecord.SerialNumber;
			Dispatcher.Invoke(new Action(async () => {

				// Cleared first, so a selection from an unknown table leaves no record marked as
				// loaded.
				RecordLoaded = false;

				// Each table maps to a view by name: WelteRix to "SolnorixDV", GatorWeld to
				// "GatorDV", SboxWeld to "SboxDV". None and any other value fall back to the
				// empty-named view.
				switch (Model.SelectedRecord.DBTable)
				{
					case Common.DBTable.WelteRix:
						{
							RecordLoaded = true;

							await Task.Run(() => {
								DataViews.Where(dv => dv.DVMName == "SolnorixDV").FirstOrDefault().FillDetails();
							});

						

							await Task.Run(() => { return CurrentDataViewModel = DataViews.Where(dv => dv.DVMName == "SolnorixDV").FirstOrDefault(); });

							await Task.Run(() => {
								DataViews.Where(dv => dv.DVMName == "SolnorixDV").FirstOrDefault().ResetDetailsView();
							});

							break;
						}

					case Common.DBTable.GatorWeld:
						{
							RecordLoaded = true;

							await Task.Run(() => {
								DataViews.Where(dv => dv.DVMName == "GatorDV").FirstOrDefault().FillDetails();
							});

						

							await Task.Run(() => { return CurrentDataViewModel = DataViews.Where(dv => dv.DVMName == "GatorDV").FirstOrDefault(); });

							await Task.Run(() => {
								DataViews.Where(dv => dv.DVMName == "GatorDV").FirstOrDefault().ResetDetailsView();
							});

							break;
						}

					case Common.DBTable.SboxWeld:
						{
							RecordLoaded = true;

							await Task.Run(() => {
								DataViews.Where(dv => dv.DVMName == "SboxDV").FirstOrDefault().FillDetails();
							});


							await Task.Run(() => { return CurrentDataViewModel = DataViews.Where(dv => dv.DVMName == "SboxDV").FirstOrDefault(); });

							await Task.Run(() => {
								DataViews.Where(dv => dv.DVMName == "SboxDV").FirstOrDefault().ResetDetailsView();
							});

							break;
						}

					case Common.DBTable.None:
					default:
						{
							RecordLoaded = false;

							await Task.Run(() => { return CurrentDataViewModel = DataViews.Where(dv => dv.DVMName == "").FirstOrDefault(); });

							break;
						}

				}
			}));


		}



		#endregion



		#region ##### METHODS #####

		/// <summary>
		/// Looks up the argument in DataViews by reference. A view that is not in the list, or
		/// null, sets CurrentDataViewModel to null.
		/// </summary>
		public void ChangeViewModel(Common.IDataViewModel viewModel)
		{
			CurrentDataViewModel = DataViews.FirstOrDefault(vm => vm == viewModel);
		}

		#endregion
	}
}
