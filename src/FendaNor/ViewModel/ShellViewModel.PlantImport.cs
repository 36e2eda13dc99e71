/*
 * Imports the input file's Plant record into the weld database: for the two access-file types it
 * first cleans the serial, owner and unit fields, then stops if the input has columns the database
 * lacks, and inserts the row only when no record exists for that serial.
 */
using FendaNor.Common;
using FendaNor.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FendaNor.ViewModel
{
    partial class ShellViewModel : BaseViewModel, IShellViewModel
    {
        #region Private Methods
        private void _HandlePlant()
        {
            bool Added = false;
            List<string> PlantDb;

            // Exact type comparison, so subclasses of these types skip the cleanup.
            if (_inputFile.GetType() == typeof(Model.AccessDAT) || _inputFile.GetType() == typeof(Model.AccessBIN))
            {
                _inputFile.PlantSetField("SerialNumber", Model.DataValidation.VALIDATE_SolnorixSerial(
                    _inputFile.PlantGetField("SerialNumber").ToString()));

                _inputFile.PlantSetField("PropertyOf", Model.DataValidation.RemoveInvalidChars(_inputFile.PlantGetField("PropertyOf").ToString()));

                _inputFile.PlantSetField("Owner2", Model.DataValidation.RemoveInvalidChars(_inputFile.PlantGetField("Owner2").ToString()));

                // The validator's out flag is discarded, so the returned code is stored whatever
                // the check found.
                _inputFile.PlantSetField("UnitType", Model.DataValidation.VALIDATE_SolnorixUnitCode(
                    _inputFile.PlantGetField("UnitType").ToString(), out bool _discard));
            }

            PlantDb = _inputFile.PlantNames;

            // Every missing column is logged before the throw below, with its type taken from the
            // same position in the input lists.
            foreach (string Entry in PlantDb.Except(_WeldDB.PlantNames))
            {
                Globals.LogError("[DATABASE] Table 'Plant': Need to add column '" + Entry + "' (" + (string)_inputFile.PlantTypes[PlantDb.IndexOf(Entry)] + ")");
                Added = true;
            }

            if (Added)
                throw new Exception("Database structure mismatch.");

            // Uses the serial cleaned above, so the lookup matches the stored form.
            if (!_WeldDB.PlantSelectUnitDetails(_inputFile.PlantGetField("SerialNumber")).HasRows)
            {
                Console.WriteLine("Creating new Plant record <" + _inputFile.PlantGetField("UnitType") + "> " + _inputFile.PlantGetField("SerialNumber"));

                // Existing records are never updated; only absent serials get a row.
                _WeldDB.AddRow("Plant", _inputFile.PlantNames, _inputFile.PlantData, _inputFile.PlantTypes);
            }
        }
        #endregion
    }
}
