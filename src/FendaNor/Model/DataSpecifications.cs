using System;
using System.Collections.Generic;

namespace FendaNor.Model
{
    /// <summary>
    /// Provides data definitions for SQLite database tables and binary file parsing specifications
    /// for different welder types.
    /// </summary>
    public static class DataSpecifications
    {
        // SQLite database column definitions for DBVer table
        public static readonly Dictionary<string, string> DBColumns_DBVer = new Dictionary<string, string>()
        {
            {"Major", "INTEGER"},
            {"Minor", "INTEGER"},
        };

        // SQLite database column definitions for Plant table
        public static readonly Dictionary<string, string> DBColumns_Plant = new Dictionary<string, string>()
        {
            {"SEQNO", "INTEGER PRIMARY KEY AUTOINCREMENT"},
            {"UnitType", "TEXT"},
            {"SerialNumber", "TEXT"},
            {"PlantNumber", "TEXT"},
            {"PropertyOf", "TEXT"},
            {"Owner2", "TEXT"},
            {"Voltage", "INTEGER"},
            {"SoftwareVersion", "TEXT"},
            {"BTModuleID", "TEXT"},
            {"SourceFile", "TEXT"},
            {"Copyright", "TEXT"},
        };

        // SQLite database column definitions for Calibration table
        public static readonly Dictionary<string, string> DBColumns_Calibration = new Dictionary<string, string>()
        {
            {"SEQNO", "INTEGER PRIMARY KEY AUTOINCREMENT"},
            {"UnitType", "TEXT"},
            {"SerialNumber", "TEXT"},
            {"CalibrationDone", "DATE"},
            {"CalibratedBy", "TEXT"},
            {"WeldNumber", "INTEGER"},
            {"SoftwareVersion", "TEXT"},
            {"CalibrationDue", "DATE"},
            {"SourceFile", "TEXT"},
            {"Owner1", "TEXT"},
            {"Owner2", "TEXT"},
            {"DVMCurrent1", "INTEGER"},
            {"DVMCurrent2", "INTEGER"},
            {"DVMCurrent3", "INTEGER"},
            {"DVMCurrent4", "INTEGER"},
            {"DVMVoltage1", "INTEGER"},
            {"DVMVoltage2", "INTEGER"},
            {"DVMVoltage3", "INTEGER"},
            {"DVMVoltage4", "INTEGER"},
            {"ADCCurrent1", "INTEGER"},
            {"ADCCurrent2", "INTEGER"},
            {"ADCCurrent3", "INTEGER"},
            {"ADCCurrent4", "INTEGER"},
            {"SupplyADC", "REAL"},
            {"SupplyVoltage", "REAL"},
            {"SupplyLowLimit", "REAL"},
            {"SupplyHighLimit", "REAL"},
            {"LeadResADC1", "INTEGER"},
            {"LeadResADC2", "INTEGER"},
            {"LeadResADC3", "INTEGER"},
            {"LeadResADC4", "INTEGER"},
            {"LoadOhmsADC1", "INTEGER"},
            {"LoadOhmsADC2", "INTEGER"},
            {"LoadOhmsADC3", "INTEGER"},
            {"LoadOhmsADC4", "INTEGER"},
            {"Timer", "INTEGER"},
        };

