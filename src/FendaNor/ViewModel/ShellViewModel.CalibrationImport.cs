/*
 * Cleans up the calibration fields held in _inputFile and stores a full calibration in the
 * Calibration table of _WeldDB, unless a row with the same serial number and calibration date
 * already exists. The serial number and software version are validated first. The owner names and
 * unit type are cleaned next. A missing due date is then filled in before the lookup and insert.
 */
using FendaNor.Common;
using FendaNor.Model;
using GMap.NET;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Windows;
using CsvHelper;
using CsvHelper.Configuration;
using System.Globalization;
using System.IO.Ports;
using System.Data.SQLite;
using MahApps.Metro.Controls;
using System.Windows.Controls;
using Ionic.Zip;
using System.Windows.Forms;
using Binding = System.Windows.Data.Binding;
using Window = System.Windows.Window;

namespace FendaNor.ViewModel
{
    internal partial class ShellViewModel : BaseViewModel, IShellViewModel
    {
        
        private void _HandleCalibration()
        {
            // Both fields are rewritten in place before IsFullCalibration reads them back, so the
            // check sees the validated values.
            _inputFile.CalibrationSetField("SerialNumber", DataValidation.VALIDATE_SolnorixSerial(_inputFile.CalibrationGetField("SerialNumber").ToString()));
            _inputFile.CalibrationSetField("SoftwareVersion", DataValidation.VALIDATE_Firmware(_inputFile.CalibrationGetField("SoftwareVersion").ToString()));

            if (Helpers.IsFullCalibration(_inputFile.CalibrationGetField("SerialNumber"), _inputFile.CalibrationGetField("SoftwareVersion"), _inputFile))
            {
                _inputFile.CalibrationSetField("Owner1", DataValidation.RemoveInvalidChars(_inputFile.CalibrationGetField("Owner1").ToString()));
                _inputFile.CalibrationSetField("Owner2", DataValidation.RemoveInvalidChars(_inputFile.CalibrationGetField("Owner2").ToString()));
                bool unitCodeValid = false;
                _inputFile.CalibrationSetField("UnitType", DataValidation.VALIDATE_SolnorixUnitCode(_inputFile.CalibrationGetField("UnitType").ToString(), out unitCodeValid));

                string CalibrationDone = _inputFile.CalibrationGetField("CalibrationDone").ToString();
                string CalibrationDue  = _inputFile.CalibrationGetField("CalibrationDue").ToString();
                // An empty or "-" due date becomes one year after the done date; for example,
                // 23-05-14 gives 24-05-14. ParseExact throws if CalibrationDone is not in yy-MM-dd
                // form.
                if (CalibrationDue == "" || CalibrationDue == "-")
                {
                    CalibrationDue = DateTime.ParseExact(CalibrationDone, "yy-MM-dd", CultureInfo.InvariantCulture).AddYears(1).ToString("yy-MM-dd", CultureInfo.InvariantCulture);
                    _inputFile.CalibrationSetField("CalibrationDue", CalibrationDue);
                }
                // Serial number plus done date identify a calibration, so importing the same
                // record again adds no second row.
                Dictionary<string, Object> dbWhere = new Dictionary<string, Object>();
                dbWhere.Add("SerialNumber", _inputFile.CalibrationGetField("SerialNumber").ToString());
                dbWhere.Add("CalibrationDone", CalibrationDone);

                if (!_WeldDB.FindRow("Calibration", dbWhere).HasRows)
                {
                    // The names, data and types for the new row all come from _inputFile,
                    // including the fields rewritten above.
                    _WeldDB.AddRow("Calibration", _inputFile.CalibrationNames, 
                        _inputFile.CalibrationData, _inputFile.CalibrationTypes);
                }
            }
        }
    }
}
