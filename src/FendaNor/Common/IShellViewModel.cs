/*
 * Contract for the shell view model. It holds the commands for importing records and for
 * previewing, printing, saving and closing an image, flags for which dialogs are open, and the
 * record, print and calibration data those dialogs bind to. Implementers raise
 * AvailableRecordsChanged and ImageSelected to tell listeners when the record list or the chosen
 * image changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FendaNor.Model;
using GMap.NET.WindowsForms;

namespace FendaNor.Common
{
    public interface IShellViewModel
    {
        #region Properties
        ICommand ImportRecordCommand { get; } 
        ICommand PrintPreviewCommand { get; }
        ICommand PrintImageCommand { get; }
        ICommand SaveImageCommand { get; }
        ICommand ExitImageCommand { get; }

        Settings AppSettings { get; set; }
        bool IsPrintDialogOpen { get; set; }
        bool IsPrintSettingsDialogOpen { get; set; }
        bool IsImageDialogOpen { get; set; }
        bool IsFilterDialogOpen { get; set; }
        bool IsOwnerDetailsDialogOpen { get; set; }
        ObservableCollection<WeldRecordCollection> AvailableRecordCollection { get; set; }
        /// <summary>
        /// Callers cannot set these filter result flags; the implementer supplies them.
        /// </summary>
        bool NoFilterResults { get; }
        bool HasFilterResults { get; }
        GMapControl FilterMap { get; set; }
        /// <summary>
        /// The graph image is exposed as a read-only raw byte array.
        /// </summary>
        byte[] GraphImageByteArray { get; }
        ObservableCollection<PrintOption> PrintOptions { get; set; }
        PrintOption SelectedPrintOption { get; set; }
        CalibrationRecord SelectedCalibrationRecord { get; set; }
        CalibrationDataModel CalibrationFullData { get; set; }
        #endregion

        // [ Events ] =====================================================================
        event EventHandler AvailableRecordsChanged;
        event EventHandler ImageSelected;
    }
}