        // SQLite database column definitions for GatorWeld table
        public static readonly Dictionary<string, string> DBColumns_GatorWeld = new Dictionary<string, string>()
        {
            {"SEQNO", "INTEGER PRIMARY KEY AUTOINCREMENT"},
            {"UnitType", "TEXT"},
            {"SerialNumber", "TEXT"},
            {"Weather", "TEXT"},
            {"Ground", "TEXT"},
            {"Earth", "TEXT"},
            {"Wind", "TEXT"},
            {"DigDepth", "REAL"},
            {"Altitude", "REAL"},
            {"ServiceDate", "INTEGER"},
            {"ServiceMonth", "INTEGER"},
            {"ServiceYear", "INTEGER"},
            {"ServiceDueDate", "DATE"},
            {"ServiceDueJoint", "INTEGER"},
            {"ServiceFlag", "INTEGER"},
            {"PowerFail", "INTEGER"},
            {"ISO12176Operator", "INTEGER"},
            {"ISO12176Traceability", "INTEGER"},
            {"CoilPipe", "INTEGER"},
            {"AmbTempError", "INTEGER"},
            {"IntTempError", "INTEGER"},
            {"ExtrapolatedData", "INTEGER"},
            {"DummyJoint", "INTEGER"},
            {"DualPressure", "INTEGER"},
            {"FinalBeadOK", "INTEGER"},
            {"TargetHeaterTemperature", "REAL"},
            {"TargetBeadPressure", "REAL"},
            {"TargetBeadDistance", "REAL"},
            {"TargetBeadPIT", "REAL"},
            {"TargetBeadTime", "REAL"},
            {"TargetExpansionTime", "REAL"},
            {"TargetExpansionDistance", "REAL"},
            {"TargetSoakTime", "REAL"},
            {"TargetSoakPressure", "REAL"},
            {"TargetFusionPIT", "REAL"},
            {"TargetFusionTime", "REAL"},
            {"TargetFusionPressure", "REAL"},
            {"TargetCoolTime", "REAL"},
            {"TargetCoolPressure", "REAL"},
            {"TargetSecondaryCoolTime", "REAL"},
            {"TargetSecondaryCoolPressure", "REAL"},
            {"TargetDwellTime", "REAL"},
            {"AchievedHeaterTemperature", "REAL"},
            {"AchievedBeadPressure", "REAL"},
            {"AchievedBeadDistance", "REAL"},
            {"AchievedBeadPIT", "REAL"},
            {"AchievedBeadTime", "REAL"},
            {"AchievedExpansionTime", "REAL"},
            {"AchievedExpansionDistance", "REAL"},
            {"AchievedSoakTime", "REAL"},
            {"AchievedSoakPressure", "REAL"},
            {"AchievedFusionPIT", "REAL"},
            {"AchievedFusionTime", "REAL"},
            {"AchievedFusionPressure", "REAL"},
            {"AchievedCoolTime", "REAL"},
            {"AchievedCoolPressure", "REAL"},
            {"AchievedSecondaryCoolTime", "REAL"},
            {"AchievedSecondaryCoolPressure", "REAL"},
            {"AchievedDwellTime", "REAL"},
            {"DynamicDrag", "REAL"},
            {"PeakDrag", "REAL"},
            {"AmbientTemp", "REAL"},
            {"InternalTemp", "REAL"},
            {"HeaterTolerance", "INTEGER"},
            {"Pipe1Material", "TEXT"},
            {"Pipe1Colour", "TEXT"},
            {"Pipe1Component", "TEXT"},
            {"Pipe1Length", "REAL"},
            {"Pipe1ActualDiameter", "TEXT"},
            {"Pipe1ActualSDR", "TEXT"},
            {"Pipe2Material", "TEXT"},
            {"Pipe2Colour", "TEXT"},
            {"Pipe2Component", "TEXT"},
            {"Pipe2Length", "REAL"},
            {"Pipe2ActualDiameter", "TEXT"},
            {"Pipe2ActualSDR", "TEXT"},
            {"Pipe1Batch", "TEXT"},
            {"Pipe2Batch", "TEXT"},
            {"ChassisType", "TEXT"},
            {"WeldingStandard", "TEXT"},
            {"Operator", "TEXT"},
            {"Location", "TEXT"},
            {"Optional1", "TEXT"},
            {"Optional2", "TEXT"},
            {"Optional3", "TEXT"},
            {"Project", "TEXT"},
            {"ProjectJointNumber", "TEXT"},
            {"WeldNumber", "INTEGER"},
            {"JointStatus", "TEXT"},
            {"WeldDateTime", "DATETIME"},
            {"WeldTime", "TEXT"},
            {"WeldDate", "DATE"},
            {"Latitude", "TEXT"},
            {"Longitude", "TEXT"},
            {"LatitudeOriginal", "TEXT"},
            {"LongitudeOriginal", "TEXT"},
            {"SoftwareVersion", "TEXT"},
            {"SourceFile", "TEXT"},
            {"GPSUpdateFile", "TEXT"},
        };

        // SQLite database column definitions for WelteRix table
        public static readonly Dictionary<string, string> DBColumns_WelteRix = new Dictionary<string, string>()
        {
            {"SEQNO", "INTEGER PRIMARY KEY AUTOINCREMENT"},
            {"UnitType", "TEXT"},
            {"SerialNumber", "TEXT"},
            {"WeldNumber", "INTEGER"},
            {"FittingResistance", "REAL"},
            {"WeldEnergy", "REAL"},
            {"AmbientTemperature", "REAL"},
            {"WeldVoltage", "REAL"},
            {"RequestedTime", "INTEGER"},
            {"ActualTime", "INTEGER"},
            {"WeldDateTime", "DATETIME"},
            {"WeldDate", "DATE"},
            {"WeldTime", "TEXT"},
            {"Status", "INTEGER"},
            {"Scraped", "INTEGER"},
            {"Clamped", "INTEGER"},
            {"WeldingMode", "INTEGER"},
            {"LoggingMode", "INTEGER"},
            {"Operator", "TEXT"},
            {"Location", "TEXT"},
            {"JobRef", "TEXT"},
            {"Manufacturer", "TEXT"},
            {"CalibrationDone", "DATE"},
            {"CalibrationDue", "DATE"},
            {"Barcode", "TEXT"},
            {"Trace1", "TEXT"},
            {"Trace2", "TEXT"},
            {"Trace3", "TEXT"},
            {"StatusFlags", "INTEGER"},
            {"TimeCooled", "INTEGER"},
            {"CoolingTime", "INTEGER"},
            {"Volts", "ARRAY16"},
            {"Amps", "ARRAY16"},
            {"Supply", "ARRAY16"},
            {"Latitude", "TEXT"},
            {"Longitude", "TEXT"},
            {"OpBadgeType", "INTEGER"},
            {"VersionMajor", "INTEGER"},
            {"VersionMinor", "INTEGER"},
            {"SoftwareVersion", "TEXT"},
            {"IsSABUGWeld", "INTEGER"},
            {"SourceFile", "TEXT"},
            {"WeldComplete", "BOOL"},
            {"SABUGVoltages", "TEXT"},
        };

