/*
 * Builds display models for stored weld records of three machine families, and holds the
 * converters and range checks used on raw record bytes and on database text. Each
 * ParseDatabaseData method opens its own SQLite connection and reads the Plant row by serial
 * number, then the weld row by sequence number. It passes each column through the VALIDATE_, Get
 * and Decode helpers and, for .czip sources, lists weld image files from a folder named after the
 * source file. Barcode helpers derive fitting name, size, manufacturer and resistance data from
 * fixed digit positions and draw barcode images with Zen.Barcode. Displayed dates depend on
 * CultureInfo.CurrentCulture, and the class keeps no mutable state.
 */
using FendaNor.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Text.RegularExpressions;

namespace FendaNor.Model
{
    /// <summary>
    /// Static because RemoveInvalidChars is an extension method, which C# allows only in a
    /// non-generic static class. Every member is static, and the only stored data are the read-only
    /// tolerance lookup tables.
    /// </summary>
    public static class DataValidation
    {
        #region Parsing.

        /// <summary>
        /// Returns a SolnorixDataModel filled from the Plant row matching serialNumber and the
        /// WelteRix row matching seqNo. When a query returns no row, the matching fields keep
        /// whatever defaults SolnorixDataModel sets. When it returns several rows, each row
        /// overwrites the previous one, so the last row read wins. Database and conversion
        /// exceptions are not caught here and reach the caller. Unlike the other two parse methods,
        /// no service-date check is made first.
        /// </summary>
        public static SolnorixDataModel ParseDatabaseData_Solnorix(Int32 seqNo, string serialNumber)
        {
            SolnorixDataModel dataModel = new SolnorixDataModel();

            // The connection is opened per call and disposed by the using block, so each parse
            // stands alone and no connection is shared between the three parse methods.
            using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                conn.Open();

                using (var cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = $@"SELECT * FROM Plant WHERE SerialNumber = @serial";
                    // The serial number is bound as a parameter rather than joined into the SQL
                    // text, so any characters in it are matched literally.
                    cmd.Parameters.Add(new SQLiteParameter("@serial", serialNumber));

                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            dataModel.SerialNumber = rdr["SerialNumber"].ToString();
                            dataModel.Owner1 = rdr["PropertyOf"].ToString();
                            dataModel.Owner2 = rdr["Owner2"].ToString();
                            dataModel.UnitVoltage = rdr["Voltage"].ToString();
                        }
                    }

