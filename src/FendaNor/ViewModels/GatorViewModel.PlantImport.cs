/*
 * Checks that every plant column named in the input file exists in the database's plant columns,
 * and stops the process if any are absent. Otherwise it inserts a new plant row for the file's
 * serial number or merges selected fields into the existing row. On merge, UnitType is filled only
 * when stored empty, and SoftwareVersion is replaced only by a numerically greater value.
 */
using FendaNor.Common;
using FendaNor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNor.ViewModels
{
    public partial class GatorViewModel : BaseViewModel, IGatorViewModel, IWindow
    {
        private void _HandlePlant()
        {
            List<dynamic> dyPlantData;
            Boolean lbMissing = false;
            
            List<String> lslNames = _inputFile.PlantNames;

            foreach (string lsMissing in lslNames.Except(_WeldDb.PlantNames))
            {
                // PlantTypes is read by position in PlantNames, so the two lists must stay
                // parallel.
                String lsPlantType = _inputFile.PlantTypes[lslNames.IndexOf(lsMissing)];
                Console.WriteLine("Table \"Plant\": Need to Add Column \"" + lsMissing + "\" (" + lsPlantType + ")");
                lbMissing = true;
            }

            if (lbMissing)
            {
                Console.WriteLine("Cannot continue");
                // Blocks until a key is pressed, then exits with code 1.
                Console.ReadKey(intercept: true);
                Environment.Exit(1);
            }

            if (!_WeldDb.PlantSelectUnitDetails(_inputFile.SerialNumber).HasRows)
            {
                Console.WriteLine("Creating new Plant Record <" + _inputFile.UnitType + "> <" + _inputFile.SerialNumber + ">");
                _WeldDb.AddRow("Plant", _inputFile.PlantNames, _inputFile.PlantData, _inputFile.PlantTypes);
            }
            else
            {
                dyPlantData = new List<dynamic>(_WeldDb.PlantReadRow());

                List<string> lslMerge = new List<string>();
                List<dynamic> ldyMerge = new List<dynamic>();

                // Nulls are not changed

                if (_inputFile.UnitType != "" && ValnoRen.GetValue(dyPlantData, _WeldDb.PlantNames, "UnitType").ToString() == "")
                {
                    lslMerge.Add("UnitType");
                    ldyMerge.Add(_inputFile.UnitType);
                }

                String dySoftwareVersion = ValnoRen.GetValue(dyPlantData, _WeldDb.PlantNames, "SoftwareVersion").ToString();
                String dyFile = _inputFile.PlantGetField("SoftwareVersion").ToString();

                Double ldFile;
                if (Double.TryParse(ValnoRen.VersionBase(dyFile), out ldFile))
                {
                    Double ldWeldDB;
                    if (!Double.TryParse(ValnoRen.VersionBase(dySoftwareVersion), out ldWeldDB))
                    {
                        // An unparsable stored version counts as lowest, so any parsable file
                        // version, such as 2.1, replaces it.
                        ldWeldDB = -9999.0;
                    }
                    // Strictly greater, so an equal version leaves the row unchanged.
                    if (ldFile > ldWeldDB)
                    {
                        lslMerge.Add("SoftwareVersion");
                        ldyMerge.Add(dyFile);
                    }
                }

                // Merge in any changes

                if (ldyMerge.Count > 0)
                {
                    // SourceFile is written only alongside another changed field, never alone.
                    lslMerge.Add("SourceFile");
                    ldyMerge.Add(System.IO.Path.GetFileName(_sourceFile));

                    // Single quotes in the serial number are doubled so they stay inside the SQL
                    // string literal.
                    _WeldDb.UpdateItems("Plant",
                            lslMerge, ldyMerge,
                            "WHERE SerialNumber = '" + Convert.ToString((object)_inputFile.SerialNumber).Replace("'", "''") + "'");
                }
            }
        }
    }
}