        // SQLite database column definitions for SboxWeld table
        public static readonly Dictionary<string, string> DBColumns_SboxWeld = new Dictionary<string, string>()
        {
            {"SEQNO", "INTEGER PRIMARY KEY AUTOINCREMENT"},
            {"UnitType", "TEXT"},
            {"SerialNumber", "TEXT"},
            {"Ground", "INTEGER"},
            {"Earth", "INTEGER"},
            {"Wind", "INTEGER"},
            {"ServiceDueDate", "DATE"},
            {"ServiceDueJoint", "INTEGER"},
            {"ServiceFlag", "BOOL"},
            {"CoolTimeEnabled", "BOOL"},
            {"FittingType", "INTEGER"},
            {"WrittentoFlash", "BOOL"},
            {"IntTempError", "BOOL"},
            {"AmbTempError", "BOOL"},
            {"ISO12176Operator", "BOOL"},
            {"ISO12176Traceability", "BOOL"},
            {"BarcodeString", "TEXT"},
            {"FittingBatch", "TEXT"},
            {"Component1Batch", "TEXT"},
            {"Component2Batch", "TEXT"},
            {"OptionalFittingData", "TEXT"},
            {"Component1Type", "TEXT"},
            {"Component2Type", "TEXT"},
            {"Component3Type", "TEXT"},
            {"Operator", "TEXT"},
            {"JobNo", "TEXT"},
            {"ProjectJointNumber", "TEXT"},
            {"Location", "TEXT"},
            {"Optional1", "TEXT"},
            {"Optional2", "TEXT"},
            {"WeldNumber", "INTEGER"},
            {"WeldDateTime", "DATETIME"},
            {"WeldDate", "DATE"},
            {"WeldTime", "TEXT"},
            {"TargetRCoil", "REAL"},
            {"ToleranceRCoil", "REAL"},
            {"ActualRCoil", "REAL"},
            {"TargetEnergy", "REAL"},
            {"TargetFusionTime", "REAL"},
            {"TargetVoltage", "REAL"},
            {"AchievedFusionTime", "REAL"},
            {"AchievedEnergy", "REAL"},
            {"TargetCoolTime", "REAL"},
            {"AchievedCoolTime", "REAL"},
            {"JointStatus", "INTEGER"},
            {"ValidSampleCount", "INTEGER"},
            {"Time", "ARRAYREAL"},
            {"InVolt", "ARRAYREAL"},
            {"OutVolt", "ARRAYREAL"},
            {"OutAmp", "ARRAYREAL"},
            {"Energy", "ARRAYREAL"},
            {"DigDepth", "REAL"},
            {"Altitude", "REAL"},
            {"AmbientTemp", "REAL"},
            {"InternalTemp", "REAL"},
            {"Frequency", "REAL"},
            {"Latitude", "TEXT"},
            {"Longitude", "TEXT"},
            {"SoftwareVersion", "TEXT"},
            {"SourceFile", "TEXT"},
            {"WeldComplete", "BOOL"},
            {"ServiceDate", "INTEGER"},
            {"ServiceMonth", "INTEGER"},
            {"ServiceYear", "INTEGER"},
        };

        /// <summary>
        /// Binary file parsing specifications for Plant files.
        /// Format: [FieldName, Type, StartIndex, Length]
        /// </summary>
        public static readonly object[,] FileSpec_Plant_BIN = new object[,]
        {
            { "UnitType", "TEXT", 3, 12 },
            { "SerialNumber", "TEXT", 15, 12 },
            { "PlantNumber", "TEXT", 0, 0 },
            { "PropertyOf", "TEXT", 30, 17 },
            { "Owner2", "TEXT", 47, 17 },
            { "Voltage", "INTEGER", 0, 0 },
            { "SoftwareVersion", "VERSION", 173, 9 },
            { "BTModuleID", "TEXT", 0, 0 },
            { "SourceFile", "TEXT", -3, 0 },
        };