                    // The same command object is reused for the weld query; Reset is called before
                    // the command text is swapped, so the next ExecuteReader runs the weld query
                    // on the same connection.
                    cmd.Reset();
                    cmd.CommandText = $@"SELECT * FROM WelteRix WHERE SEQNO = @seqno";
                    cmd.Parameters.Add(new SQLiteParameter("@seqno", seqNo));

                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            //Get all the data & cast appropriately.
                            dataModel.SourceFile = rdr["SourceFile"].ToString();
                            // Convert.ToInt32 throws on a DBNull or non-numeric WeldNumber, and
                            // that aborts the whole parse. The same holds for every other Convert
                            // call in this loop.
                            dataModel.WeldNumber = Convert.ToInt32(rdr["WeldNumber"]);
                            rdr["WeldDateTime"].ToString();
                            string tempWeldDatetime = "";
                            if (rdr["WeldDateTime"] != null)
                            { 
                                // The stored text is always parsed with the fixed pattern dd/MM/yy
                                // HH:mm:ss in the invariant culture; only the output format
                                // changes. For ar-SA and fa-IR the "G" pattern is rendered in
                                // en-GB, because formatting in those cultures would use their
                                // non-Gregorian default calendars.
                                if(CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
                                { 
                                    // ParseExact throws FormatException when the text does not
                                    // match the pattern exactly, for example when the seconds
                                    // field is missing, and that ends the parse.
                                    DateTime solnorixWeldBTDateTime = DateTime.ParseExact(rdr["WeldDateTime"].ToString(), "dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    tempWeldDatetime = solnorixWeldBTDateTime.ToString("G", CultureInfo.GetCultureInfo("en-GB")); 
                                }
                                else
                                {
                                    DateTime solnorixWeldBTDateTime = DateTime.ParseExact(rdr["WeldDateTime"].ToString(), "dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    tempWeldDatetime = solnorixWeldBTDateTime.ToString("G",CultureInfo.CurrentCulture);
                                }
                            }
                            else
                            {
                                tempWeldDatetime = "-";
                            }
                            // WeldDateTime holds culture-formatted display text. Later code only
                            // compares it against "-" and parses the raw column again when it
                            // needs a DateTime.
                            dataModel.WeldDateTime = tempWeldDatetime;

                            // VALIDATE_Status maps the numeric text to a translated label. Its
                            // flag is false only for codes outside its table, so a recognised
                            // fault such as a power failure still counts as a valid status.
                            dataModel.Status = VALIDATE_Status(rdr["Status"].ToString(), out bool isWeldStatusValid);
                            dataModel.IsWeldStatusValid = isWeldStatusValid;

                            // Only mode codes 16, 8, 4 and 2 have names; any other value shows the
                            // translated Unknown label.
                            dataModel.WeldMode = VALIDATE_WeldingMode(Convert.ToInt32(rdr["WeldingMode"]));

                            dataModel.Operator = rdr["Operator"].ToString();

                            // Badge type 0 shows the translated None label, 1 and 2 show fixed
                            // names, and any other value shows "-".
                            dataModel.OpBadge = VALIDATE_OperatorBadge(Convert.ToInt32(rdr["OpBadgeType"]));

                            dataModel.Location = rdr["Location"].ToString();

                            dataModel.Latitude = rdr["Latitude"].ToString();
                            dataModel.Longitude = rdr["Longitude"].ToString();
                            // In this method only the text "-" in either coordinate marks GPS as
                            // missing, and both coordinates must be present for a map point.
                            dataModel.HasGPS = (dataModel.Latitude != "-" && dataModel.Longitude != "-") ? true : false;
                            if(dataModel.HasGPS)
                            {
                                // Parsing uses the invariant culture, so the stored text must use
                                // '.' as decimal separator whatever the machine's culture is.
                                dataModel.MapPosition = new GMapPoint(Convert.ToDouble(dataModel.Latitude,CultureInfo.InvariantCulture), Convert.ToDouble(dataModel.Longitude, CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                dataModel.MapPosition = null;
                            }

                            // Helpers.AreCoordinatesValid runs for every record, whether or not
                            // HasGPS is set.
                            dataModel.AreCoordinatesValid = Helpers.AreCoordinatesValid(dataModel.Latitude, dataModel.Longitude);

                            dataModel.JobRef = rdr["JobRef"].ToString();

                            // Only the stored value 1 becomes "Yes"; 0 and every other number
                            // become "No". These texts are untranslated, unlike
                            // VALIDATE_Scraped_Clamped, which builds the same pair from translated
                            // labels for raw records.
                            dataModel.Clamped = (Convert.ToInt32(rdr["Clamped"]) == 1) ? "Yes" : "No";

                            dataModel.Scraped = (Convert.ToInt32(rdr["Scraped"]) == 1) ? "Yes" : "No";

                            // VALIDATE_Temperature returns the stored value unchanged and only
                            // sets the flag, which is false at or beyond ±100.
                            dataModel.AmbientTemp = VALIDATE_Temperature(Convert.ToDouble(rdr["AmbientTemperature"], CultureInfo.InvariantCulture), out bool isTempValid);
                            dataModel.IsTempValid = isTempValid;

                            dataModel.Manufacturer = rdr["Manufacturer"].ToString();

                            // The column is read as an integer first, so any nonzero value marks
                            // the weld as SABUG. That flag later selects the trace list layout,
                            // the fitting name and where the voltage comes from.
                            dataModel.IsSABUGWeld = Convert.ToBoolean(Convert.ToInt32(rdr["IsSABUGWeld"]));

                            dataModel.Barcode = rdr["Barcode"].ToString();
                            // A barcode counts as available unless it is empty or the placeholder
                            // "-". Only then are images and fitting data derived from it, because
                            // GetFitting and GetAdditionalFittingData read fixed digit positions
                            // from the text.
                            dataModel.IsFittingBarcodeAvailable = (dataModel.Barcode != "-" && dataModel.Barcode !="") ? true : false;

                            if (dataModel.IsFittingBarcodeAvailable)
                            {
                                ImageSource barcodeImageUI;
                                System.Drawing.Image barcodeImagePrint;

                                // Produces two renderings of the same barcode: a small ImageSource
                                // for the screen and a larger System.Drawing.Image for printing.
                                GenerateCode25InterleavedBarcode(dataModel.Barcode, out barcodeImageUI, out barcodeImagePrint);

                                dataModel.FittingBarcodeImageUI = barcodeImageUI;
                                dataModel.FittingBarcodeImagePrint = barcodeImagePrint;
                                // GetFitting returns "-" when the barcode has non-digit
                                // characters; for a SABUG weld its name part is always "Ring".
                                dataModel.Fitting = GetFitting(dataModel.Barcode, dataModel.IsSABUGWeld);
                                // GetAdditionalFittingData returns the resistance as text with the
                                // decimal point already in place, for example "14.5", which is
                                // then parsed as an invariant-culture double.
                                dataModel.TargetResistance = Convert.ToDouble(GetAdditionalFittingData(dataModel.Barcode, "TargetResistance"), CultureInfo.InvariantCulture);
                                dataModel.ResistanceTolerance = GetAdditionalFittingData(dataModel.Barcode, "ResistanceTolerance");
                                dataModel.TemperatureCoefficient = GetAdditionalFittingData(dataModel.Barcode, "TemperatureCoefficient");
                            }

                            // TraceDetailsList ends up with four entries in both branches: four
                            // blank placeholders for a SABUG weld, otherwise three decoded trace
                            // codes plus one blank.
                            if (dataModel.IsSABUGWeld)
                            {
                                dataModel.TraceDetailsList.Add(new TraceabilityDetails() { TraceName = "", TraceType = TraceType.None });
                                dataModel.TraceDetailsList.Add(new TraceabilityDetails() { TraceName = "", TraceType = TraceType.None });
                                dataModel.TraceDetailsList.Add(new TraceabilityDetails() { TraceName = "", TraceType = TraceType.None });
                                dataModel.TraceDetailsList.Add(new TraceabilityDetails() { TraceName = "", TraceType = TraceType.None });
                            }
                            else
                            { 
                                // GetTraceabilityDetails classifies each trace code by length. An
                                // unrecognised length yields a None entry marked invalid with
                                // barcode "-", not an exception.
                                dataModel.Trace1 = rdr["Trace1"].ToString();
                                dataModel.TraceDetailsList.Add(GetTraceabilityDetails(dataModel.Trace1, "Traceability 1"));

                                dataModel.Trace2 = rdr["Trace2"].ToString();
                                dataModel.TraceDetailsList.Add(GetTraceabilityDetails(dataModel.Trace2, "Traceability 2"));

                                dataModel.Trace3 = rdr["Trace3"].ToString();
                                dataModel.TraceDetailsList.Add(GetTraceabilityDetails(dataModel.Trace3, "Traceability 3"));

                                // The fourth slot is a blank placeholder, bringing the list to
                                // four entries as in the SABUG branch.
                                dataModel.TraceDetailsList.Add(new TraceabilityDetails() { TraceName = "", TraceType = TraceType.None });
                            }

                            // Resistance is rounded to three decimals and flagged valid only
                            // strictly between 0 and 200. The rounded value is stored even when
                            // the flag is false.
                            dataModel.Resistance = VALIDATE_Resistance(Convert.ToDouble(rdr["FittingResistance"], CultureInfo.InvariantCulture), out bool isResistanceValid);
                            dataModel.IsResistanceValid = isResistanceValid;

                            // Energy is rounded to two decimals and flagged valid only strictly
                            // between 0 and 15000.
                            dataModel.Energy = VALIDATE_Energy(Convert.ToDouble(rdr["WeldEnergy"], CultureInfo.InvariantCulture), out bool isEnergyValid); 
                            dataModel.IsEnergyValid = isEnergyValid;
                            bool isVoltageValid;
                            //If SABUG Weld then we don't calculate voltage from the weld record. We gather the separate SABUG volts into the dataModel.SABUGVoltages string.
                            if (dataModel.IsSABUGWeld)
                            {
                                // The SABUG voltages are stored as the text already held in the
                                // column. The voltage flag is forced to true because no single
                                // weld voltage is checked.
                                dataModel.SABUGVoltages = rdr["SABUGVoltages"].ToString();
                                isVoltageValid = true;
                            }
                            else
                            {
                                // Voltage is stored unchanged and flagged valid only strictly
                                // between 0 and 100.
                                dataModel.Voltage = VALIDATE_Voltage(Convert.ToDouble(rdr["WeldVoltage"], CultureInfo.InvariantCulture), out isVoltageValid);
                            }
                            dataModel.IsVoltageValid = isVoltageValid;

                            dataModel.WeldingTime = Convert.ToInt32(rdr["RequestedTime"]);

                            // VALIDATE_Duration returns 0 for any value outside the given range,
                            // so a stored actual time of 2 or of 10000 both show as 0. The
                            // requested time and cooling time are stored without any range check.
                            dataModel.ActualWeldingTime = VALIDATE_Duration(Convert.ToInt32(rdr["ActualTime"]), 3, 9999);

                            dataModel.CoolingTime = Convert.ToInt32(rdr["CoolingTime"]);

                            dataModel.ActualCoolingTime = VALIDATE_Duration(Convert.ToInt32(rdr["TimeCooled"]), 3, 99999); //Value is presented as up to 99999 on FUSWeld when unit is first powered up prior to any welding

                            List<double> recordedSupplyVolts = new List<double>();
                            foreach (string rdrval in rdr["Supply"].ToString().Split(',').ToArray())
                            { 
                                recordedSupplyVolts.Add(Convert.ToDouble(rdrval, CultureInfo.InvariantCulture));
                            }
                            dataModel.RecordedSupplyVolts = recordedSupplyVolts;

                            List<double> recordedOutputVolts = new List<double>();
                            foreach (string rdrval in rdr["Volts"].ToString().Split(',').ToArray())
                            {
                                // Output volts and amps are stored in hundredths and divided by
                                // 100 here, so a stored item 3950 becomes 39.5.
                                recordedOutputVolts.Add((Convert.ToDouble(rdrval, CultureInfo.InvariantCulture)/100));
                            }
                            dataModel.RecordedOutputVolts = recordedOutputVolts;

                            List<double> recordedOutputCurrent = new List<double>();
                            foreach (string rdrval in rdr["Amps"].ToString().Split(',').ToArray())
                            {
                                recordedOutputCurrent.Add((Convert.ToDouble(rdrval, CultureInfo.InvariantCulture)/100));
                            }
                            dataModel.RecordedOutputCurrent = recordedOutputCurrent;

                            dataModel.FirmwareVersion = rdr["SoftwareVersion"].ToString();

                            rdr["CalibrationDue"].ToString();
                            string tempCaliDoneDate;
                            string tempCaliDueDate;

                            // Calibration dates are stored as yy-MM-dd, and an empty column
                            // becomes "-". The same en-GB substitution as for the weld date
                            // applies, here with the short "d" pattern.
                            if (rdr["CalibrationDone"].ToString() != "")
                            { 
                                if(CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
                                {
                                    DateTime solnorixWeldBTDateTime = DateTime.ParseExact(rdr["CalibrationDone"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    tempCaliDoneDate = solnorixWeldBTDateTime.ToString("d", CultureInfo.GetCultureInfo("en-GB"));
                                }
                                else
                                { 
                                    DateTime solnorixWeldBTDateTime = DateTime.ParseExact(rdr["CalibrationDone"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    tempCaliDoneDate = solnorixWeldBTDateTime.ToString("d", CultureInfo.CurrentCulture);
                                }
                            }
                            else
                            {
                                tempCaliDoneDate = "-";
                            }

                            // The due date follows the same rules. Its raw column is parsed again
                            // below for the expiry comparison, because the formatted text depends
                            // on culture.
                            if (rdr["CalibrationDue"].ToString() != "")
                            { 
                                if(CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
                                { 
                                    DateTime solnorixWeldBTDateTime = DateTime.ParseExact(rdr["CalibrationDue"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    tempCaliDueDate = solnorixWeldBTDateTime.ToString("d", CultureInfo.GetCultureInfo("en-GB"));
                                }
                                else
                                { 
                                    DateTime solnorixWeldBTDateTime = DateTime.ParseExact(rdr["CalibrationDue"].ToString(), "yy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
                                    tempCaliDueDate = solnorixWeldBTDateTime.ToString("d", CultureInfo.CurrentCulture);
                                }
                            }
                            else
                            {
                                tempCaliDueDate = "-";
                            }

                            dataModel.CalibrationDoneDate = tempCaliDoneDate;
                            dataModel.CalibrationDueDate = tempCaliDueDate;

                            dataModel.IsCalibrationExpired = true; //Initialise to expired as default. Only change it to false if the calcs reveal its valid.

                            // Expiry is only computed when both the weld time and the due date are
                            // present; otherwise the flag stays true.
                            if(dataModel.WeldDateTime != "-" && dataModel.CalibrationDueDate != "-")
                            {
                                DateTime weldDateTime = DateTime.ParseExact(rdr["WeldDateTime"].ToString(), "dd/MM/yy HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture);
                                DateTime caliDueDate = DateTime.ParseExact(rdr["CalibrationDue"].ToString(), "yy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
                                // The due date parses to midnight at the start of its day, so a
                                // weld made later on the due day itself already counts as expired.
                                // For example, a weld at 09:00 on the due day is later than 00:00
                                // and sets the flag.
                                dataModel.IsCalibrationExpired = (weldDateTime > caliDueDate) ? true : false;
                            }
                        }

                        // The image lookup runs after the row loop, so it uses the SourceFile of
                        // the last row read.
                        List<string> weldimages = null;
                        //Get the weld images from the CZip if its a CZip file. Access files is a DB only import, not CZIP and there would be no images. Also note, when the weld is exported, the last image record is a NULL to allow for an empty image cell. We need to strip it off in here.
                        if (Path.GetExtension(dataModel.SourceFile).ToLower() == ".czip")
                        {
                            // Images are looked up in a folder under Globals.MOBILE_IMPORT_FOLDER
                            // named after the source file without its extension. Records from any
                            // other file type get no image list.
                            var czipCopyFolder = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, Path.GetFileNameWithoutExtension(dataModel.SourceFile));
                            if (Directory.Exists(czipCopyFolder))
                            {
                                string[] imgExtensions = { ".jpg", ".png" };
                                // The path is lowercased before the extension check, so ".JPG" and
                                // ".Png" files are included while other extensions such as ".jpeg"
                                // are not.
                                weldimages = Directory.GetFiles(czipCopyFolder).Where(imagefile => imgExtensions.Any(imagefile.ToLower().EndsWith) == true).ToList();

                                // When the folder holds no matching images, WeldImagesList is left
                                // as the model initialised it.
                                if (weldimages != null && weldimages.Count > 0)
                                {
                                    // OrderBy on a bool puts false before true, so files whose
                                    // path contains "_FinalLocation" move to the end. The rest are
                                    // ordered by full path with the default string comparer.
                                    weldimages = new List<string>(weldimages.OrderBy(o => o.Contains("_FinalLocation")).ThenBy(o => o));

                                    //Add the images in. - handle the end null we have to make sure the last element is null to ensure rogue images dont appear on page 7.
                                    if (weldimages.Count >= 4)
                                    {
                                        // Lists of four or more images are padded to an even
                                        // count. Five images become six entries with a trailing
                                        // null, while four or six stay as they are.
                                        if ((weldimages.Count % 2) != 0) //If ODD
                                        {
                                            weldimages.Add(null); //Add a null element to the end
                                        }
                                        dataModel.WeldImagesList = new ObservableCollection<string>(weldimages.ToList());
                                    }
                                    else
                                    {
                                        // One to three images are used as found, without padding.
                                        dataModel.WeldImagesList = new ObservableCollection<string>(weldimages.ToList());
                                    }
                                }
                            }
                            else
                            {
                                // A missing folder sets the list to null explicitly.
                                dataModel.WeldImagesList = null;
                            }
                        }
                        else
                        {
                            dataModel.WeldImagesList = null;
                        }
                    }
                }
            }
            return dataModel;
        }

        /// <summary>
        /// Builds a GatorDataModel from the Plant row for serialNumber and the GatorWeld row for
        /// seqNo, using the same two-query pattern as the Solnorix parse. There is no barcode,
        /// trace or range validation, and most numeric columns are copied with Convert.ToSingle or
        /// Convert.ToBoolean. The image list is built after the connection is closed.
        /// </summary>
        public static GatorDataModel ParseDatabaseData_Gator(Int32 seqNo, string serialNumber)
        {
            // Helpers.CheckFELServiceDate is called with the GatorWeld table and the sequence
            // number before this method opens its own connection or reads any data.
            Helpers.CheckFELServiceDate(DBTable.GatorWeld, seqNo);
            GatorDataModel gatorDataModel = new GatorDataModel();

            using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                conn.Open();

                using (var cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = $@"SELECT * FROM Plant WHERE SerialNumber = @serial";
                    cmd.Parameters.Add(new SQLiteParameter("@serial", serialNumber));

                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            //Get Machine Details for Hybrid Export
                            gatorDataModel.SerialNumber = rdr["SerialNumber"].ToString();
                            // Plant data for this family includes the plant number and the
                            // PropertyOf owner; Owner2 is not read here.
                            gatorDataModel.PlantNumber = rdr["PlantNumber"].ToString();
                            gatorDataModel.PropertyOf = rdr["PropertyOf"].ToString();
                            // The plant voltage is converted to an int here, whereas the Solnorix
                            // path keeps it as text.
                            gatorDataModel.Voltage = Convert.ToInt32(rdr["Voltage"]);
                        }
                    }

                    cmd.Reset();
                    cmd.CommandText = $@"SELECT * FROM GatorWeld WHERE SEQNO = @seqno";
                    cmd.Parameters.Add(new SQLiteParameter("@seqno", seqNo));

                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            //Get all the data & cast appropriately.
                            gatorDataModel.SourceFile = rdr["SourceFile"].ToString();
                            gatorDataModel.Weather = rdr["Weather"].ToString();
                            gatorDataModel.Ground = rdr["Ground"].ToString();
                            gatorDataModel.Earth= rdr["Earth"].ToString();
                            gatorDataModel.Wind = rdr["Wind"].ToString();
                            gatorDataModel.DigDepth = Convert.ToSingle(rdr["DigDepth"]);
                            gatorDataModel.Altitude = Convert.ToSingle(rdr["Altitude"]);
                            gatorDataModel.SoftwareVersion = rdr["SoftwareVersion"].ToString();
                            string tempDueDate;
                            // A stored "-" is kept. Any other text, including an empty string, is
                            // parsed as yy-MM-dd and falls back to "-" when parsing fails. A
                            // malformed service date therefore never aborts the parse, unlike the
                            // weld date below.
                            if (rdr["ServiceDueDate"].ToString() == "-")
                            {
                                tempDueDate = rdr["ServiceDueDate"].ToString();
                            }
                            else
                            {
                                if (CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
                                {
                                    try
                                    {
                                        tempDueDate = DateTime.ParseExact(rdr["ServiceDueDate"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).ToString("d",CultureInfo.GetCultureInfo("en-GB"));
                                    }
                                    catch
                                    {
                                        tempDueDate = "-";
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        tempDueDate = DateTime.ParseExact(rdr["ServiceDueDate"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture).ToString("d", CultureInfo.CurrentCulture);
                                    }
                                    catch
                                    {
                                        tempDueDate = "-";
                                    }
                                }
                            }
                            gatorDataModel.ServiceDueDate = tempDueDate;
                            // Convert.ToInt32 here and Convert.ToBoolean below take the raw column
                            // object; a numeric value of 0 becomes false and any other number
                            // becomes true.
                            gatorDataModel.ServiceDueJoint = Convert.ToInt32(rdr["ServiceDueJoint"]);
                            gatorDataModel.IsServiceFlagged = Convert.ToBoolean(rdr["ServiceFlag"]);
                            gatorDataModel.PowerFail = Convert.ToBoolean(rdr["PowerFail"]);
                            gatorDataModel.ISOOperator = Convert.ToBoolean(rdr["ISO12176Operator"]);
                            gatorDataModel.ISOTraceability = Convert.ToBoolean(rdr["ISO12176Traceability"]);
                            gatorDataModel.CoilPipe = Convert.ToBoolean(rdr["CoilPipe"]);
                            gatorDataModel.AmbTempError = Convert.ToBoolean(rdr["AmbTempError"]);
                            gatorDataModel.IntTempError = Convert.ToBoolean(rdr["IntTempError"]);
                            gatorDataModel.ExtrapolatedData = Convert.ToBoolean(rdr["ExtrapolatedData"]);
                            gatorDataModel.DummyJoint = Convert.ToBoolean(rdr["DummyJoint"]);
                            gatorDataModel.DualPressure = Convert.ToBoolean(rdr["DualPressure"]);
                            gatorDataModel.FinalBeadOK = Convert.ToBoolean(rdr["FinalBeadOK"]);
                            // Target and achieved process values are copied as single-precision
                            // numbers, with no range check or rounding.
                            gatorDataModel.TargetHeaterTemperature = Convert.ToSingle(rdr["TargetHeaterTemperature"]);
                            gatorDataModel.TargetBeadPressure = Convert.ToSingle(rdr["TargetBeadPressure"]);
                            gatorDataModel.TargetBeadDistance = Convert.ToSingle(rdr["TargetBeadDistance"]);
                            gatorDataModel.TargetBeadPIT = Convert.ToSingle(rdr["TargetBeadPIT"]);
                            gatorDataModel.TargetBeadTime = Convert.ToSingle(rdr["TargetBeadTime"]);
                            gatorDataModel.TargetExpansionTime = Convert.ToSingle(rdr["TargetExpansionTime"]);
                            gatorDataModel.TargetExpansionDistance = Convert.ToSingle(rdr["TargetExpansionDistance"]);
                            gatorDataModel.TargetSoakTime = Convert.ToSingle(rdr["TargetSoakTime"]);
                            gatorDataModel.TargetSoakPressure = Convert.ToSingle(rdr["TargetSoakPressure"]);
                            gatorDataModel.TargetFusionPIT = Convert.ToSingle(rdr["TargetFusionPIT"]);
                            gatorDataModel.TargetFusionTime = Convert.ToSingle(rdr["TargetFusionTime"]);
                            gatorDataModel.TargetFusionPressure = Convert.ToSingle(rdr["TargetFusionPressure"]);
                            gatorDataModel.TargetCoolTime = Convert.ToSingle(rdr["TargetCoolTime"]);
                            gatorDataModel.TargetCoolPressure = Convert.ToSingle(rdr["TargetCoolPressure"]);
                            gatorDataModel.TargetSecondaryCoolTime = Convert.ToSingle(rdr["TargetSecondaryCoolTime"]);
                            gatorDataModel.TargetSecondaryCoolPressure = Convert.ToSingle(rdr["TargetSecondaryCoolPressure"]);
                            gatorDataModel.TargetDwellTime = Convert.ToSingle(rdr["TargetDwellTime"]);
                            gatorDataModel.AchievedHeaterTemperature = Convert.ToSingle(rdr["AchievedHeaterTemperature"]);
                            gatorDataModel.AchievedBeadPressure = Convert.ToSingle(rdr["AchievedBeadPressure"]);
                            gatorDataModel.AchievedBeadDistance = Convert.ToSingle(rdr["AchievedBeadDistance"]);
                            gatorDataModel.AchievedBeadPIT = Convert.ToSingle(rdr["AchievedBeadPIT"]);
                            gatorDataModel.AchievedBeadTime = Convert.ToSingle(rdr["AchievedBeadTime"]);
                            gatorDataModel.AchievedExpansionTime = Convert.ToSingle(rdr["AchievedExpansionTime"]);
                            gatorDataModel.AchievedExpansionDistance = Convert.ToSingle(rdr["AchievedExpansionDistance"]);
                            gatorDataModel.AchievedSoakTime = Convert.ToSingle(rdr["AchievedSoakTime"]);
                            gatorDataModel.AchievedSoakPressure = Convert.ToSingle(rdr["AchievedSoakPressure"]);
                            gatorDataModel.AchievedFusionPIT = Convert.ToSingle(rdr["AchievedFusionPIT"]);
                            gatorDataModel.AchievedFusionTime = Convert.ToSingle(rdr["AchievedFusionTime"]);
                            gatorDataModel.AchievedFusionPressure = Convert.ToSingle(rdr["AchievedFusionPressure"]);
                            gatorDataModel.AchievedCoolTime = Convert.ToSingle(rdr["AchievedCoolTime"]);
                            gatorDataModel.AchievedCoolPressure = Convert.ToSingle(rdr["AchievedCoolPressure"]);
                            gatorDataModel.AchievedSecondaryCoolTime = Convert.ToSingle(rdr["AchievedSecondaryCoolTime"]);
                            gatorDataModel.AchievedSecondaryCoolPressure = Convert.ToSingle(rdr["AchievedSecondaryCoolPressure"]);
                            gatorDataModel.AchievedDwellTime = Convert.ToSingle(rdr["AchievedDwellTime"]);
                            gatorDataModel.DynamicDrag = Convert.ToSingle(rdr["DynamicDrag"]);
                            gatorDataModel.PeakDrag = Convert.ToSingle(rdr["PeakDrag"]);
                            gatorDataModel.AmbientTemp = Convert.ToSingle(rdr["AmbientTemp"]);
                            gatorDataModel.InternalTemp = Convert.ToSingle(rdr["InternalTemp"]);
                            gatorDataModel.HeaterTolerance = Convert.ToInt32(rdr["HeaterTolerance"]);
                            gatorDataModel.Pipe1Material = rdr["Pipe1Material"].ToString();
                            gatorDataModel.Pipe1Colour = rdr["Pipe1Colour"].ToString();
                            // Annoying old data check.
                            gatorDataModel.Pipe1Component = _fieldFormat(rdr["Pipe1Component"].ToString());
                            // Pipe lengths are numeric, while diameter and SDR are kept as text
                            // from the Actual columns.
                            gatorDataModel.Pipe1Length = Convert.ToSingle(rdr["Pipe1Length"]);
                            gatorDataModel.Pipe1Diameter = rdr["Pipe1ActualDiameter"].ToString();
                            gatorDataModel.Pipe1SDR = rdr["Pipe1ActualSDR"].ToString();
                            gatorDataModel.Pipe1Batch = rdr["Pipe1Batch"].ToString();
                            gatorDataModel.Pipe2Material = rdr["Pipe2Material"].ToString();
                            gatorDataModel.Pipe2Colour = rdr["Pipe2Colour"].ToString();
                            // Annoying old data check.
                            gatorDataModel.Pipe2Component = _fieldFormat(rdr["Pipe2Component"].ToString());
                            gatorDataModel.Pipe2Length = Convert.ToSingle(rdr["Pipe2Length"]);
                            gatorDataModel.Pipe2Diameter = rdr["Pipe2ActualDiameter"].ToString();
                            gatorDataModel.Pipe2SDR = rdr["Pipe2ActualSDR"].ToString();
                            gatorDataModel.Pipe2Batch = rdr["Pipe2Batch"].ToString();
                            // Annoying old data check.
                            gatorDataModel.ChassisType = _fieldFormat(rdr["ChassisType"].ToString());
                            // Annoying old data check.
                            gatorDataModel.WeldingStandard = _fieldFormat(rdr["WeldingStandard"].ToString());
                            // Annoying old data check.
                            gatorDataModel.Operator = _fieldFormat(rdr["Operator"].ToString());
                            // Annoying old data check.
                            gatorDataModel.Location = _fieldFormat(rdr["Location"].ToString());
                            // Annoying old data check.
                            gatorDataModel.Optional1 = _fieldFormat(rdr["Optional1"].ToString());
                            // Annoying old data check.
                            gatorDataModel.Optional2 = _fieldFormat(rdr["Optional2"].ToString());
                            // Annoying old data check.
                            gatorDataModel.Optional3 = _fieldFormat(rdr["Optional3"].ToString());
                            // Annoying old data check.
                            gatorDataModel.Project = _fieldFormat(rdr["Project"].ToString());
                            // Annoying old data check.
                            gatorDataModel.ProjectJointNumber = _fieldFormat(rdr["ProjectJointNumber"].ToString());
                            gatorDataModel.WeldNumber = Convert.ToInt32(rdr["WeldNumber"]);
                            // JointStatus for this family is the stored text after _fieldFormat,
                            // not a code mapped through a status table.
                            gatorDataModel.JointStatus = _fieldFormat(rdr["JointStatus"].ToString());
                            gatorDataModel.JointStatus.ToCharArray();
                            rdr["WeldDateTime"].ToString();
                            string tempWeldDatetime = "";
                            if (rdr["WeldDateTime"] != null)
                            {
                                // The weld time uses the same fixed pattern and en-GB substitution
                                // as in the Solnorix parse. Text that does not match throws and
                                // ends the parse.
                                if (CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
                                {
                                    DateTime gatorWeldBTDateTime = DateTime.ParseExact(rdr["WeldDateTime"].ToString(), "dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    tempWeldDatetime = gatorWeldBTDateTime.ToString("G",CultureInfo.GetCultureInfo("en-GB"));
                                }
                                else
                                {
                                    DateTime gatorWeldBTDateTime = DateTime.ParseExact(rdr["WeldDateTime"].ToString(), "dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    tempWeldDatetime = gatorWeldBTDateTime.ToString("G",CultureInfo.CurrentCulture);
                                }
                            }
                            else
                            {
                                tempWeldDatetime = "-";
                            }
                            gatorDataModel.WeldDateTime = tempWeldDatetime;
                            // Latitude and longitude pass through _fieldFormat, so an empty column
                            // becomes "-" before the GPS test.
                            gatorDataModel.Latitude = _fieldFormat(rdr["Latitude"].ToString());

                            gatorDataModel.Longitude = _fieldFormat(rdr["Longitude"].ToString());

                            // Here both "-" and an empty string mark a coordinate as missing.
                            gatorDataModel.HasGPS = (gatorDataModel.Latitude != "-" && gatorDataModel.Longitude != "-" && gatorDataModel.Latitude != "" && gatorDataModel.Longitude != "") ? true : false;
                            if(gatorDataModel.HasGPS)
                            {
                                gatorDataModel.MapPosition = new GMapPoint(Convert.ToDouble(gatorDataModel.Latitude,CultureInfo.InvariantCulture), Convert.ToDouble(gatorDataModel.Longitude, CultureInfo.InvariantCulture));
                            } else
                                gatorDataModel.MapPosition = null;

                            gatorDataModel.AreCoordinatesValid = Helpers.AreCoordinatesValid(gatorDataModel.Latitude, gatorDataModel.Longitude);

                            //If it has gps, this function takes whether or not the GPS has been updated
                            if (gatorDataModel.HasGPS)
                            {
                                // HasUpdatedGPS is only queried for records with GPS; for other
                                // records it keeps its default.
                                gatorDataModel.HasUpdatedGPS = AccessGPS.UpdatedGPSCheck(seqNo);
                            }
                        }
                    }                                       
                }
            }

            // This runs after the connection is disposed, because it only touches the file system.
            List < string > weldimages = null;
            //Get the weld images from the CZip if its a CZip file. Access files is a DB only import, not CZIP and there would be no images. Also note, when the weld is exported, the last image record is a NULL to allow for an empty image cell. We need to strip it off in here.
            if (Path.GetExtension(gatorDataModel.SourceFile).ToLower() == ".czip")
            {

                // Unlike the other two parse methods, this one looks in
                // Globals.DB_RECORD_IMAGES_FOLDER.
                var czipCopyFolder = Path.Combine(Globals.DB_RECORD_IMAGES_FOLDER, Path.GetFileNameWithoutExtension(gatorDataModel.SourceFile));
                if (Directory.Exists(czipCopyFolder))
                {
                    string[] imgExtensions = { ".jpg", ".png" };
                    weldimages = Directory.GetFiles(czipCopyFolder).Where(imagefile => imgExtensions.Any(imagefile.ToLower().EndsWith) == true).ToList();

                    if (weldimages != null && weldimages.Count > 0)
                    {
                        weldimages = new List<string>(weldimages.OrderBy(o => o.Contains("_FinalLocation")).ThenBy(o => o));

                        //Add the images in. - handle the end null we have to make sure the last element is null to ensure rogue images dont appear on page 7.
                        if (weldimages.Count >= 4)
                        {
                            if ((weldimages.Count % 2) != 0) //If ODD
                            {
                                weldimages.Add(null); //Add a null element to the end
                            }
                            gatorDataModel.WeldImagesList = new ObservableCollection<string>(weldimages.ToList());
                        }
                        else
                        {
                            gatorDataModel.WeldImagesList = new ObservableCollection<string>(weldimages.ToList());
                        }
                    }
                    else
                    {
                        // Here a folder with no matching images sets the list to null, whereas the
                        // other two parse methods leave it untouched in that case.
                        gatorDataModel.WeldImagesList = null;
                    }
                }
                else
                {
                    gatorDataModel.WeldImagesList = null;
                }
            }
            return gatorDataModel;
        }

        /// <summary>
        /// Builds an SboxDataModel from the Plant row for serialNumber and the SboxWeld row for
        /// seqNo. Status, fitting type, resistance, energy and voltage go through the VALIDATE_RDF_
        /// helpers. The manufacturer is derived from the barcode digits, and four sample series are
        /// parsed from comma-separated text without scaling.
        /// </summary>
        public static SboxDataModel ParseDatabaseData_Sbox(Int32 seqNo, string serialNumber)
        {
            // As in the Gator parse, Helpers.CheckFELServiceDate runs first, here for the SboxWeld
            // table.
            Helpers.CheckFELServiceDate(DBTable.SboxWeld, seqNo);
            SboxDataModel sboxDataModel = new SboxDataModel();
            using (SQLiteConnection conn = new SQLiteConnection(Globals.SQL_CONNECTION_STRING))
            {
                conn.Open();

                using (var cmd = new SQLiteCommand(conn))
                {
                    cmd.CommandText = $@"SELECT * FROM Plant WHERE SerialNumber = @serial";
                    cmd.Parameters.Add(new SQLiteParameter("@serial", serialNumber));
                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            //Get Machine Details for Hybrid Export
                            sboxDataModel.SerialNumber = rdr["SerialNumber"].ToString();
                            sboxDataModel.Owner1 = rdr["PropertyOf"].ToString();
                            sboxDataModel.Owner2 = rdr["Owner2"].ToString();
                        }
                    }

                    cmd.Reset();
                    cmd.CommandText = $@"SELECT * FROM SboxWeld WHERE SEQNO = @seqNo";
                    cmd.Parameters.Add(new SQLiteParameter("@seqNo", seqNo));
                    using (var rdr = cmd.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            //Get all the data & cast appropriately.
                            sboxDataModel.SourceFile = rdr["SourceFile"].ToString();
                            sboxDataModel.WeldNumber = Convert.ToInt32(rdr["WeldNumber"]);
                            rdr["WeldDateTime"].ToString();
                            string tempWeldDatetime = "";
                            if (rdr["WeldDateTime"] != null)
                            {
                                if (CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
                                {
                                    DateTime rdfWeldBTDateTime = DateTime.ParseExact(rdr["WeldDateTime"].ToString(), "dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    tempWeldDatetime = rdfWeldBTDateTime.ToString("G",CultureInfo.GetCultureInfo("en-GB"));
                                }
                                else
                                {
                                    DateTime rdfWeldBTDateTime = DateTime.ParseExact(rdr["WeldDateTime"].ToString(), "dd/MM/yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    tempWeldDatetime = rdfWeldBTDateTime.ToString("G", CultureInfo.CurrentCulture);
                                }
                            }
                            else
                            {
                                tempWeldDatetime = "-";
                            }
                            sboxDataModel.WeldDateTime = tempWeldDatetime;

                            // JointStatus is an integer code mapped by VALIDATE_RDF_Status. Codes
                            // outside 0 to 11 give an empty status text, and there is no validity
                            // flag.
                            sboxDataModel.Status = VALIDATE_RDF_Status(Convert.ToInt32(rdr["JointStatus"]));
                            sboxDataModel.Operator = rdr["Operator"].ToString();
                            sboxDataModel.Location = rdr["Location"].ToString();
                            sboxDataModel.Latitude = rdr["Latitude"].ToString();
                            sboxDataModel.Longitude = rdr["Longitude"].ToString();
                            // As in the Gator parse, both "-" and an empty string mark a
                            // coordinate as missing.
                            sboxDataModel.HasGPS = (sboxDataModel.Latitude != "-" && sboxDataModel.Longitude != "-" && sboxDataModel.Latitude != "" && sboxDataModel.Longitude != "") ? true : false;
                            if(sboxDataModel.HasGPS)
                            {
                                sboxDataModel.MapPosition = new GMapPoint(Convert.ToDouble(sboxDataModel.Latitude, CultureInfo.InvariantCulture), Convert.ToDouble(sboxDataModel.Longitude, CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                sboxDataModel.MapPosition = null;
                            }

                            sboxDataModel.AreCoordinatesValid = Helpers.AreCoordinatesValid(sboxDataModel.Latitude, sboxDataModel.Longitude);

                            // Clamped and Scraped are not read from the row for this family and
                            // always show "Yes".
                            sboxDataModel.Clamped = "Yes";

                            sboxDataModel.Scraped = "Yes";

                            // The ambient temperature goes through the double-based
                            // VALIDATE_Temperature without rounding, not through
                            // VALIDATE_RDF_Temperature.
                            sboxDataModel.AmbientTemp = VALIDATE_Temperature(Convert.ToDouble(rdr["AmbientTemp"], CultureInfo.InvariantCulture), out bool isTempValid);
                            sboxDataModel.IsTempValid = isTempValid;
                            // VALIDATE_RDF_Barcode replaces a rejected or empty barcode with "-"
                            // and reports availability through its out flag.
                            sboxDataModel.Barcode = VALIDATE_RDF_Barcode(rdr["BarcodeString"].ToString(), out bool isfittingBarcodeAvailable);
                            // The assignment inside the condition stores the flag on the model and
                            // branches on the stored value in one step.
                            if (sboxDataModel.IsFittingBarcodeAvailable = isfittingBarcodeAvailable)
                            {
                                ImageSource barcodeImageUI;
                                System.Drawing.Image barcodeImagePrint;

                                GenerateCode25InterleavedBarcode(sboxDataModel.Barcode, out barcodeImageUI, out barcodeImagePrint);

                                sboxDataModel.FittingBarcodeImageUI = barcodeImageUI;
                                sboxDataModel.FittingBarcodeImagePrint = barcodeImagePrint;
                                // The manufacturer is only derived when a barcode is available;
                                // otherwise the property keeps its default.
                                sboxDataModel.Manufacturer = VALIDATE_RDF_Manufacturer(sboxDataModel.Barcode);
                                sboxDataModel.Fitting = GetFitting(sboxDataModel.Barcode, false);
                                sboxDataModel.TargetResistance = Convert.ToDouble(GetAdditionalFittingData(sboxDataModel.Barcode, "TargetResistance"), CultureInfo.InvariantCulture);
                                sboxDataModel.ResistanceTolerance = GetAdditionalFittingData(sboxDataModel.Barcode, "ResistanceTolerance");
                                sboxDataModel.TemperatureCoefficient = GetAdditionalFittingData(sboxDataModel.Barcode, "TemperatureCoefficient");
                            }

                            // Fitting type codes 0, 1 and 2 have names and any other code gives
                            // Unknown. These codes differ from the welding-mode codes used for
                            // Solnorix records.
                            sboxDataModel.DataMode = VALIDATE_RDF_FittingType(Convert.ToInt32(rdr["FittingType"]));

                            sboxDataModel.FittingBatch = rdr["FittingBatch"].ToString();
                            // The four trace entries are the fitting batch, two component batches
                            // and the optional fitting data, each classified by length. Unlike the
                            // Solnorix layout, no slot is a fixed blank.
                            sboxDataModel.TraceDetailsList.Add(GetTraceabilityDetails(sboxDataModel.FittingBatch, "Fitting Batch"));

                            sboxDataModel.Component1Batch = rdr["Component1Batch"].ToString();
                            sboxDataModel.TraceDetailsList.Add(GetTraceabilityDetails(sboxDataModel.Component1Batch, "Component 1 Batch"));

                            sboxDataModel.Component2Batch = rdr["Component2Batch"].ToString();
                            sboxDataModel.TraceDetailsList.Add(GetTraceabilityDetails(sboxDataModel.Component2Batch, "Component 2 Batch"));
                            //Optional Fitting tracedata
                            sboxDataModel.OptionalFittingData = rdr["OptionalFittingData"].ToString();
                            sboxDataModel.TraceDetailsList.Add(GetTraceabilityDetails(sboxDataModel.OptionalFittingData, "Optional Fitting Data"));

                            // Resistance arrives as a float and is rounded to three decimals away
                            // from zero; it is valid only strictly between 0 and 200.
                            sboxDataModel.ActualResistance = VALIDATE_RDF_Resistance(Convert.ToSingle(rdr["ActualRCoil"], CultureInfo.InvariantCulture), out bool isResistanceValid);
                            sboxDataModel.IsResistanceValid = isResistanceValid;

                            // Energy is returned with three decimals but checked on a two-decimal
                            // copy; see VALIDATE_RDF_Energy.
                            sboxDataModel.ActualEnergy = VALIDATE_RDF_Energy(Convert.ToSingle(rdr["AchievedEnergy"], CultureInfo.InvariantCulture), out bool isEnergyValid);
                            sboxDataModel.IsEnergyValid = isEnergyValid;

                            // One call yields the display text, such as "39.5 V @50Hz", the
                            // rounded numeric voltage, and separate voltage and frequency flags.
                            sboxDataModel.TargetVoltageAndFrequency = VALIDATE_RDF_Voltage(Convert.ToSingle(rdr["TargetVoltage"],CultureInfo.InvariantCulture), Convert.ToSingle(rdr["Frequency"], CultureInfo.InvariantCulture), out double targetVoltage, out bool isVoltageValid, out bool isFreqValid);
                            sboxDataModel.TargetVoltage = targetVoltage;
                            sboxDataModel.IsVoltageValid = isVoltageValid;
                            sboxDataModel.IsFrequencyValid = isFreqValid;

                            // Target and achieved weld and cool times are copied without range
                            // checks, unlike the Solnorix actual times.
                            sboxDataModel.TargetWeldingTime = Convert.ToInt32(rdr["TargetFusionTime"]);
                            sboxDataModel.ActualWeldingTime = Convert.ToInt32(rdr["AchievedFusionTime"]);

                            sboxDataModel.TargetCoolingTime = Convert.ToInt32(rdr["TargetCoolTime"]);
                            sboxDataModel.ActualCoolingTime = Convert.ToInt32(rdr["AchievedCoolTime"]);

                            // Sbox samples are used as stored; unlike the Solnorix path, output
                            // volts and amps are not divided by 100.
                            List<double> recordedSupplyVolts = new List<double>();
                            foreach (string rdrval in rdr["InVolt"].ToString().Split(',').ToArray())
                            {
                                recordedSupplyVolts.Add(Convert.ToDouble(rdrval, CultureInfo.InvariantCulture));
                            }
                            sboxDataModel.RecordedSupplyVolts = recordedSupplyVolts;

                            List<double> recordedOutputVolts = new List<double>();
                            foreach (string rdrval in rdr["OutVolt"].ToString().Split(',').ToArray())
                            {
                                recordedOutputVolts.Add(Convert.ToDouble(rdrval, CultureInfo.InvariantCulture));
                            }
                            sboxDataModel.RecordedOutputVolts = recordedOutputVolts;

                            List<double> recordedOutputCurrent = new List<double>();
                            foreach (string rdrval in rdr["OutAmp"].ToString().Split(',').ToArray())
                            {
                                recordedOutputCurrent.Add(Convert.ToDouble(rdrval, CultureInfo.InvariantCulture));
                            }
                            sboxDataModel.RecordedOutputCurrent = recordedOutputCurrent;

                            // The Time column is a fourth comma-separated series, parsed the same
                            // way and kept as stored.
                            List<double> recordedTime = new List<double>();
                            foreach (string rdrval in rdr["Time"].ToString().Split(',').ToArray())
                            {
                                recordedTime.Add(Convert.ToDouble(rdrval, CultureInfo.InvariantCulture));
                            }
                            sboxDataModel.RecordedTime = recordedTime;

                            sboxDataModel.FirmwareVersion = rdr["SoftwareVersion"].ToString();

                            rdr["ServiceDueDate"].ToString();
                            string tempDueDate;
                            // Null, empty and "-" all give "-". Any other text must match
                            // yy-MM-dd, and a mismatch throws and ends the parse, unlike the
                            // guarded parse in the Gator method.
                            if (rdr["ServiceDueDate"] != null && rdr["ServiceDueDate"].ToString() != "" && rdr["ServiceDueDate"].ToString() != "-")
                            {
                                if (CultureInfo.CurrentCulture.ToString() == "ar-SA" || CultureInfo.CurrentCulture.ToString() == "fa-IR")
                                {
                                    DateTime rdfWeldBTDateTime = DateTime.ParseExact(rdr["ServiceDueDate"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    tempDueDate = rdfWeldBTDateTime.ToString("d",CultureInfo.GetCultureInfo("en-GB"));
                                }
                                else
                                {
                                    DateTime rdfWeldBTDateTime = DateTime.ParseExact(rdr["ServiceDueDate"].ToString(), "yy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                    tempDueDate = rdfWeldBTDateTime.ToString("d",CultureInfo.CurrentCulture);
                                }
                            }
                            else
                            {
                                tempDueDate = "-";
                            }
                            sboxDataModel.ServiceDueDate = tempDueDate;
                            
                            sboxDataModel.ServiceDueJoint = Convert.ToInt32(rdr["ServiceDueJoint"]);
                            // The flag column is converted to an integer first, so any nonzero
                            // stored number sets IsServiceFlagged.
                            sboxDataModel.IsServiceFlagged = Convert.ToBoolean(Convert.ToInt32(rdr["ServiceFlag"]));
                        }
                    }
                }
            }

            List<string> weldimages = null;
            //Get the weld images from the CZip if its a CZip file. Access files is a DB only import, not CZIP and there would be no images. Also note, when the weld is exported, the last image record is a NULL to allow for an empty image cell. We need to strip it off in here.
            if (Path.GetExtension(sboxDataModel.SourceFile).ToLower() == ".czip")
            {
                var czipCopyFolder = Path.Combine(Globals.MOBILE_IMPORT_FOLDER, Path.GetFileNameWithoutExtension(sboxDataModel.SourceFile));
                if (Directory.Exists(czipCopyFolder))
                {
                    string[] imgExtensions = { ".jpg", ".png" };
                    weldimages = Directory.GetFiles(czipCopyFolder).Where(imagefile => imgExtensions.Any(imagefile.ToLower().EndsWith) == true).ToList();

                    // As in the Solnorix parse, a folder without matching images leaves
                    // WeldImagesList untouched.
                    if (weldimages != null && weldimages.Count > 0)
                    {
                        weldimages = new List<string>(weldimages.OrderBy(o => o.Contains("_FinalLocation")).ThenBy(o => o));

                        //Add the images in. - handle the end null we have to make sure the last element is null to ensure rogue images dont appear on page 7.
                        if (weldimages.Count >= 4)
                        {
                            if ((weldimages.Count % 2) != 0) //If ODD
                            {
                                weldimages.Add(null); //Add a null element to the end
                            }
                            sboxDataModel.WeldImagesList = new ObservableCollection<string>(weldimages.ToList());
                        }
                        else
                        {
                            sboxDataModel.WeldImagesList = new ObservableCollection<string>(weldimages.ToList());
                        }
                    }
                }
                else
                {
                    sboxDataModel.WeldImagesList = null;
                }
            }
            else
            {
                sboxDataModel.WeldImagesList = null;
            }
            return sboxDataModel;
        }

        #endregion
        #region Validation Functions   



        /// <summary>
        /// Cleans a serial number with RemoveInvalidChars and keeps at most its first eight
        /// characters. For example, "AB123456789" becomes "AB123456", and empty input becomes "-".
        /// </summary>
        public static string VALIDATE_SolnorixSerial(string serialnumber)
        {
            serialnumber = RemoveInvalidChars(serialnumber);
            //Make sure solnorix serial is max 8 char. Only needed for Solnorix
            if (serialnumber.Length > 8)
            {
                serialnumber = serialnumber.Substring(0, 8);
            }
            return serialnumber;
        }

        /// <summary>
        /// Cleans a unit code and truncates it to nine characters, except that "-" is left as is.
        /// For example, a ten-character code loses its last character before the dictionary lookup.
        /// </summary>
        public static string VALIDATE_SolnorixUnitCode(string unitCode, out bool isUnitCodeValid)
        {
            if (unitCode != "-")
            {
                unitCode = RemoveInvalidChars(unitCode);
                //Make sure solnorix unit code is max 9 char.
                if (unitCode.Length > 9)
                {
                    unitCode = unitCode.Substring(0, 9);
                }
            }

            // The code is valid only when the cleaned text is a key of Helpers.SolnorixUnitCodes.
            // The code is returned either way.
            isUnitCodeValid = (Helpers.SolnorixUnitCodes.ContainsKey(unitCode)) ? true : false;

            return unitCode;
        }

        /// <summary>
        /// Reads the byte at index 35 for clamped and the byte at index 36 for scraped, so the
        /// record must hold at least 37 bytes. Only the value 1 gives the translated Yes; every
        /// other value gives No. The two answers are joined with a slash, for example "Yes/No".
        /// </summary>
        public static string VALIDATE_Scraped_Clamped(byte[] weldRecord)
        {
            string Clamped = (weldRecord[35] == 1) ? LanguagesManager.LabelsProvider.GetLabelTranslation("LYes", "Yes"):LanguagesManager.LabelsProvider.GetLabelTranslation("LNo", "No");
            string Scraped = (weldRecord[36] == 1) ? LanguagesManager.LabelsProvider.GetLabelTranslation("LYes", "Yes"):LanguagesManager.LabelsProvider.GetLabelTranslation("LNo", "No");
            return Clamped + "/" + Scraped;
        }


      
        /// <summary>
        /// Maps the welding-mode code by equality. 16 gives Manual and 8 gives Barcode (both
        /// translated), 4 and 2 give fixed untranslated names, and anything else gives the
        /// translated Unknown label.
        /// </summary>
        public static string VALIDATE_WeldingMode(int modeCode)
        {
            string weldingMode = string.Empty;
            if (modeCode == 16)
            {
                weldingMode = LanguagesManager.LabelsProvider.GetLabelTranslation("LManual", "Manual");
            }
            else if (modeCode == 8)
            {
                weldingMode = LanguagesManager.LabelsProvider.GetLabelTranslation("LBarcode", "Barcode");
            }
            else if (modeCode == 4)
            {
                weldingMode = "FUSAMATIC";
            }
            else if (modeCode == 2)
            {
                weldingMode = "Easi-Grip";
            }
            else
            {
                weldingMode = LanguagesManager.LabelsProvider.GetLabelTranslation("LUnknown", "Unknown");
            }

            return weldingMode;
        }

        /// <summary>
        /// Maps badge codes 0, 1 and 2. The fallback for any other code is the plain "-" rather
        /// than a translated label.
        /// </summary>
        public static string VALIDATE_OperatorBadge(int badgeCode)
        {
            string opBadge = string.Empty;
            if (badgeCode == 0)
            {
                opBadge = LanguagesManager.LabelsProvider.GetLabelTranslation("LNone", "None");
            }
            else if (badgeCode == 1)
            {
                opBadge = "ValnoRen";
            }
            else if (badgeCode == 2)
            {
                opBadge = "ISO12176";
            }
            else
            {
                opBadge = "-";
            }

            return opBadge;
        }

        /// <summary>
        /// A bool allows only two outcomes: false gives the translated None label and true gives
        /// the ISO badge name, so the empty initial value is never returned.
        /// </summary>
        public static string VALIDATE_RDF_OperatorBadge(bool badgeBool)
        {
            string opBadge = string.Empty;
            if (badgeBool == false)
            {
                opBadge = LanguagesManager.LabelsProvider.GetLabelTranslation("LNone", "None");
            }
            else if (badgeBool)
            {
                opBadge = "ISO12176";
            }
            return opBadge;
        }

        /// <summary>
        /// The status is compared as text, so "05" or " 5" do not match "5" and fall into the
        /// invalid branch. The listed codes are 0, 5 to 9, 11, 12, 16, 17 and 127.
        /// </summary>
        public static string VALIDATE_Status(string statusCode, out bool isWeldStatusValid)
        {
            string weldStatus = string.Empty;
            isWeldStatusValid = true;
            switch (statusCode)
            {
                case "0":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldComplete", "Weld Complete");
                    break;
                case "5":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LLowVolt", "Low Voltage");
                    break;
                case "6":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LHighVolt", "High Voltage");
                    break;
                case "7":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LExcessOutputVoltage", "Excess Output Voltage");
                    break;
                case "8":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LFittingDisconnected", "Fitting Disconnected");
                    break;
                case "9":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LLowCurr", "Low Current");
                    break;
                case "11":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LStopBtnPress", "Stop Button Pressed");
                    break;
                case "12":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LStuckButton", "Stuck Button");
                    break;
                case "16":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LStartRelay", "Start Relay");
                    break;
                case "17":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LCurrentSurge", "Current Surge");
                    break;
                case "127":
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LPowerFailed", "Power Failed");
                    break;
                default:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LInvalid", "Invalid");
                    // The validity flag is cleared only here; every listed code, fault codes
                    // included, leaves it true.
                    isWeldStatusValid = false;
                    break;
            }
            return weldStatus;
        }

        /// <summary>
        /// Maps the integer joint status codes 0 to 11. The numbering differs from VALIDATE_Status:
        /// here 1 is high and 2 is low output voltage, while the text-coded table uses 6 for high
        /// and 5 for low.
        /// </summary>
        public static string VALIDATE_RDF_Status(int JointStatusValue)
        {
            string weldStatus = string.Empty;

            switch (JointStatusValue)
            {
                case 0:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LWeldComplete", "Weld Complete");
                    break;
                case 1:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LHighVolt", "High Output Voltage");
                    break;
                case 2:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LLowVolt", "Low Output Voltage");
                    break;
                case 3:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LExcessOutputVoltage", "Excess Output Volts");
                    break;
                case 4:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LHighCurrent", "High Output Current");
                    break;
                case 5:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LLowCurr", "Low Output Current");
                    break;
                case 6:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LExcessOutputCurrent", "Excess Output Current");
                    break;
                case 7:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LStopPressedHeat", "'■' pressed - Heat Phase");
                    break;
                case 8:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LPowerFailHeat", "Power Fail - Heat Phase");
                    break;
                case 9:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LStopPressedCool", "'■' pressed - Cool Phase");
                    break;
                case 10:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LFittingDisconnectedCool", "Disconnected - Cool Phase");
                    break;
                case 11:
                    weldStatus = LanguagesManager.LabelsProvider.GetLabelTranslation("LPowerFailCool", "Power Fail - Cool Phase");
                    break;
                // Unknown codes return an empty string rather than a translated Invalid label.
                default:
                    weldStatus = string.Empty;
                    break;
            }
            return weldStatus;
        }

        /// <summary>
        /// Maps fitting type 0 to a fixed name and 1 and 2 to the translated Manual and Barcode
        /// labels; every other code gives the translated Unknown label.
        /// </summary>
        public static string VALIDATE_RDF_FittingType(int fittingIntCode)
        {
            string fittingtype = string.Empty;

            switch (fittingIntCode)
            {
                case 0:
                    fittingtype = "FUSAMATIC";
                    break;
                case 1:
                    fittingtype = LanguagesManager.LabelsProvider.GetLabelTranslation("LManual", "Manual");
                    break;
                case 2:
                    fittingtype = LanguagesManager.LabelsProvider.GetLabelTranslation("LBarcode", "Barcode");
                    break;
                default:
                    fittingtype = LanguagesManager.LabelsProvider.GetLabelTranslation("LUnknown", "Unknown");
                    break;
            }
            return fittingtype;
        }

        /// <summary>
        /// Reads 24 ASCII bytes from index 101 of a raw record, so the record needs at least 125
        /// bytes. RemoveInvalidChars trims them, cuts at the first NUL and turns an empty result
        /// into "-". The result is kept only if IsAllDigits accepts it; otherwise "-" is returned.
        /// </summary>
        public static string VALIDATE_Barcode(byte[] Rec)
        {
            //Read data from BarCode
            string barcode = RemoveInvalidChars(DecodeString(Rec, 101, 24));

            if (!IsAllDigits(barcode))
            {
                barcode = "-";
            }

            return barcode;
        }

        /// <summary>
        /// IsAllDigits returns true for an empty string, because All over no characters is true, so
        /// the separate empty check is what rejects "". The non-short-circuit &amp; evaluates both
        /// sides, which gives the same result as &amp;&amp;.
        /// </summary>
        public static string VALIDATE_RDF_Barcode(string barcode, out bool isBarcodeAvailable)
        {
            //Read data from BarCode
            if (IsAllDigits(barcode) & barcode != string.Empty)
            {
                isBarcodeAvailable = true;
            }
            else
            {
                barcode = "-";
                isBarcodeAvailable = false;
            }
            return barcode;
        }

        /// <summary>
        /// Takes the firmware version from the bytes at indices 1022 and 1023. When both are 0x00
        /// or both are 0xFF the version counts as absent: the unit firmware text is used if it is
        /// non-empty, else "-", and the out flag is false.
        /// </summary>
        public static string VALIDATE_Firmware(byte[] weldRecord, string weldUnitFirmware, out bool isRecordFWVersionPresent)
        {
            //Firmware Major & Minor Values
            string version = string.Empty;
            byte cFWVerMajor = weldRecord[1022];
            byte cFWVerMinor = weldRecord[1023];
            if ((cFWVerMajor.ToString("X2") == "00" && cFWVerMinor.ToString("X2") == "00") || (cFWVerMajor.ToString("X2") == "FF" && cFWVerMinor.ToString("X2") == "FF"))
            {
                version = "-"; //Return the INI File Version if the weld record has no Version (Val = 0)
                isRecordFWVersionPresent = false;
                if (weldUnitFirmware.Length > 0)
                {
                    version = weldUnitFirmware;
                }
            }
            else
            {
                // Both bytes are printed as two hex digits, and the major part loses its leading
                // zeros. Bytes 0x01 and 0x05 give "v1.05"; bytes 0x12 and 0x30 give "v12.30".
                version = "v" + cFWVerMajor.ToString("X2").TrimStart(new Char[] { '0' }) + "." + cFWVerMinor.ToString("X2");
                isRecordFWVersionPresent = true;
            }
            return version;
        }

        /// <summary>
        /// The pattern is not anchored, so any text containing v or V, optional digits, a dot and
        /// two digits passes. The whole input, not just the match, is then returned with every
        /// capital V lowercased, so "FW V1.05" becomes "FW v1.05". Anything else returns an empty
        /// string.
        /// </summary>
        public static string VALIDATE_Firmware(string version)
        {
            Regex regex = new Regex(@"[vV]\d*\.\d{2}");
            if (regex.IsMatch(version))
            {
                version = version.Replace("V", "v");
                return version;
            }
            return "";

        }
        /// <summary>
        /// key = the right hand Numbers on the fitting, Stardard K then Special K
        /// </summary>
        public static readonly Dictionary<int, string> StandardKToleranceLookup = new Dictionary<int, string>()
        {
            {0, "-" },
            {1, "± 6%" },
            {2, "± 8%" },
            {3, "± 10%" },
            {4, "± 12%" },
            {5, "± 15%" },
            {6, "± 19%" },
            {7, "± 24%" },
            {8, "± 30%" },
            {9, "-" }
        };

        /// <summary>
        /// Tolerance texts for Special K fittings, keyed by the digit at barcode index 17. Every
        /// digit 0 to 9 has an entry, in groups of four, three and three.
        /// </summary>
        public static readonly Dictionary<int, string> SpecialKToleranceLookup = new Dictionary<int, string>()
        {
            {0, "± 7%" },
            {1, "± 7%" },
            {2, "± 7%" },
            {3, "± 7%" },
            {4, "± 12%" },
            {5, "± 12%" },
            {6, "± 12%" },
            {7, "± 20%" },
            {8, "± 20%" },
            {9, "± 20%" },
        };

        /// <summary>
        /// Temperature-coefficient texts for Special K fittings, keyed by the same digit as
        /// SpecialKToleranceLookup. The three ranges repeat within each tolerance group, so keys 1,
        /// 4 and 7 share "0 ≤ 1", and only key 0 has "0".
        /// </summary>
        public static readonly Dictionary<int, string> SpecialKTempCoeffLookup = new Dictionary<int, string>()
        {
            {0, "0" },
            {1, "0 ≤ 1" },
            {2, "1 ≤ 4" },
            {3, "4 ≤ 6" },
            {4, "0 ≤ 1" },
            {5, "1 ≤ 4" },
            {6, "4 ≤ 6" },
            {7, "0 ≤ 1" },
            {8, "1 ≤ 4" },
            {9, "4 ≤ 6" }
        };

        /// <summary>
        /// Derives one fitting value from barcode digit positions. param selects TargetResistance,
        /// ResistanceTolerance or TemperatureCoefficient; any other param returns "". An empty or
        /// "-" barcode returns "" before any position is read. Otherwise the barcode needs at least
        /// 17 characters for the resistance and 18 for the other two, or Substring throws.
        /// </summary>
        public static string GetAdditionalFittingData(string barcode, string param)
        {
            string retVal = "";

            if (barcode.Length == 0 || barcode == "-")
            {
                return retVal;
            }

            bool SpecialK = false;
            int tol = 0;
            // The character at zero-based index 11 sets two things at once: whether the fitting is
            // Special K, and tol, the position where a decimal point goes into the resistance
            // digits (0 means none). Any character other than a digit reaches the default branch
            // and throws ArgumentException.
            String strKCoeff = barcode.Substring(11, 1);//Get the 8th Digit - Resistance Digit 
            switch (strKCoeff)
            {
                case "1":
                case "4":
                    tol = 0;
                    SpecialK = false;
                    break;
                case "2":
                case "5":
                    tol = 2;
                    SpecialK = false;
                    break;
                case "3":
                case "6":
                    tol = 1;
                    SpecialK = false;
                    break;
                case "7":
                case "9":
                    tol = 2;
                    SpecialK = true;
                    break;
                case "8":
                case "0":
                    tol = 1;
                    SpecialK = true;
                    break;
                default:
                    throw new ArgumentException("Bad coefficient value");
            }

            switch (param)
            {
                case "TargetResistance":
                    // The three digits from index 14 form the resistance. With tol 0 they are
                    // returned as they are, so "145" stays "145"; with tol 1 they become "1.45",
                    // and with tol 2 "14.5".
                    String strTargetResistance = barcode.Substring(14, 3); // Get the 10 11 and 12th digit Target Resistance Digits
                    if (tol == 0)
                    {
                        retVal = strTargetResistance;
                        break;
                    }
                    retVal = strTargetResistance.Insert(tol, ".");

                    break;
                case "ResistanceTolerance":
                    // The digit at index 17 keys the tolerance table for the fitting's kind. For
                    // example, digit 3 gives "± 10%" for a standard fitting and "± 7%" for Special
                    // K. A non-digit there makes Convert.ToInt32 throw FormatException.
                    int nTolKey = Convert.ToInt32(barcode.Substring(17, 1)); // 14th Digit is the tolerance.
                    if (!SpecialK)
                    {
                        retVal = StandardKToleranceLookup[nTolKey];
                    }

                    if (SpecialK)
                    {
                        retVal = SpecialKToleranceLookup[nTolKey];
                    }
                    break;
                case "TemperatureCoefficient":
                    // Standard fittings have no temperature coefficient and return "-". Special K
                    // fittings look up the same index-17 digit, so digit 5 gives "1 ≤ 4".
                    if (!SpecialK)
                    {
                        retVal = "-";
                        break;
                    }

                    int nCoefKey = Convert.ToInt32(barcode.Substring(17, 1)); // 14th Digit is the tolerance.
                    retVal = SpecialKTempCoeffLookup[nCoefKey];
                    break;
                default:
                    break;
            }

            return retVal;
        }



        /// <summary>
        /// Based purely on fitting Barcode
        /// </summary>
        public static string VALIDATE_RDF_Manufacturer(string barcode)
        {
            // Derives a manufacturer code from a digit-only barcode; text with other characters
            // returns "-". A first digit of 9 gives two letters from the digit pairs at indices
            // 2–3 and 4–5, which needs 6 characters. A first digit of 0, 3 or 6 gives four letters
            // from the pairs at indices 0–1 through 6–7, which needs 8. Any other first digit, or
            // an empty barcode, returns "-". Pairs "01" and "04" give "AD".
            string manufacturer = "-";
            if (Regex.IsMatch(barcode, @"^[0-9]*$"))
            {
                int first = -1;
                if (!string.IsNullOrEmpty(barcode) && barcode.Length > 0)
                {
                    first = Math.Abs(int.Parse(barcode.Substring(0, 1)));
                }

                if (!string.IsNullOrEmpty(barcode) && barcode.Length > 0 && barcode.Length > 1)
                {
                    Math.Abs(int.Parse(barcode.Substring(1, 1)));
                }

                if (first == 9)
                {
                    char c = GetCharacterWithoutOffset(Math.Abs(int.Parse(barcode.Substring(2, 2))));
                    char c2 = GetCharacterWithoutOffset(Math.Abs(int.Parse(barcode.Substring(4, 2))));
                    manufacturer = CharCombine(c, c2);
                }
                else
                {
                    switch (first)
                    {
                        case 0:
                        case 3:
                        case 6:
                            {
                                char c3 = GetCharacterWithoutOffset(Math.Abs(int.Parse(barcode.Substring(0, 2))));
                                char c4 = GetCharacterWithoutOffset(Math.Abs(int.Parse(barcode.Substring(2, 2))));
                                char c5 = GetCharacterWithoutOffset(Math.Abs(int.Parse(barcode.Substring(4, 2))));
                                char c6 = GetCharacterWithoutOffset(Math.Abs(int.Parse(barcode.Substring(6, 2))));
                                manufacturer = CharCombine(c3, c4, c5, c6);
                                break;
                            }
                    }
                }
            }
            return manufacturer;
        }

        /// <summary>
        /// Subtracts 30 until the number is 30 or less, then adds 64 to get a character code. So 1
        /// gives 'A', 26 gives 'Z', and 45 reduces to 15 and gives 'O'; values 27 to 30 land on the
        /// characters after 'Z'.
        /// </summary>
        private static char GetCharacterWithoutOffset(int letter)
        {
            while (letter > 30)
            {
                letter -= 30;
            }
            return (char)(letter + 64);
        }


        /// <summary>
        /// Builds a string from the four characters in argument order; the two-argument overload
        /// below does the same for two.
        /// </summary>
        public static string CharCombine(char c0, char c1, char c2, char c3)
        {
            return new string(new char[] { c0, c1, c2, c3 });
        }

        public static string CharCombine(char c0, char c1)
        {
            return new string(new char[] { c0, c1 });
        }

        /// <summary>
        /// Builds "name, size" for a digit-only barcode, or "-" when it contains other characters.
        /// The first two digits select a type index i: first digit 9 gives 90 plus the second
        /// digit, 0 gives 0, 3 gives 1, 6 gives 2, and any other first digit leaves i at 0. A
        /// barcode starting "94" with size digits 2, 5, 0 gives the T/Tee label followed by "110mm
        /// x 32mm".
        /// </summary>
        public static string GetFitting(string barcode, bool IsSabugWeld)
        {
            string retVal = string.Empty;

            if (Regex.IsMatch(barcode, @"^[0-9]*$"))
            {
                int i = 0;
                int first = -1;
                if (!string.IsNullOrEmpty(barcode) && barcode.Length > 0)
                {
                    first = Math.Abs(int.Parse(barcode.Substring(0, 1)));
                    while (first >= 10)
                    {
                        first /= 10;
                    }
                }

                int third = -1;
                if (!string.IsNullOrEmpty(barcode) && barcode.Length > 0)
                {
                    if (barcode.Length > 1)
                    {
                        third = Math.Abs(int.Parse(barcode.Substring(1, 1)));
                    }
                    while (third >= 10)
                    {
                        third /= 10;
                    }
                }

                if (first == 9)
                {
                    i = 90 + third;
                }
                else
                {
                    if (first == 0)
                    {
                        i = 0;
                    }
                    else
                    {
                        if (first == 3)
                        {
                            i = 1;
                        }
                        else
                        {
                            if (first == 6)
                            {
                                i = 2;
                            }
                        }
                    }
                }
                retVal = TheFittingName(i, IsSabugWeld, LanguagesManager.LabelsProvider) + ", " + TheFittingSize(i, barcode);
            }
            else
            {
                retVal = "-";
            }
            return retVal;
        }

        /// <summary>
        /// A SABUG weld is always named "Ring", untranslated, whatever the type. Otherwise types 0,
        /// 1, 2 and 90 to 99 each have a translated label, with 96 sharing the Single Socket label
        /// with 2. A type without a case yields an empty name.
        /// </summary>
        private static string TheFittingName(int FittingType, bool IsSABUGWeld, LabelsProvider LabelsProvider)
        {
            string retVal = string.Empty;

            if (IsSABUGWeld)
            {
                retVal = "Ring";
            }
            else
            {
                switch (FittingType)
                {
                    case 0:
                        retVal = LabelsProvider.GetLabelTranslation("LTappingSaddle", "Tapping Saddle");
                        break;
                    case 1:
                        retVal = LabelsProvider.GetLabelTranslation("LMonoCoupler", "Mono Coupler");
                        break;
                    case 96:
                    case 2:
                        retVal = LabelsProvider.GetLabelTranslation("LSingleSocket", "Single Socket");
                        break;
                    case 90:
                        retVal = LabelsProvider.GetLabelTranslation("LFlipFlopBox", "Flip-Flop Box");
                        break;
                    case 91:
                        retVal = LabelsProvider.GetLabelTranslation("LRaytrans", "Raytrans");
                        break;
                    case 92:
                        retVal = LabelsProvider.GetLabelTranslation("LTappingTee", "(TDW) Tapping Tee");
                        break;
                    case 93:
                        retVal = LabelsProvider.GetLabelTranslation("LReduction", "Reduction");
                        break;
                    case 94:
                        retVal = LabelsProvider.GetLabelTranslation("LTTee", "T/Tee");
                        break;
                    case 95:
                        retVal = LabelsProvider.GetLabelTranslation("LCoupler", "Coupler");
                        break;
                    case 97:
                        retVal = LabelsProvider.GetLabelTranslation("LTee", "Tee");
                        break;
                    case 98:
                        retVal = LabelsProvider.GetLabelTranslation("LElbow", "Elbow");
                        break;
                    case 99:
                        retVal = LabelsProvider.GetLabelTranslation("LError", "Error");
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Builds the size text from the digits at indices 8, 9 and 10, combined into a three-digit
        /// number num4; barcodes of 10 characters or fewer leave those digits at -1. There are
        /// three cases. Reductions and tees (types 93 and 94) show two table entries, values below
        /// 800 are millimetres, and 800 or more encode inch sizes.
        /// </summary>
        private static string TheFittingSize(int FittingType, string barcode)
        {
            string retVal = null;

            int num = -1;
            int num2 = -1;
            int num3 = -1;
            if (barcode.Length > 10)
            {
                num = Math.Abs(int.Parse(barcode.Substring(8, 1)));
                while (num >= 10)
                {
                    num /= 10;
                }

                num2 = Math.Abs(int.Parse(barcode.Substring(9, 1)));
                while (num2 >= 10)
                {
                    num2 /= 10;
                }

                num3 = Math.Abs(int.Parse(barcode.Substring(10, 1)));
                while (num3 >= 10)
                {
                    num3 /= 10;
                }
            }

            // Table of 31 sizes, indexed by the quotient and the remainder of num4 divided by 31.
            string[] table = new[]
            {
                "20mm", "25mm", "32mm", "40mm", "50mm", "63mm",
                    "75mm", "90mm", "110mm", "125mm", "140mm", "160mm",
                    "180mm", "200mm", "225mm", "250mm", "315mm", "Error",
                    "Error", "½\" CTS", "1 CTS", "1 ¼\" CTS", "½\" IPS", "¾\" IPS",
                    "1\" IPS", "1 ¼\" IPS", "2\" IPS", "3\" IPS", "4\" IPS", "6\" IPS",
                    "8\" IPS"
            };

            int num4 = num * 100 + num2 * 10 + num3;

            if (FittingType == 93 || FittingType == 94)
            {
                // The quotient picks the first size and the remainder the second. For num4 250,
                // 250 / 31 is 8 ("110mm") and 250 % 31 is 2 ("32mm"), giving "110mm x 32mm".
                retVal = table[num4 / 31] + " x " + table[num4 % 31];
            }
            else if (num4 < 800)
            {
                // Below 800 the number is the diameter itself, so digits 1, 2, 5 give "125mm".
                retVal = num4 + "mm";
            }
            else
            {
                // From 800 up, the first digit minus 8, times ten, plus the second digit gives the
                // whole inches. The third digit picks the fraction and IPS or CTS. Digits 8, 4, 0
                // give 4" IPS, and digits 9, 1, 6 give 11 ¼" CTS.
                retVal = ((num - 8) * 10 + num2) + "";
                switch (num3)
                {
                    case 0:
                        retVal += "\" IPS";
                        break;
                    case 1:
                        retVal += " ¼\" IPS";
                        break;
                    case 2:
                        retVal += " ⅜\" IPS";
                        break;
                    case 3:
                        retVal += " ½\" IPS";
                        break;
                    case 4:
                        retVal += " ¾\" IPS";
                        break;
                    case 5:
                        retVal += "\" CTS";
                        break;
                    case 6:
                        retVal += " ¼\" CTS";
                        break;
                    case 7:
                        retVal += " ⅜\" CTS";
                        break;
                    case 8:
                        retVal += " ½\" CTS";
                        break;
                    case 9:
                        retVal += " ¾\" CTS";
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the value when it lies within min and max inclusive, and 0 otherwise. Callers in
        /// this class pass a minimum of 3, so a returned 0 always means the value was rejected. For
        /// example, (2, 3, 9999) gives 0 and (120, 3, 9999) gives 120.
        /// </summary>
        public static int VALIDATE_Duration(int value, int min, int max)
        {
            int val = 0;
            //Make sure its valid.
            if (IsAllDigits(value.ToString()) && value >= min && value <= max)
            {
                val = value;
            }
            return val;
        }

        /// <summary>
        /// "-" passes through unchanged. Other input is returned when IsAllDigits accepts it and
        /// replaced by the untranslated text "Invalid" otherwise.
        /// </summary>
        public static string VALIDATE_Trace(string value)
        {
            if (value == "-")
            {
                return value;
            }
            string val = "Invalid";
            //Make sure its valid.
            if (IsAllDigits(value))
            {
                val = value;
            }
            return val;
        }

        /// <summary>
        /// Converts a raw-record latitude in degrees and decimal minutes with a trailing hemisphere
        /// letter into signed decimal degrees, as invariant text. Only text made of digits, '.',
        /// '+', '-' and the letters N, S, E, W is considered, and '+' signs are dropped first. A
        /// trailing N gives a positive result and S a negative one, text without a letter passes
        /// through unchanged, and anything else is invalid.
        /// </summary>
        public static string VALIDATE_Latitude(string value, byte[] arr, out bool areCoordsValid)
        {
            areCoordsValid = false;
            string retVal = string.Empty;
            if (Regex.IsMatch(value, @"^[NWSE0-9.+-]+$"))
            {
                areCoordsValid = true;
                value = value.Replace("+", string.Empty);
                char c = value[value.Length - 1];
                if (c.ToString() == "N")
                {
                    value = value.Replace("N", "");
                    // For "5130.5000N", the floor of 5130.5 / 100 gives 51 degrees. The remainder
                    // of 30.5 minutes divided by 60 gives 0.5083333 after rounding to seven
                    // places, so the result is "51.5083333".
                    decimal val = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val2 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    retVal = (val + val2).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (c.ToString() == "S")
                {
                    value = value.Replace("S", "");
                    decimal val3 = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val4 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    // For "3352.2000S" the same steps give 33 degrees plus 0.87, and the sign flip
                    // makes the value -33.87.
                    retVal = ((val3 + val4) * -1).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (Regex.IsMatch(value, @"^[0-9.+-]+$"))
                {
                    retVal = value;
                }
                else
                {
                    areCoordsValid = false;
                }
            }
            else
            {
                //GPS in record is bad.
                if (arr[1021].ToString() == "0")
                {
                    // When the text fails the pattern, the byte at index 1021 of the raw record
                    // chooses the message: 0 gives the translated Invalid label, and any other
                    // value gives the fixed text "No GPS!". Both leave the flag false. Empty input
                    // always fails, because the pattern needs at least one character.
                    retVal = LanguagesManager.LabelsProvider.GetLabelTranslation("LInvalid", "Invalid");
                    areCoordsValid = false;
                }
                else
                {
                    //Tag why there is no Lat & Long.
                    retVal = "No GPS!";
                    areCoordsValid = false;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same conversion for text without a raw record. Text that fails the pattern, including an
        /// empty string, returns "-" with the flag false.
        /// </summary>
        public static string VALIDATE_Latitude(string value, out bool areCoordsValid)
        {
            areCoordsValid = false;
            string retVal = string.Empty;
            if (Regex.IsMatch(value, @"^[NWSE0-9.+-]+$"))
            {
                areCoordsValid = true;
                value = value.Replace("+", string.Empty);
                char c = value[value.Length - 1];
                if (c.ToString() == "N")
                {
                    value = value.Replace("N", "");
                    decimal val = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val2 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    retVal = (val + val2).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (c.ToString() == "S")
                {
                    value = value.Replace("S", "");
                    decimal val3 = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val4 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    retVal = ((val3 + val4) * -1).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (Regex.IsMatch(value, @"^[0-9.+-]+$"))
                {
                    retVal = value;
                }
                else
                {
                    areCoordsValid = false;
                }
            }
            else
            {
                //GPS in record is bad.

                retVal = "-"; //Nothing entered.
                areCoordsValid = false;

            }

            return retVal;
        }
        /// <summary>
        /// Longitude counterpart of the raw-record overload: a trailing E gives a positive value
        /// and W a negative one, with the same byte-1021 fallback. For "00007.5000W" the degrees
        /// are 0 and 7.5 minutes give 0.125, so the value is -0.125.
        /// </summary>
        public static string VALIDATE_Longitude(string value, byte[] arr, out bool areCoordsValid)
        {
            areCoordsValid = false;
            string retVal = string.Empty;

            if (Regex.IsMatch(value, @"^[NWSE0-9.+-]+$"))
            {
                areCoordsValid = true;
                value = value.Replace("+", string.Empty);
                char c = value[value.Length - 1];
                if (c.ToString() == "E")
                {
                    value = value.Replace("E", "");
                    decimal val = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val2 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    retVal = (val + val2).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (c.ToString() == "W")
                {
                    value = value.Replace("W", "");
                    decimal val3 = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val4 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    retVal = ((val3 + val4) * -1).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (Regex.IsMatch(value, @"^[0-9.+-]+$"))
                {
                    retVal = value;
                }
                else
                {
                    areCoordsValid = false;
                }
            }
            else
            {
                //GPS in record is bad.
                if (arr[1021].ToString() == "0")
                {
                    retVal = LanguagesManager.LabelsProvider.GetLabelTranslation("LInvalid", "Invalid");
                    areCoordsValid = false;
                }
                else
                {
                    //Tag why there is no Lat & Long.
                    retVal = "No GPS!";
                    areCoordsValid = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Longitude conversion without a raw record. Text that fails the pattern, including an
        /// empty string, returns "-" with the flag false.
        /// </summary>
        public static string VALIDATE_Longitude(string value, out bool areCoordsValid)
        {
            areCoordsValid = false;
            string retVal = string.Empty;

            if (Regex.IsMatch(value, @"^[NWSE0-9.+-]+$"))
            {
                areCoordsValid = true;
                value = value.Replace("+", string.Empty);
                char c = value[value.Length - 1];
                if (c.ToString() == "E")
                {
                    value = value.Replace("E", "");
                    decimal val = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val2 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    retVal = (val + val2).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (c.ToString() == "W")
                {
                    value = value.Replace("W", "");
                    decimal val3 = decimal.Floor(decimal.Parse(value, CultureInfo.InvariantCulture) / 100);
                    decimal val4 = Math.Round((decimal.Parse(value, CultureInfo.InvariantCulture) % 100 / 60), 7);
                    retVal = ((val3 + val4) * -1).ToString(CultureInfo.InvariantCulture);
                    areCoordsValid = true;
                }
                else if (Regex.IsMatch(value, @"^[0-9.+-]+$"))
                {
                    retVal = value;
                }
                else
                {
                    areCoordsValid = false;
                }
            }
            else
            {

                //Tag why there is no Lat & Long.
                retVal = "-"; //Nothing entered.
                areCoordsValid = false;
            }
            return retVal;
        }



        #endregion
        #region Values Div by 10 or 1000. Should use these functions and remove the "div" from any sql query as it stops indexes working

        /// <summary>
        /// Floating division keeps the fraction that integer division would drop: 12345 becomes
        /// 12.345 here, and 235 becomes 23.5 in the divide-by-ten version below.
        /// </summary>
        public static double CONVERT_DoubleDiv1000(int value)
        {
            return value / 1000.0;
        }

        public static double CONVERT_DoubleDiv10(int value)
        {
            return value / 10.0;
        }

        #endregion
        #region Solnorix & SBOX Validation Functions

        /// <summary>
        /// Rounds to three decimals first and checks the rounded value. So 0.0004 rounds to 0 and
        /// is flagged invalid, as is anything at or above 200. The rounded value is returned
        /// whatever the flag.
        /// </summary>
        public static double VALIDATE_Resistance(double resistance, out bool isResistanceValid)
        {
            double resistanceVal = Math.Round(resistance, 3);
            isResistanceValid = true;
            if (resistanceVal <= 0 || resistanceVal >= 200)
            {
                isResistanceValid = false;
            }
            return resistanceVal;
        }

        /// <summary>
        /// Rounds to two decimals and checks that value, so 14999.996 rounds to 15000 and is
        /// invalid, as is anything at or below 0.
        /// </summary>
        public static double VALIDATE_Energy(double energy, out bool isEnergyValid)
        {
            double energyVal = Math.Round(energy, 2);

            isEnergyValid = true;
            if (energyVal<= 0 || energyVal >= 15000)
            {
                isEnergyValid = false;
            }
            return energyVal;
        }

        /// <summary>
        /// Returns the input unchanged and flags it valid only strictly between -100 and 100; no
        /// rounding happens here.
        /// </summary>
        public static double VALIDATE_Temperature(double temperature, out bool isTempValid)
        {
            isTempValid = true;
            if (temperature <= -100 || temperature >= 100)
            {
                isTempValid = false;
            }
            return temperature;
        }

        /// <summary>
        /// Returns the input unchanged and flags it valid only strictly between 0 and 100, so a
        /// stored 0 or 100 is invalid.
        /// </summary>
        public static double VALIDATE_Voltage(double voltage, out bool isVoltageValid)
        {
            isVoltageValid = true;
            if (voltage <= 0 || voltage >= 100)
            {
                isVoltageValid = false;
            }

            return voltage;
        }

        /// <summary>
        /// Reads the bytes as five big-endian 16-bit slots at offsets 0, 2, 4, 6 and 8, in
        /// hundredths of a volt. When every byte is 32, or every byte is 0, the record is not
        /// treated as SABUG and "" is returned with the flag false. Otherwise the array must hold
        /// at least ten bytes.
        /// </summary>
        public static string VALIDATE_SABUGVoltages(byte[] vals, out bool isSABUGWeld)
        {
            string sabugVolts;
            if (!vals.All(b => b == 32) && !vals.All(b => b == 0) && vals != null) //Cant have all 0 in a SABUG Export and no 32.
            {
                //SABUG SLOT 1-5 VALUES
                string[] vals2 = new string[5];
                for (int i = 0; i < 5; i++)
                {
                    // Each slot is divided by 100 and formatted with "#.00" in the current
                    // culture, plus "V", so bytes 0x09 0x92 give 2450 and "24.50V". A slot of 0,
                    // or one above 32767 that DecodeInt turns into 0, prints as ".00V", because
                    // "#" drops a zero integer part. The five texts are joined with single spaces.
                    vals2[i] = Math.Round(DecodeInt(vals, 2 * i) / 100d, 2).ToString("#.00") + "V";
                }
                sabugVolts = string.Join(" ", vals2);
                isSABUGWeld = true;
            }
            else
            {
                //Not a valid SABUG export. No SABUG emp data nor a 32 value.
                sabugVolts = "";
                isSABUGWeld = false;
            }
            return sabugVolts;
        }

        #endregion
        #region Utility Methods
        private static bool IsAllDigits(string s)
        {
            return s.All(char.IsLetterOrDigit);
        }

        #endregion

        #region RDF Processing Functions

        //SELECT JointStatus, COUNT(JointStatus) FROM SboxWeld GROUP BY JointStatus; FROM 33 SBOXES = { 0, 1, 3, 4, 7, 5, 10 }

        public static double VALIDATE_RDF_Resistance(float res, out bool isResistanceValid)
        {
            // The float is widened to double before rounding, so it is rounded from its exact
            // binary value, with midpoints going away from zero. The range check matches
            // VALIDATE_Resistance: strictly between 0 and 200.
            double dres = Math.Round(res, 3, MidpointRounding.AwayFromZero);
            isResistanceValid = true;
            if (dres <= 0 || dres >= 200)
            {
                isResistanceValid = false;
            }
            return dres;
        }

        /// <summary>
        /// Returns the value rounded to three decimals but checks a copy rounded to two. So a float
        /// near 14999.996 is returned as 14999.996 yet flagged invalid, because its two-decimal
        /// copy is 15000.
        /// </summary>
        public static double VALIDATE_RDF_Energy(float fenergy, out bool isEnergyValid)
        {
            double denergy = Math.Round(fenergy, 3, MidpointRounding.AwayFromZero);
            double energyVal = Math.Round(denergy, 2);

            isEnergyValid = true;
            if (energyVal <= 0 || energyVal >= 15000)
            {
                isEnergyValid = false;
            }
            return denergy;
        }

        /// <summary>
        /// Rounds to two decimals away from zero and flags the value valid only strictly between
        /// -100 and 100.
        /// </summary>
        public static double VALIDATE_RDF_Temperature(float ftemp, out bool isTempValid)
        {
            double temperature = Math.Round(ftemp, 2, MidpointRounding.AwayFromZero);
            isTempValid = true;
            if (temperature <= -100 || temperature >= 100)
            {
                isTempValid = false;
            }
            return temperature;
        }

        /// <summary>
        /// Rounds the voltage to two decimals and returns it through the out parameter even when it
        /// is invalid. A voltage at or below 0, or at or above 100, gives the translated Invalid
        /// text and leaves the frequency flag false without looking at the frequency. A valid
        /// voltage gives "&lt;volts&gt; V" in the current culture, so 39.5 shows as "39.5 V" or
        /// "39,5 V".
        /// </summary>
        public static string VALIDATE_RDF_Voltage(float fvoltage, float ffreq, out double voltage, out bool isVoltageValid, out bool isFrequencyValid)
        {
            string retVal = string.Empty;
            voltage = Math.Round(fvoltage, 2, MidpointRounding.AwayFromZero);

            isVoltageValid = true;
            isFrequencyValid = false;
            if (voltage <= 0 || voltage >= 100)
            {
                isVoltageValid = false;
                retVal = LanguagesManager.LabelsProvider.GetLabelTranslation("LInvalid", "Invalid");
            }
            else
            {
                retVal = voltage.ToString() + " V";
                // The frequency is appended only when it is strictly between 0 and 100, so 50
                // turns "39.5 V" into "39.5 V @50Hz". A frequency of 0 leaves both the text and
                // the frequency flag unchanged.
                if (!(ffreq <= 0) && !(ffreq >= 100))
                {
                    retVal += " @" + Convert.ToString(ffreq) + "Hz";
                    isFrequencyValid = true;
                }
            }
            return retVal;
        }

        #endregion

        #region ISO Decoding

        /// <summary>
        /// Classifies a trace code by length alone: 40 or 26 characters mean ISO (40 a pipe, 26 a
        /// fitting), 16 characters mean ASTM, and anything else is None. ISO and ASTM codes are
        /// then decoded and given Code 128 images; None entries are marked invalid with barcode
        /// "-". An ArgumentException from inside the try becomes a None entry with an empty name
        /// and an error text; other exceptions pass to the caller.
        /// </summary>
        public static TraceabilityDetails GetTraceabilityDetails(string traceCode, string traceName)
        {
            TraceabilityDetails currentTraceDetails = new TraceabilityDetails();
            int len = traceCode.Count();
            switch (len)
            {
                case 40://content to be outputted as barcode
                case 26://content not to be outputted as barcode
                    currentTraceDetails.TraceType = TraceType.ISO;
                    currentTraceDetails.ISOIsPipe = (len == 40); //drop tag type - if its 40 its a pipe, if its 26 its a fitting
                    break;
                case 16: // Alloy  ASTM E1476 - 99a S9
                    currentTraceDetails.TraceType = TraceType.ASTM;
                    break;
                default:
                    currentTraceDetails.TraceType = TraceType.None;
                    break;
            }

            try
            {
                //Barcode will either be a valid ISO or ASTM barcode with 26 or 40 chars, or it will be anything between 16 and ?? chars in length.
                //With some data corruption, barcode can be extremeley long will go into the catch() below
                switch (currentTraceDetails.TraceType)
                {
                    case TraceType.ISO:
                        // The decoder returns a new object (it sets ISOIsPipe itself), so the
                        // TraceType is set again on it, and a code it decodes is valid.
                        currentTraceDetails = ISOTraceDecoder.ISODecode(traceCode);
                        currentTraceDetails.TraceType = TraceType.ISO;
                        currentTraceDetails.IsValid = true;
                        GenerateCode128Barcode(currentTraceDetails);
                        break;
                    case TraceType.ASTM:
                        currentTraceDetails = ASTMDecoder.ASTMDecode(traceCode);
                        currentTraceDetails.TraceType = TraceType.ASTM;
                        currentTraceDetails.IsValid = true;
                        GenerateCode128Barcode(currentTraceDetails);
                        break;
                    case TraceType.None:
                        currentTraceDetails.IsValid = false;
                        currentTraceDetails.Barcode = "-";
                        break;
                    default:
                        break;
                }
                // The name is set after the switch, so it applies to every branch that completes;
                // the catch clears it instead.
                currentTraceDetails.TraceName = traceName;
            }
            catch (ArgumentException e)
            {
                // The exception may come from a decoder before its result is assigned, so the
                // object here can still be the one built from the length check rather than a
                // decoder's result.
                currentTraceDetails.TraceType = TraceType.None;
                currentTraceDetails.TraceName = "";
                currentTraceDetails.IsValid = false;
                currentTraceDetails.TraceError = LanguagesManager.LabelsProvider.GetLabelTranslation("LInvalid", "Invalid") + " - " + e.Message;
            }
            return currentTraceDetails;
        }

        /// <summary>
        /// Draws the barcode twice with Zen.Barcode's Code 2 of 5 interleaved encoder without
        /// checksum. The small rendering is turned into a WPF ImageSource by Helpers.GetImageStream
        /// for the screen, and the larger System.Drawing.Image is kept for printing; both are
        /// returned through out parameters.
        /// </summary>
        public static void GenerateCode25InterleavedBarcode(string barcode, out ImageSource barcodeImageUI, out System.Drawing.Image barcodeImagePrint)
        {
            var Code25BarcodeDraw = Zen.Barcode.BarcodeDrawFactory.Code25InterleavedWithoutChecksum;
            barcodeImageUI = Helpers.GetImageStream(Code25BarcodeDraw.Draw(barcode, 70, 2));
            barcodeImagePrint = Code25BarcodeDraw.Draw(barcode, 350, 5);
        }

        /// <summary>
        /// Draws Code 128 images for ISO and ASTM entries into the object passed in and returns
        /// that same object; other trace types are left unchanged. The screen image uses 70 and
        /// barHeight as its size arguments and goes through Helpers.GetImageStream. The print image
        /// uses 350 and 5 and is stored as BarcodeBmp.
        /// </summary>
        public static TraceabilityDetails GenerateCode128Barcode(TraceabilityDetails workingTraceDetails)
        {
            int barHeight = 0;
            // barHeight is 1 for a pipe code and 2 otherwise, so only the screen image differs
            // between pipes and fittings.
            barHeight = (workingTraceDetails.ISOIsPipe) ? 1 : 2;
            if (workingTraceDetails.TraceType == TraceType.ISO)
            {
                var Code128BarcodeDraw = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                //This one is for the UI
                System.Drawing.Image UIImage = Code128BarcodeDraw.Draw(workingTraceDetails.Barcode, 70, barHeight);
                //This one is for Printing only, it is 350, X5. Higher resution PNG Export so we can get the aspect ratio of the reprint back to 512x512
                System.Drawing.Image PINGImage = Code128BarcodeDraw.Draw(workingTraceDetails.Barcode, 350, 5);
                workingTraceDetails.BarcodeBmp = PINGImage;            
                workingTraceDetails.TraceBarcodeImage = Helpers.GetImageStream(UIImage);
            }

            if (workingTraceDetails.TraceType == TraceType.ASTM)
            {
                var Code128BarcodeDraw = Zen.Barcode.BarcodeDrawFactory.Code128WithChecksum;
                System.Drawing.Image UIImage = Code128BarcodeDraw.Draw(workingTraceDetails.Barcode, 70, barHeight);
                //This one is for Printing only, it is 350, X5. Higher resution PNG Export so we can get the aspect ratio of the reprint back to 512x512
                System.Drawing.Image PINGImage = Code128BarcodeDraw.Draw(workingTraceDetails.Barcode, 350, 5);
                workingTraceDetails.BarcodeBmp = PINGImage;
                workingTraceDetails.TraceBarcodeImage = Helpers.GetImageStream(UIImage);
            }
            return workingTraceDetails;
        }

        #endregion
        #region Byte Decoder Functions
        /// <summary>
        /// Reads two bytes at start as a big-endian unsigned number, high byte first, so 0x01 0x2C
        /// gives 300. Results above 32767 become 0 instead of negative values, so 0xFF 0xFF gives
        /// 0. The array needs at least start + 2 bytes.
        /// </summary>
        public static int DecodeInt(byte[] bytes, int start)
        {
            int signed = 0;
            int num = (int)bytes[start + 1] + (int)bytes[start] * 256;
            if (num > (int)short.MaxValue)
            {
                signed = 0;
            }
            else
            {
                signed = num;
            }
            return signed;
        }

        /// <summary>
        /// Reads four bytes at start as a big-endian unsigned number into a long. So 0x00 0x01 0x00
        /// 0x00 gives 65536, and 0xFF in every byte gives 4294967295 without overflow.
        /// </summary>
        public static long DecodeInt32(byte[] bytes, int start)
        {
            int num = (int)bytes[start];
            return (long)bytes[start + 3] + (long)bytes[start + 2] * 256L + (long)bytes[start + 1] * 65536L + (long)num * 16777216L;
        }

        /// <summary>
        /// Same two-byte big-endian value as DecodeInt, but without the 32767 cap, returned as a
        /// float, so 0xFF 0xFF gives 65535.
        /// </summary>
        public static float DecodeFloat(byte[] bytes, int start)
        {
            return (float)((int)bytes[start + 1] + (int)bytes[start] * 256);
        }

        // Use only for binary in Table e.g. 4 byte Barcode
        public static string DecodeString(byte[] bytes, int start, int length)
        {
            // Decodes length bytes from start as ASCII. Bytes above 127 become '?', and NUL bytes
            // stay in the string, so VALIDATE_Barcode passes the result through RemoveInvalidChars
            // to cut them off.
            return Encoding.ASCII.GetString(bytes, start, length);

        }

        //Use for string in Table e.g. 13 Byte String for Manu
        public static string DecodeManuString(byte[] bytes, int start, int length)
        {
            // Returns "" when bytes 90 to 94 of the array are all 255, whatever start and length
            // are; otherwise it decodes like DecodeString.
            if (bytes[90] == 255 && bytes[91] == 255 && bytes[92] == 255 && bytes[93] == 255 && bytes[94] == 255)
            {
                return "";
            }
            return Encoding.ASCII.GetString(bytes, start, length);
        }

      

        /// <summary>
        /// Decodes three bytes at start as year, month and day, with 2000 added to the year byte.
        /// Only year bytes 1 to 99, months 1 to 12 and days 1 to 31 are accepted; anything else
        /// returns the placeholder date built first. A day that passes the check but does not exist
        /// in that month makes the DateTime constructor throw; the error is logged and the
        /// placeholder returned.
        /// </summary>
        public static DateTime CaliDecodeDate(byte[] bytes, int start)
        {
            // standard date for unset state
            DateTime calibration = new DateTime(1111, 11, 11);
            try
            {
                // calibration Date as YYMMDD
                int calYear = Convert.ToInt32(bytes[start]) + 2000; // must add 2000 as RDF values for year 17 -> 18 are 17 and 18 
                int calMonth = Convert.ToInt32(bytes[start + 1]);
                int calDay = Convert.ToInt32(bytes[start + 2]);
                if (calYear > 2000 && calYear < 2100 && calMonth > 0 && calMonth < 13 && calDay > 0 && calDay < 32)
                {
                    calibration = new DateTime(calYear, calMonth, calDay);
                }
            }
            catch (Exception e)
            {
                Globals.LogError(string.Format("Decoding Calibration Date failed. Error: {0}", e.Message));
            }
            return calibration;
        }

        //This will use the weld record Calibratio Date as the validity date for calibration. Only RDF's use this check as the older fusamatic's had random values
        public static void CaliDateValidity(byte[] bytes, int start, DateTime caliDate, string manufacturer, out DateTime returnCaliDate, out bool weldCaliUsed)
        {
            // The record's own date is used only when none of bytes 95 to 100 is 255, 0 or 32 and
            // the manufacturer is neither of the two strings compared. Otherwise the caller's
            // caliDate is returned and weldCaliUsed is false. The decode offset start is
            // independent of the byte range checked here.
            if (bytes[95] == 255 || bytes[96] == 255 || bytes[97] == 255 || bytes[98] == 255 || bytes[99] == 255 || bytes[100] == 255 || bytes[95] == 0 || bytes[96] == 0 || bytes[97] == 0 || bytes[98] == 0 || bytes[99] == 0 || bytes[100] == 0 || bytes[95] == 32 || bytes[96] == 32 || bytes[97] == 32 || bytes[98] == 32 || bytes[99] == 32 || bytes[100] == 32 || manufacturer == "Fusamatic " || manufacturer == "Fusam")
            {
                returnCaliDate = caliDate;
                weldCaliUsed = false;
            }          
            else
            {
                returnCaliDate = CaliDecodeDate(bytes, start);
                weldCaliUsed = true;
            }
        }

        /// <summary>
        /// Decodes six bytes at start as year, month, day, hour, minute and second, with 2000 added
        /// to the year byte. Unlike CaliDecodeDate, a year byte of 0 is accepted, and bytes up to
        /// 100 give years up to 2100. Out-of-range fields return the placeholder directly. A
        /// non-existent day, such as the 31st of a 30-day month, passes the range check but throws
        /// in the constructor; it is logged and also returns the placeholder.
        /// </summary>
        public static DateTime DecodeWeldDateTime(byte[] bytes, int start)
        {
            //Setting non-standard date to start as nicely handles Sorting accuracy in the DataGrid View for previously permitted invalid dates and old data files.
            DateTime date = new DateTime(1111, 11, 11, 11, 11, 11);
            // weld time stamp 
            int year = Convert.ToInt32(bytes[start]) + 2000; // must add 2000 as RDF values for year 17 -> 18 are 17 and 18 
            int month = Convert.ToInt32(bytes[start + 1]);
            int day = Convert.ToInt32(bytes[start + 2]);
            int hour = Convert.ToInt32(bytes[start + 3]);
            int minute = Convert.ToInt32(bytes[start + 4]);
            int second = Convert.ToInt32(bytes[start + 5]);

            if (year >= 2000 && year <= 2100 && month >= 1 && month <= 12 && day >= 1 && day <= 31 &&
                hour >= 0 && hour <= 23 && minute >= 0 && minute <= 59 && second >= 0 && second <= 59)
            {
                try
                {
                    date = new DateTime(year, month, day, hour, minute, second);
                }
                catch (Exception e)
                {
                    Globals.LogError(string.Format("Decoding Weld Date/Time failed. Error: {0}", e.Message));
                }

            }
            return date;
        }

        /// <summary>
        /// Extension method that trims white space, cuts the string at the first NUL character, and
        /// returns "-" for an empty result. For example, "AB12\0\0xyz" becomes "AB12" and "\0\0"
        /// becomes "-"; Trim does not remove NUL, so the cut is what drops the padding.
        /// </summary>
        public static string RemoveInvalidChars(this string str)
        {
            str = str.Trim();
            List<byte> bytes = Encoding.ASCII.GetBytes(str).ToList();
            // The cut position is found in the ASCII bytes. When a NUL is found the kept part is
            // re-encoded, so non-ASCII characters before it become '?'. A string without NUL is
            // returned trimmed but otherwise unchanged.
            int index = bytes.IndexOf(0);
            if (index > -1)
            {
                byte[] newBytesArray = bytes.Take(index).ToArray();
                str = Encoding.ASCII.GetString(newBytesArray);
            }
            if (str == "")
            {
                str = "-";
            }
            return str;
        }
        #endregion

        #region File IO Stuff.

        /// <summary>
        /// Copies up to length bytes from input into targetFile through the caller's buffer. Each
        /// read takes at most the buffer size or the remaining length, whichever is smaller. The
        /// loop stops when length reaches 0 or a read returns 0 bytes, so a shorter stream ends the
        /// copy early without an error.
        /// </summary>
        public static void WriteCVT(Stream input, string targetFile, int length, byte[] buffer)
        {
            using (Stream output = File.OpenWrite(targetFile))
            {
                for (int bytesRead = 1; length > 0 && bytesRead > 0; length -= bytesRead)
                {
                    bytesRead = input.Read(buffer, 0, Math.Min(length, buffer.Length));
                    output.Write(buffer, 0, bytesRead);
                }
            }
        }
        #endregion

        private static void ReadGPS(string filename)
        {
        }

        #region Access Helper functions

        /// <summary>
        /// Turns an empty string into "-" and returns any other text unchanged; the Gator parse
        /// uses it so that empty columns display as "-".
        /// </summary>
        private static string _fieldFormat(string s)
        {
            if (s == "")
            {
                s = "-";
            }
            return s;
        }

        #endregion

    }
}