        /// <summary>
        /// Uses the same nine field names, in the same order, as FileSpec_Plant_BIN, but with
        /// positions past byte 1023. SerialNumber, PropertyOf and Owner2 each start 1015 bytes
        /// later than in the BIN spec (15→1030, 30→1045, 47→1062) and keep the same lengths, so
        /// SerialNumber covers bytes 1030–1041. BTModuleID takes the four bytes 1024–1027, just
        /// ahead of the serial. UnitType, PlantNumber and Voltage have start 0 and length 0, and
        /// SoftwareVersion and SourceFile have negative starts, so none of them names a byte range.
        /// SoftwareVersion is TEXT here, not the BIN spec's 9-byte VERSION read at 173.
        /// </summary>
        public static readonly object[,] FileSpec_Plant_DAT = new object[,]
        {
            { "UnitType", "TEXT", 0, 0 },
            { "SerialNumber", "TEXT", 1030, 12 },
            { "PlantNumber", "TEXT", 0, 0 },
            { "PropertyOf", "TEXT", 1045, 17 },
            { "Owner2", "TEXT", 1062, 17 },
            { "Voltage", "INTEGER", 0, 0 },
            { "SoftwareVersion", "TEXT", -5, 0 },
            { "BTModuleID", "TEXT", 1024, 4 },
            { "SourceFile", "TEXT", -3, 0 },
        };

        /// <summary>
        /// Gives the byte layout of a calibration record as [name, type, start, length], with a
        /// zero-based start. UnitType covers bytes 3–14 and SerialNumber 15–26, the same ranges as
        /// the Plant BIN spec. The type tag says how the bytes are read and can differ from the
        /// table's column type. DVM values are REAL over 2 bytes here but INTEGER columns, and
        /// SupplyADC is INTEGER here but a REAL column. Rows are not in column order. The four-byte
        /// blocks run LoadOhms 88–103 and then LeadRes 104–119. Channels 3 and 4 sit after the
        /// channel 1–2 pairs (ADCCurrent3 at 136, not 128).
        /// </summary>
        public static readonly object[,] FileSpec_Calibration = new object[,]
        {
            { "UnitType", "TEXT", 3, 12 },
            { "SerialNumber", "TEXT", 15, 12 },
            { "CalibrationDone", "DATE", 27, 3 },
            { "CalibratedBy", "TEXT", 64, 17 },
            { "WeldNumber", "INTEGER", 84, 4 },
            { "SoftwareVersion", "VERSION", 173, 9 },
            { "CalibrationDue", "DATE", 182, 3 },
            { "SourceFile", "TEXT", -3, 0 },
            { "Owner1", "TEXT", 30, 16 },
            { "Owner2", "TEXT", 47, 16 },
            { "DVMCurrent1", "REAL", 132, 2 },
            { "DVMCurrent2", "REAL", 134, 2 },
            { "DVMCurrent3", "REAL", 144, 2 },
            { "DVMCurrent4", "REAL", 146, 2 },
            { "DVMVoltage1", "REAL", 128, 2 },
            { "DVMVoltage2", "REAL", 130, 2 },
            { "DVMVoltage3", "REAL", 148, 2 },
            { "DVMVoltage4", "REAL", 150, 2 },
            { "ADCCurrent1", "INTEGER", 120, 4 },
            { "ADCCurrent2", "INTEGER", 124, 4 },
            { "ADCCurrent3", "INTEGER", 136, 4 },
            { "ADCCurrent4", "INTEGER", 140, 4 },
            { "SupplyADC", "INTEGER", 152, 4 },
            { "SupplyVoltage", "INTEGER", 156, 2 },
            { "SupplyLowLimit", "INTEGER", 158, 2 },
            { "SupplyHighLimit", "INTEGER", 160, 2 },
            { "LeadResADC1", "INTEGER", 104, 4 },
            { "LeadResADC2", "INTEGER", 108, 4 },
            { "LeadResADC3", "INTEGER", 112, 4 },
            { "LeadResADC4", "INTEGER", 116, 4 },
            { "LoadOhmsADC1", "INTEGER", 88, 4 },
            { "LoadOhmsADC2", "INTEGER", 92, 4 },
            { "LoadOhmsADC3", "INTEGER", 96, 4 },
            { "LoadOhmsADC4", "INTEGER", 100, 4 },
            { "Timer", "INTEGER", 162, 2 },
        };

        /// <summary>
        /// A shorter calibration spec with eight rows, covering only part of the Calibration
        /// table's columns. The owner, DVM, ADC, supply, lead-resistance, load and timer columns
        /// have no row here. SerialNumber and CalibrationDone sit 1015 bytes past their
        /// FileSpec_Calibration positions (15→1030, 27→1042). CalibrationDue does not follow that
        /// shift: 182 plus 1015 would be 1197, but this row uses 1115, so each position must be
        /// taken from its own row. CalibratedBy and WeldNumber have start 0 and length 0.
        /// SoftwareVersion uses start -5, as in FileSpec_Plant_DAT.
        /// </summary>
        public static readonly object[,] FileSpec_Calibration_DATStub = new object[,]
        {
            { "UnitType", "TEXT", 0, 0 },
            { "SerialNumber", "TEXT", 1030, 12 },
            { "CalibrationDone", "DATE", 1042, 3 },
            { "CalibratedBy", "TEXT", 0, 0 },
            { "WeldNumber", "INTEGER", 0, 0 },
            { "CalibrationDue", "DATE", 1115, 3 },
            { "SoftwareVersion", "TEXT", -5, 0 },
            { "SourceFile", "TEXT", -3, 0 },
        };

        /// <summary>
        /// Gives the fixed layout of a WelteRix weld record. Each ARRAY16 row spans 124 * 2 = 248
        /// bytes, which is 124 two-byte samples, and the three arrays lie end to end: Volts
        /// 254–501, Amps 502–749 and Supply 750–997. Next come Latitude 998–1008 and Longitude
        /// 1009–1019 at 11 bytes each, then single bytes at 1020, 1022 and 1023. Starts -1 to -7
        /// are not offsets. The same number names a different field in the Gator and SuperBox
        /// specs: -5 is SoftwareVersion here but ServiceDueDate there, and -6 is WeldTime here but
        /// SoftwareVersion there.
        /// </summary>
        public static readonly object[,] FileSpec_WelteRix = new object[,]
        {
            { "UnitType", "TEXT", -1, 0 },
            { "SerialNumber", "TEXT", -2, 0 },
            { "WeldNumber", "INTEGER", 4, 4 },
            { "FittingResistance", "INTEGER", 12, 4 },
            { "WeldEnergy", "INTEGER", 16, 4 },
            { "AmbientTemperature", "INTEGER", 20, 2 },
            { "WeldVoltage", "INTEGER", 22, 2 },
            { "RequestedTime", "INTEGER", 24, 2 },
            { "ActualTime", "INTEGER", 26, 2 },
            { "Status", "INTEGER", 34, 1 },
            { "Scraped", "BOOL", 35, 1 },
            { "Clamped", "BOOL", 36, 1 },
            { "WeldingMode", "INTEGER", 37, 1 },
            { "LoggingMode", "INTEGER", 38, 1 },
            { "Operator", "TEXT", 39, 17 },
            { "Location", "TEXT", 56, 17 },
            { "JobRef", "TEXT", 73, 17 },
            { "Manufacturer", "TEXT", 90, 5 },
            { "CalibrationDone", "DATE", 95, 3 },
            { "CalibrationDue", "DATE", 98, 3 },
            { "Barcode", "TEXT", 101, 25 },
            { "Trace1", "TEXT", 126, 41 },
            { "Trace2", "TEXT", 167, 41 },
            { "Trace3", "BYTE", 208, 41 },
            { "StatusFlags", "INTEGER", 249, 1 },
            { "TimeCooled", "INTEGER", 250, 2 },
            { "CoolingTime", "INTEGER", 252, 2 },
            { "Latitude", "TEXT", 998, 11 },
            { "Longitude", "TEXT", 1009, 11 },
            { "OpBadgeType", "INTEGER", 1020, 1 },
            { "VersionMajor", "BCD", 1022, 1 },
            { "VersionMinor", "BCD", 1023, 1 },
            { "Volts", "ARRAY16", 254, 124 * 2 },
            { "Amps", "ARRAY16", 502, 124 * 2 },
            { "Supply", "ARRAY16", 750, 124 * 2 },
            { "WeldDate", "DATE", 28, 3 },
            { "WeldTime", "TEXT", -6, 0 },
            { "WeldDateTime", "DATETIME", -4, 0 },
            { "SoftwareVersion", "TEXT", -5, 0 },
            { "IsSABUGWeld", "INTEGER", 0, 0 },
            { "SourceFile", "TEXT", -3, 0 },
            { "WeldComplete", "INTEGER", -7, 0 },
            { "SABUGVoltages", "TEXT", 0, 0 },
        };

        // File specification for Gator/Cougar welders
        // Format: [FieldName, Type, SourceField, Count, Required]
        public static readonly object[,] FileSpec_GatorWeld = new object[,]
        {
            { "UnitType", "TEXT", "", -1, "Y" },
            { "SerialNumber", "TEXT", "", -2, "Y" },
    
            // Environmental and General
            { "Weather", "TEXT", "Weather", 1, "N" },
            { "Ground", "TEXT", "Ground", 1, "N" },
            { "Earth", "TEXT", "Earth", 1, "N" },
            { "Wind", "TEXT", "Wind", 1, "N" },
            { "DigDepth", "REAL", "DigDepth", 1, "Y" },
            { "Altitude", "REAL", "Altitude", 1, "Y" },
    
            // Service
            { "ServiceDate", "INTEGER", "ServiceDate", 1, "N" },
            { "ServiceMonth", "INTEGER", "ServiceMonth", 1, "N" },
            { "ServiceYear", "INTEGER", "ServiceYear", 1, "N" },
            { "ServiceDueDate", "DATE", "", -5, "N" },
            { "ServiceDueJoint", "INTEGER", "ServiceDueJoint", 1, "N" },
            { "ServiceFlag", "BOOL", "ServiceFlag", 1, "Y" },
            { "PowerFail", "BOOL", "PowerFail", 1, "Y" },
            { "ISO12176Operator", "BOOL", "ISO12176Operator", 1, "N" },
            { "ISO12176Traceability", "BOOL", "ISO12176Traceability", 1, "N" },
    
            // Welding Errors and Misc
            { "CoilPipe", "BOOL", "CoilPipe", 1, "Y" },
            { "AmbTempError", "BOOL", "AmbTempError", 1, "N" },
            { "IntTempError", "BOOL", "IntTempError", 1, "N" },
            { "ExtrapolatedData", "BOOL", "ExtrapolatedData", 1, "Y" },
            { "DummyJoint", "BOOL", "DummyJoint", 1, "N" },
            { "DualPressure", "BOOL", "DualPressure", 1, "Y" },
            { "FinalBeadOK", "BOOL", "FinalBeadOK", 1, "Y" },
    
            // All Targets
            { "TargetHeaterTemperature", "REAL", "TargetHeaterTemperature", 1, "Y" },
            { "TargetBeadPressure", "REAL", "TargetBeadPressure", 1, "Y" },
            { "TargetBeadDistance", "REAL", "TargetBeadDistance", 1, "Y" },
            { "TargetBeadPIT", "REAL", "TargetBeadPIT", 1, "Y" },
            { "TargetBeadTime", "REAL", "TargetBeadTime", 1, "Y" },
            { "TargetExpansionTime", "REAL", "TargetExpansionTime", 1, "Y" },
            { "TargetExpansionDistance", "REAL", "TargetExpansionDistance", 1, "Y" },
            { "TargetSoakTime", "REAL", "TargetSoakTime", 1, "Y" },
            { "TargetSoakPressure", "REAL", "TargetSoakPressure", 1, "Y" },
            { "TargetFusionPIT", "REAL", "TargetFusionPIT", 1, "Y" },
            { "TargetFusionTime", "REAL", "TargetFusionTime", 1, "Y" },
            { "TargetFusionPressure", "REAL", "TargetFusionPressure", 1, "Y" },
            { "TargetCoolTime", "REAL", "TargetCoolTime", 1, "Y" },
            { "TargetCoolPressure", "REAL", "TargetCoolPressure", 1, "Y" },
            { "TargetSecondaryCoolTime", "REAL", "TargetSecondaryCoolTime", 1, "N" },
            { "TargetSecondaryCoolPressure", "REAL", "TargetSecondaryCoolPressure", 1, "N" },
            { "TargetDwellTime", "REAL", "TargetDwellTime", 1, "N" },

            // All Achieved Parameters
            { "AchievedHeaterTemperature", "REAL", "AchievedHeaterTemperature", 1, "Y" },
            { "AchievedBeadPressure", "REAL", "AchievedBeadPressure", 1, "Y" },
            { "AchievedBeadDistance", "REAL", "AchievedBeadDistance", 1, "Y" },
            { "AchievedBeadPIT", "REAL", "AchievedBeadPIT", 1, "Y" },
            { "AchievedBeadTime", "REAL", "AchievedBeadTime", 1, "Y" },
            { "AchievedExpansionTime", "REAL", "AchievedExpansionTime", 1, "Y" },
            { "AchievedExpansionDistance", "REAL", "AchievedExpansionDistance", 1, "Y" },
            { "AchievedSoakTime", "REAL", "AchievedSoakTime", 1, "Y" },
            { "AchievedSoakPressure", "REAL", "AchievedSoakPressure", 1, "Y" },
            { "AchievedFusionPIT", "REAL", "AchievedFusionPIT", 1, "Y" },
            { "AchievedFusionTime", "REAL", "AchievedFusionTime", 1, "Y" },
            { "AchievedFusionPressure", "REAL", "AchievedFusionPressure", 1, "Y" },
            { "AchievedCoolTime", "REAL", "AchievedCoolTime", 1, "Y" },
            { "AchievedCoolPressure", "REAL", "AchievedCoolPressure", 1, "Y" },
            { "AchievedSecondaryCoolTime", "REAL", "AchievedSecondaryCoolTime", 1, "N" },
            { "AchievedSecondaryCoolPressure", "REAL", "AchievedSecondaryCoolPressure", 1, "N" },
            { "AchievedDwellTime", "REAL", "AchievedDwellTime", 1, "Y" },

            // All Drag and Temperature
            { "DynamicDrag", "REAL", "DynamicDrag", 1, "Y" },
            { "PeakDrag", "REAL", "PeakDrag", 1, "Y" },
            { "AmbientTemp", "REAL", "AmbientTemp", 1, "Y" },
            { "InternalTemp", "REAL", "InternalTemp", 1, "N" },
            { "HeaterTolerance", "INTEGER", "HeaterTolerance", 1, "Y" },

            // All Pipe Info
            { "Pipe1Material", "TEXT", "Pipe1Material", 1, "Y" },
            { "Pipe1Colour", "TEXT", "Pipe1Colour", 1, "Y" },
            { "Pipe1Component", "TEXT", "Pipe1Component", 1, "N" },
            { "Pipe1Length", "REAL", "Pipe1Length", 1, "N" },
            { "Pipe1ActualDiameter", "TEXT", "Pipe1ActualDiameter", 1, "Y" },
            { "Pipe1ActualSDR", "TEXT", "Pipe1ActualSDR", 1, "Y" },
            { "Pipe2Material", "TEXT", "Pipe2Material", 1, "Y" },
            { "Pipe2Colour", "TEXT", "Pipe2Colour", 1, "Y" },
            { "Pipe2Component", "TEXT", "Pipe2Component", 1, "N" },
            { "Pipe2Length", "REAL", "Pipe2Length", 1, "N" },
            { "Pipe2ActualDiameter", "TEXT", "Pipe2ActualDiameter", 1, "Y" },
            { "Pipe2ActualSDR", "TEXT", "Pipe2ActualSDR", 1, "Y" },

            // All Continuation Details
            { "Pipe1Batch", "TEXT", "Pipe1Batch", 1, "Y" },
            { "Pipe2Batch", "TEXT", "Pipe2Batch", 1, "Y" },
            { "ChassisType", "TEXT", "ChassisType", 1, "Y" },
            { "WeldingStandard", "TEXT", "WeldingStandard", 1, "Y" },
            { "Operator", "TEXT", "Operator", 1, "Y" },
            { "Location", "TEXT", "Location", 1, "Y" },
            { "Optional1", "TEXT", "Optional1", 1, "N" },
            { "Optional2", "TEXT", "Optional2", 1, "N" },
            { "Optional3", "TEXT", "Optional3", 1, "N" },
    
            // Project & Date/Time (all required)
            { "Project", "TEXT", "Project", 1, "Y" },
            { "ProjectJointNumber", "TEXT", "ProjectJointNumber", 1, "Y" },
            { "WeldNumber", "INTEGER", "JointNumber", 1, "Y" },
            { "JointStatus", "TEXT", "JointStatus", 1, "Y" },
            { "WeldTime", "TIME", "RTCTime", 1, "Y" },
            { "WeldDate", "DATE", "RTCDate", 1, "Y" },
            { "WeldDateTime", "DATETIME", "", -4, "Y" },
    
            // Software and Source
            { "SoftwareVersion", "TEXT", "SWIssue", -6, "Y" },
            { "SourceFile", "TEXT", "", -3, "Y" }
        };

        // File specification for SuperBox IV welders
        // Format: [FieldName, Type, SourceField, Count, Required]
        public static readonly object[,] FileSpec_SboxWeld = new object[,]
        {
            { "UnitType", "TEXT", "", -1, "Y" },
            { "SerialNumber", "TEXT", "", -2, "Y" },
    
            // Environmental
            { "Ground", "INTEGER", "Ground", 1, "N" },
            { "Earth", "INTEGER", "Earth", 1, "N" },
            { "Wind", "INTEGER", "Wind", 1, "N" },

            // Service and Flags
            { "ServiceFlag", "BOOL", "ServiceFlag", 1, "N" },
            { "CoolTimeEnabled", "BOOL", "CoolTimeEnabled", 1, "Y" },
            { "FittingType", "INTEGER", "FittingType", 1, "Y" },
            { "WrittentoFlash", "BOOL", "WrittentoFlash", 1, "N" },
            { "IntTempError", "BOOL", "IntTempError", 1, "Y" },
            { "AmbTempError", "BOOL", "AmbTempError", 1, "Y" },
            { "ISO12176Operator", "BOOL", "ISO12176Operator", 1, "Y" },
            { "ISO12176Traceability", "BOOL", "ISO12176Traceability", 1, "Y" },
    
            // Barcode & Batch Information
            { "BarcodeString", "TEXT", "BarcodeString", 1, "Y" },
            { "FittingBatch", "TEXT", "FittingBatch", 1, "Y" },
            { "Component1Batch", "TEXT", "Component1Batch", 1, "Y" },
            { "Component2Batch", "TEXT", "Component2Batch", 1, "Y" },
            { "OptionalFittingData", "TEXT", "OptionalFittingData", 1, "Y" },
            { "Component1Type", "TEXT", "Component1Type", 1, "Y" },
            { "Component2Type", "TEXT", "Component2Type", 1, "Y" },
            { "Component3Type", "TEXT", "Component3Type", 1, "N" },
    
            // Job Details & Date/Time (all required)
            { "Operator", "TEXT", "Operator", 1, "Y" },
            { "JobNo", "TEXT", "JobNo", 1, "Y" },
            { "ProjectJointNumber", "TEXT", "ProjectJointNumber", 1, "Y" },
            { "Location", "TEXT", "Location", 1, "Y" },
            { "Optional1", "TEXT", "Optional1", 1, "Y" },
            { "Optional2", "TEXT", "Optional2", 1, "Y" },
            { "WeldNumber", "INTEGER", "JointNumber", 1, "Y" },
            { "WeldTime", "TIME", "RTCTime", 1, "Y" },
            { "WeldDate", "DATE", "RTCDate", 1, "Y" },
    
            // All Welding Parameters
            { "TargetRCoil", "REAL", "TargetRCoil", 1, "Y" },
            { "ToleranceRCoil", "REAL", "ToleranceRCoil", 1, "Y" },
            { "ActualRCoil", "REAL", "ActualRCoil", 1, "Y" },
            { "TargetEnergy", "REAL", "TargetEnergy", 1, "Y" },
            { "TargetFusionTime", "REAL", "TargetFusionTime", 1, "Y" },
            { "TargetVoltage", "REAL", "TargetVoltage", 1, "Y" },
            { "AchievedFusionTime", "REAL", "AchievedFusionTime", 1, "Y" },
            { "AchievedEnergy", "REAL", "AchievedEnergy", 1, "Y" },
            { "TargetCoolTime", "REAL", "TargetCoolTime", 1, "Y" },
            { "AchievedCoolTime", "REAL", "AchievedCoolTime", 1, "Y" },
            { "JointStatus", "INTEGER", "JointStatus", 1, "Y" },
            { "ValidSampleCount", "INTEGER", "ValidSampleCount", 1, "Y" },
    
            // Telemetry Arrays (all required)
            { "Time", "ARRAYREAL", "Time0", 11, "Y" },
            { "InVolt", "ARRAYREAL", "InVolt0", 11, "Y" },
            { "OutVolt", "ARRAYREAL", "OutVolt0", 11, "Y" },
            { "OutAmp", "ARRAYREAL", "OutAmp0", 11, "Y" },
            { "Energy", "ARRAYREAL", "Energy0", 11, "Y" },

            // Depth, Environmental & Software
            { "DigDepth", "REAL", "DigDepth", 1, "Y" },
            { "Altitude", "REAL", "Altitude", 1, "Y" },
            { "AmbientTemp", "REAL", "AmbientTemp", 1, "Y" },
            { "InternalTemp", "REAL", "InternalTemp", 1, "Y" },
            { "Frequency", "REAL", "Frequency", 1, "Y" },
            { "SoftwareVersion", "TEXT", "SWIssue", -6, "N" },

            // Service
            { "ServiceDate", "INTEGER", "ServiceDate", 1, "N" },
            { "ServiceMonth", "INTEGER", "ServiceMonth", 1, "N" },
            { "ServiceYear", "INTEGER", "ServiceYear", 1, "N" },
            { "ServiceDueJoint", "INTEGER", "ServiceDueJoint", 1, "N" },
            { "ServiceDueDate", "DATE", "", -5, "N" },
            { "SourceFile", "TEXT", "", -3, "Y" },
            { "WeldComplete", "BOOL", "", -7, "Y" },
            { "WeldDateTime", "DATETIME", "", -4, "Y" },
        };
    }
}
