namespace FendaNor.Languages {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class fi_FI {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal fi_FI() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FendaNor.Languages.fi-FI", typeof(fi_FI).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string L300DPI {
            get {
                return ResourceManager.GetString("L300DPI", resourceCulture);
            }
        }

        internal static string LAchieved {
            get {
                return ResourceManager.GetString("LAchieved", resourceCulture);
            }
        }

        internal static string LActiveFilters {
            get {
                return ResourceManager.GetString("LActiveFilters", resourceCulture);
            }
        }

        internal static string LActualCoolingTime {
            get {
                return ResourceManager.GetString("LActualCoolingTime", resourceCulture);
            }
        }

        internal static string LActualWeldingTime {
            get {
                return ResourceManager.GetString("LActualWeldingTime", resourceCulture);
            }
        }

        internal static string LADCCurrent {
            get {
                return ResourceManager.GetString("LADCCurrent", resourceCulture);
            }
        }

        internal static string LAddFilters {
            get {
                return ResourceManager.GetString("LAddFilters", resourceCulture);
            }
        }

        internal static string lang_arSA {
            get {
                return ResourceManager.GetString("lang_arSA", resourceCulture);
            }
        }

        internal static string lang_bgBG {
            get {
                return ResourceManager.GetString("lang_bgBG", resourceCulture);
            }
        }

        internal static string lang_caES {
            get {
                return ResourceManager.GetString("lang_caES", resourceCulture);
            }
        }

        internal static string lang_chCH {
            get {
                return ResourceManager.GetString("lang_chCH", resourceCulture);
            }
        }

        internal static string lang_csCZ {
            get {
                return ResourceManager.GetString("lang_csCZ", resourceCulture);
            }
        }

        internal static string lang_daDK {
            get {
                return ResourceManager.GetString("lang_daDK", resourceCulture);
            }
        }

        internal static string lang_deDE {
            get {
                return ResourceManager.GetString("lang_deDE", resourceCulture);
            }
        }

        internal static string lang_elGR {
            get {
                return ResourceManager.GetString("lang_elGR", resourceCulture);
            }
        }

        internal static string lang_enAU {
            get {
                return ResourceManager.GetString("lang_enAU", resourceCulture);
            }
        }

        internal static string lang_enGB {
            get {
                return ResourceManager.GetString("lang_enGB", resourceCulture);
            }
        }

        internal static string lang_esES {
            get {
                return ResourceManager.GetString("lang_esES", resourceCulture);
            }
        }

        internal static string lang_faIR {
            get {
                return ResourceManager.GetString("lang_faIR", resourceCulture);
            }
        }

        internal static string lang_fiFI {
            get {
                return ResourceManager.GetString("lang_fiFI", resourceCulture);
            }
        }

        internal static string lang_frFR {
            get {
                return ResourceManager.GetString("lang_frFR", resourceCulture);
            }
        }

        internal static string lang_hrHR {
            get {
                return ResourceManager.GetString("lang_hrHR", resourceCulture);
            }
        }

        internal static string lang_huHU {
            get {
                return ResourceManager.GetString("lang_huHU", resourceCulture);
            }
        }

        internal static string lang_itIT {
            get {
                return ResourceManager.GetString("lang_itIT", resourceCulture);
            }
        }

        internal static string lang_nlNL {
            get {
                return ResourceManager.GetString("lang_nlNL", resourceCulture);
            }
        }

        internal static string lang_plPL {
            get {
                return ResourceManager.GetString("lang_plPL", resourceCulture);
            }
        }

        internal static string lang_ptPT {
            get {
                return ResourceManager.GetString("lang_ptPT", resourceCulture);
            }
        }

        internal static string lang_roRO {
            get {
                return ResourceManager.GetString("lang_roRO", resourceCulture);
            }
        }

        internal static string lang_ruRU {
            get {
                return ResourceManager.GetString("lang_ruRU", resourceCulture);
            }
        }

        internal static string lang_seNO {
            get {
                return ResourceManager.GetString("lang_seNO", resourceCulture);
            }
        }

        internal static string lang_skSK {
            get {
                return ResourceManager.GetString("lang_skSK", resourceCulture);
            }
        }

        internal static string lang_svSE {
            get {
                return ResourceManager.GetString("lang_svSE", resourceCulture);
            }
        }

        internal static string lang_trTR {
            get {
                return ResourceManager.GetString("lang_trTR", resourceCulture);
            }
        }

        internal static string lang_zhCN {
            get {
                return ResourceManager.GetString("lang_zhCN", resourceCulture);
            }
        }

        internal static string LAvailableRecords {
            get {
                return ResourceManager.GetString("LAvailableRecords", resourceCulture);
            }
        }

        internal static string LAvg {
            get {
                return ResourceManager.GetString("LAvg", resourceCulture);
            }
        }

        internal static string LBarcode {
            get {
                return ResourceManager.GetString("LBarcode", resourceCulture);
            }
        }

        internal static string LBeadDistance {
            get {
                return ResourceManager.GetString("LBeadDistance", resourceCulture);
            }
        }

        internal static string LBeadPIT {
            get {
                return ResourceManager.GetString("LBeadPIT", resourceCulture);
            }
        }

        internal static string LBeadPressure {
            get {
                return ResourceManager.GetString("LBeadPressure", resourceCulture);
            }
        }

        internal static string LBeadTime {
            get {
                return ResourceManager.GetString("LBeadTime", resourceCulture);
            }
        }

        internal static string LBluetoothIdent {
            get {
                return ResourceManager.GetString("LBluetoothIdent", resourceCulture);
            }
        }

        internal static string LButtFusionJointDetails {
            get {
                return ResourceManager.GetString("LButtFusionJointDetails", resourceCulture);
            }
        }

        internal static string LObvaraCompanyAddress {
            get {
                return ResourceManager.GetString("LObvaraCompanyAddress", resourceCulture);
            }
        }

        internal static string LObvaraCompanyTitle {
            get {
                return ResourceManager.GetString("LObvaraCompanyTitle", resourceCulture);
            }
        }

        internal static string LObvaraCompanyWebsitePhoneEmail {
            get {
                return ResourceManager.GetString("LObvaraCompanyWebsitePhoneEmail", resourceCulture);
            }
        }

        internal static string LCalibratedBy {
            get {
                return ResourceManager.GetString("LCalibratedBy", resourceCulture);
            }
        }

        internal static string LCalibrationDatesNotice {
            get {
                return ResourceManager.GetString("LCalibrationDatesNotice", resourceCulture);
            }
        }

        internal static string LCalibrationDone {
            get {
                return ResourceManager.GetString("LCalibrationDone", resourceCulture);
            }
        }

        internal static string LCalibrationDue {
            get {
                return ResourceManager.GetString("LCalibrationDue", resourceCulture);
            }
        }

        internal static string LCaliCompanyTitle {
            get {
                return ResourceManager.GetString("LCaliCompanyTitle", resourceCulture);
            }
        }

        internal static string LCaliRec {
            get {
                return ResourceManager.GetString("LCaliRec", resourceCulture);
            }
        }

        internal static string LChassisType {
            get {
                return ResourceManager.GetString("LChassisType", resourceCulture);
            }
        }

        internal static string LClamped {
            get {
                return ResourceManager.GetString("LClamped", resourceCulture);
            }
        }

        internal static string LCoilPipe {
            get {
                return ResourceManager.GetString("LCoilPipe", resourceCulture);
            }
        }

        internal static string LColour {
            get {
                return ResourceManager.GetString("LColour", resourceCulture);
            }
        }

        internal static string LCompanyAddress {
            get {
                return ResourceManager.GetString("LCompanyAddress", resourceCulture);
            }
        }

        internal static string LCompanyContact {
            get {
                return ResourceManager.GetString("LCompanyContact", resourceCulture);
            }
        }

        internal static string LCompanyName {
            get {
                return ResourceManager.GetString("LCompanyName", resourceCulture);
            }
        }

        internal static string LCompMaterial {
            get {
                return ResourceManager.GetString("LCompMaterial", resourceCulture);
            }
        }

        internal static string LComponent {
            get {
                return ResourceManager.GetString("LComponent", resourceCulture);
            }
        }

        internal static string LComponentBatch1 {
            get {
                return ResourceManager.GetString("LComponentBatch1", resourceCulture);
            }
        }

        internal static string LComponentBatch2 {
            get {
                return ResourceManager.GetString("LComponentBatch2", resourceCulture);
            }
        }

        internal static string LCoolingTime {
            get {
                return ResourceManager.GetString("LCoolingTime", resourceCulture);
            }
        }

        internal static string LCoolPressure {
            get {
                return ResourceManager.GetString("LCoolPressure", resourceCulture);
            }
        }

        internal static string LCoolTime {
            get {
                return ResourceManager.GetString("LCoolTime", resourceCulture);
            }
        }

        internal static string LCopyright {
            get {
                return ResourceManager.GetString("LCopyright", resourceCulture);
            }
        }

        internal static string LCoupler {
            get {
                return ResourceManager.GetString("LCoupler", resourceCulture);
            }
        }

        internal static string LCS15WA {
            get {
                return ResourceManager.GetString("LCS15WA", resourceCulture);
            }
        }

        internal static string LCurrentSurge {
            get {
                return ResourceManager.GetString("LCurrentSurge", resourceCulture);
            }
        }

        internal static string LDataMode {
            get {
                return ResourceManager.GetString("LDataMode", resourceCulture);
            }
        }

        internal static string LDate {
            get {
                return ResourceManager.GetString("LDate", resourceCulture);
            }
        }

        internal static string LDateTime {
            get {
                return ResourceManager.GetString("LDateTime", resourceCulture);
            }
        }

        internal static string LDeclaration {
            get {
                return ResourceManager.GetString("LDeclaration", resourceCulture);
            }
        }

        internal static string LDetails {
            get {
                return ResourceManager.GetString("LDetails", resourceCulture);
            }
        }

        internal static string LDetailsOfAllWelds {
            get {
                return ResourceManager.GetString("LDetailsOfAllWelds", resourceCulture);
            }
        }

        internal static string LDetailsOfCurrentJoint {
            get {
                return ResourceManager.GetString("LDetailsOfCurrentJoint", resourceCulture);
            }
        }

        internal static string LDetailsOfCurrentWeld {
            get {
                return ResourceManager.GetString("LDetailsOfCurrentWeld", resourceCulture);
            }
        }

        internal static string LDiameter {
            get {
                return ResourceManager.GetString("LDiameter", resourceCulture);
            }
        }

        internal static string LDiameter1 {
            get {
                return ResourceManager.GetString("LDiameter1", resourceCulture);
            }
        }

        internal static string LDiameter2 {
            get {
                return ResourceManager.GetString("LDiameter2", resourceCulture);
            }
        }

        internal static string LDrag {
            get {
                return ResourceManager.GetString("LDrag", resourceCulture);
            }
        }

        internal static string LDualPressure {
            get {
                return ResourceManager.GetString("LDualPressure", resourceCulture);
            }
        }

        internal static string LDummyJoint {
            get {
                return ResourceManager.GetString("LDummyJoint", resourceCulture);
            }
        }

        internal static string LDuration {
            get {
                return ResourceManager.GetString("LDuration", resourceCulture);
            }
        }

        internal static string LDVMCurrent {
            get {
                return ResourceManager.GetString("LDVMCurrent", resourceCulture);
            }
        }

        internal static string LDVMVoltage {
            get {
                return ResourceManager.GetString("LDVMVoltage", resourceCulture);
            }
        }

        internal static string LDwellTime {
            get {
                return ResourceManager.GetString("LDwellTime", resourceCulture);
            }
        }

        internal static string LDynamic {
            get {
                return ResourceManager.GetString("LDynamic", resourceCulture);
            }
        }

        internal static string LECUCapabilities {
            get {
                return ResourceManager.GetString("LECUCapabilities", resourceCulture);
            }
        }

        internal static string LElbow {
            get {
                return ResourceManager.GetString("LElbow", resourceCulture);
            }
        }

        internal static string LEnergy {
            get {
                return ResourceManager.GetString("LEnergy", resourceCulture);
            }
        }

        internal static string LError {
            get {
                return ResourceManager.GetString("LError", resourceCulture);
            }
        }

        internal static string LErrorValidPrinter {
            get {
                return ResourceManager.GetString("LErrorValidPrinter", resourceCulture);
            }
        }

        internal static string LExcessOutputCurrent {
            get {
                return ResourceManager.GetString("LExcessOutputCurrent", resourceCulture);
            }
        }

        internal static string LExcessOutputVoltage {
            get {
                return ResourceManager.GetString("LExcessOutputVoltage", resourceCulture);
            }
        }

        internal static string LExpansionDistance {
            get {
                return ResourceManager.GetString("LExpansionDistance", resourceCulture);
            }
        }

        internal static string LExpansionTime {
            get {
                return ResourceManager.GetString("LExpansionTime", resourceCulture);
            }
        }

        internal static string LExtrapolatedData {
            get {
                return ResourceManager.GetString("LExtrapolatedData", resourceCulture);
            }
        }

        internal static string LFinalBeadOK {
            get {
                return ResourceManager.GetString("LFinalBeadOK", resourceCulture);
            }
        }

        internal static string LFirmwareVersion {
            get {
                return ResourceManager.GetString("LFirmwareVersion", resourceCulture);
            }
        }

        internal static string LFitting {
            get {
                return ResourceManager.GetString("LFitting", resourceCulture);
            }
        }

        internal static string LFittingBatch {
            get {
                return ResourceManager.GetString("LFittingBatch", resourceCulture);
            }
        }

        internal static string LFittingDisconnected {
            get {
                return ResourceManager.GetString("LFittingDisconnected", resourceCulture);
            }
        }

        internal static string LFittingDisconnectedCool {
            get {
                return ResourceManager.GetString("LFittingDisconnectedCool", resourceCulture);
            }
        }

        internal static string LFlipFlopBox {
            get {
                return ResourceManager.GetString("LFlipFlopBox", resourceCulture);
            }
        }

        internal static string LFusionParams {
            get {
                return ResourceManager.GetString("LFusionParams", resourceCulture);
            }
        }

        internal static string LFusionPIT {
            get {
                return ResourceManager.GetString("LFusionPIT", resourceCulture);
            }
        }

        internal static string LFusionPressure {
            get {
                return ResourceManager.GetString("LFusionPressure", resourceCulture);
            }
        }

        internal static string LFusionTime {
            get {
                return ResourceManager.GetString("LFusionTime", resourceCulture);
            }
        }

        internal static string LGeneral {
            get {
                return ResourceManager.GetString("LGeneral", resourceCulture);
            }
        }

        internal static string LGeneralDetails {
            get {
                return ResourceManager.GetString("LGeneralDetails", resourceCulture);
            }
        }

        internal static string LGPSDataUpdated {
            get {
                return ResourceManager.GetString("LGPSDataUpdated", resourceCulture);
            }
        }

        internal static string LGraph {
            get {
                return ResourceManager.GetString("LGraph", resourceCulture);
            }
        }

        internal static string LHeaterTemperature {
            get {
                return ResourceManager.GetString("LHeaterTemperature", resourceCulture);
            }
        }

        internal static string LHighCurrent {
            get {
                return ResourceManager.GetString("LHighCurrent", resourceCulture);
            }
        }

        internal static string LHighVolt {
            get {
                return ResourceManager.GetString("LHighVolt", resourceCulture);
            }
        }

        internal static string LImages {
            get {
                return ResourceManager.GetString("LImages", resourceCulture);
            }
        }

        internal static string LImportImage {
            get {
                return ResourceManager.GetString("LImportImage", resourceCulture);
            }
        }

        internal static string LIncompleteJoint {
            get {
                return ResourceManager.GetString("LIncompleteJoint", resourceCulture);
            }
        }

        internal static string LInvalid {
            get {
                return ResourceManager.GetString("LInvalid", resourceCulture);
            }
        }

        internal static string LJobReference {
            get {
                return ResourceManager.GetString("LJobReference", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Liitoksen päivä ja aika.
        /// </summary>
        internal static string LJointDateTime {
            get {
                return ResourceManager.GetString("LJointDateTime", resourceCulture);
            }
        }
        
        internal static string LJointComplete {
            get {
                return ResourceManager.GetString("LJointComplete", resourceCulture);
            }
        }

        internal static string LJointDate {
            get {
                return ResourceManager.GetString("LJointDate", resourceCulture);
            }
        }

        internal static string LJointNumber {
            get {
                return ResourceManager.GetString("LJointNumber", resourceCulture);
            }
        }

        internal static string LJointPipeDetails {
            get {
                return ResourceManager.GetString("LJointPipeDetails", resourceCulture);
            }
        }

        internal static string LJointStatus {
            get {
                return ResourceManager.GetString("LJointStatus", resourceCulture);
            }
        }

        internal static string LLanguage {
            get {
                return ResourceManager.GetString("LLanguage", resourceCulture);
            }
        }

        internal static string LLatitude {
            get {
                return ResourceManager.GetString("LLatitude", resourceCulture);
            }
        }

        internal static string LLeadResistance {
            get {
                return ResourceManager.GetString("LLeadResistance", resourceCulture);
            }
        }

        internal static string LLength {
            get {
                return ResourceManager.GetString("LLength", resourceCulture);
            }
        }

        internal static string LLocation {
            get {
                return ResourceManager.GetString("LLocation", resourceCulture);
            }
        }

        internal static string LLongitude {
            get {
                return ResourceManager.GetString("LLongitude", resourceCulture);
            }
        }

        internal static string LLotCode {
            get {
                return ResourceManager.GetString("LLotCode", resourceCulture);
            }
        }

        internal static string LLowCurr {
            get {
                return ResourceManager.GetString("LLowCurr", resourceCulture);
            }
        }

        internal static string LLowVolt {
            get {
                return ResourceManager.GetString("LLowVolt", resourceCulture);
            }
        }

        internal static string LManual {
            get {
                return ResourceManager.GetString("LManual", resourceCulture);
            }
        }

        internal static string LManufacturer {
            get {
                return ResourceManager.GetString("LManufacturer", resourceCulture);
            }
        }

        internal static string LMap {
            get {
                return ResourceManager.GetString("LMap", resourceCulture);
            }
        }

        internal static string LMatType {
            get {
                return ResourceManager.GetString("LMatType", resourceCulture);
            }
        }

        internal static string LMax {
            get {
                return ResourceManager.GetString("LMax", resourceCulture);
            }
        }

        internal static string LMFR {
            get {
                return ResourceManager.GetString("LMFR", resourceCulture);
            }
        }

        internal static string LMin {
            get {
                return ResourceManager.GetString("LMin", resourceCulture);
            }
        }

        internal static string LMissingDataText {
            get {
                return ResourceManager.GetString("LMissingDataText", resourceCulture);
            }
        }

        internal static string LMonoCoupler {
            get {
                return ResourceManager.GetString("LMonoCoupler", resourceCulture);
            }
        }

        internal static string LMultiple {
            get {
                return ResourceManager.GetString("LMultiple", resourceCulture);
            }
        }

        internal static string LNo {
            get {
                return ResourceManager.GetString("LNo", resourceCulture);
            }
        }

        internal static string LNone {
            get {
                return ResourceManager.GetString("LNone", resourceCulture);
            }
        }

        internal static string LOperatingVoltage {
            get {
                return ResourceManager.GetString("LOperatingVoltage", resourceCulture);
            }
        }

        internal static string LOperator {
            get {
                return ResourceManager.GetString("LOperator", resourceCulture);
            }
        }

        internal static string LOperatorBadge {
            get {
                return ResourceManager.GetString("LOperatorBadge", resourceCulture);
            }
        }

        internal static string LOptional {
            get {
                return ResourceManager.GetString("LOptional", resourceCulture);
            }
        }

        internal static string LOptional1 {
            get {
                return ResourceManager.GetString("LOptional1", resourceCulture);
            }
        }

        internal static string LOptional2 {
            get {
                return ResourceManager.GetString("LOptional2", resourceCulture);
            }
        }

        internal static string LOptional3 {
            get {
                return ResourceManager.GetString("LOptional3", resourceCulture);
            }
        }

        internal static string LOptionalFittingData {
            get {
                return ResourceManager.GetString("LOptionalFittingData", resourceCulture);
            }
        }

        internal static string LOutputCalibration {
            get {
                return ResourceManager.GetString("LOutputCalibration", resourceCulture);
            }
        }

        internal static string LOutputCurrent {
            get {
                return ResourceManager.GetString("LOutputCurrent", resourceCulture);
            }
        }

        internal static string LOutputVoltage {
            get {
                return ResourceManager.GetString("LOutputVoltage", resourceCulture);
            }
        }

        internal static string LOwner {
            get {
                return ResourceManager.GetString("LOwner", resourceCulture);
            }
        }

        internal static string LOwnerDetails1 {
            get {
                return ResourceManager.GetString("LOwnerDetails1", resourceCulture);
            }
        }

        internal static string LOwnerDetails2 {
            get {
                return ResourceManager.GetString("LOwnerDetails2", resourceCulture);
            }
        }

        internal static string LOwnerDetsInfo {
            get {
                return ResourceManager.GetString("LOwnerDetsInfo", resourceCulture);
            }
        }

        internal static string LPeak {
            get {
                return ResourceManager.GetString("LPeak", resourceCulture);
            }
        }

        internal static string LPECompound {
            get {
                return ResourceManager.GetString("LPECompound", resourceCulture);
            }
        }

        internal static string LPEDesignation {
            get {
                return ResourceManager.GetString("LPEDesignation", resourceCulture);
            }
        }

        internal static string LPipe1 {
            get {
                return ResourceManager.GetString("LPipe1", resourceCulture);
            }
        }

        internal static string LPipe2 {
            get {
                return ResourceManager.GetString("LPipe2", resourceCulture);
            }
        }

        internal static string LPlantNumber {
            get {
                return ResourceManager.GetString("LPlantNumber", resourceCulture);
            }
        }

        internal static string LPowerFailCool {
            get {
                return ResourceManager.GetString("LPowerFailCool", resourceCulture);
            }
        }

        internal static string LPowerFailed {
            get {
                return ResourceManager.GetString("LPowerFailed", resourceCulture);
            }
        }

        internal static string LPowerFailHeat {
            get {
                return ResourceManager.GetString("LPowerFailHeat", resourceCulture);
            }
        }

        internal static string LPowerRelayFail {
            get {
                return ResourceManager.GetString("LPowerRelayFail", resourceCulture);
            }
        }

        internal static string LPreparingDocument {
            get {
                return ResourceManager.GetString("LPreparingDocument", resourceCulture);
            }
        }

        internal static string LProdBatch {
            get {
                return ResourceManager.GetString("LProdBatch", resourceCulture);
            }
        }

        internal static string LProdDate {
            get {
                return ResourceManager.GetString("LProdDate", resourceCulture);
            }
        }

        internal static string LProdSite {
            get {
                return ResourceManager.GetString("LProdSite", resourceCulture);
            }
        }

        internal static string LProductCode {
            get {
                return ResourceManager.GetString("LProductCode", resourceCulture);
            }
        }

        internal static string LProject {
            get {
                return ResourceManager.GetString("LProject", resourceCulture);
            }
        }

        internal static string LProjectWeldNo {
            get {
                return ResourceManager.GetString("LProjectWeldNo", resourceCulture);
            }
        }

        internal static string LRaytrans {
            get {
                return ResourceManager.GetString("LRaytrans", resourceCulture);
            }
        }

        internal static string LRecord {
            get {
                return ResourceManager.GetString("LRecord", resourceCulture);
            }
        }

        internal static string LRecordNumber {
            get {
                return ResourceManager.GetString("LRecordNumber", resourceCulture);
            }
        }

        internal static string LRecordsAlreadyImported {
            get {
                return ResourceManager.GetString("LRecordsAlreadyImported", resourceCulture);
            }
        }

        internal static string LReduction {
            get {
                return ResourceManager.GetString("LReduction", resourceCulture);
            }
        }

        internal static string LResistance {
            get {
                return ResourceManager.GetString("LResistance", resourceCulture);
            }
        }

        internal static string LResistanceCalibration {
            get {
                return ResourceManager.GetString("LResistanceCalibration", resourceCulture);
            }
        }

        internal static string LResistanceTolerance {
            get {
                return ResourceManager.GetString("LResistanceTolerance", resourceCulture);
            }
        }

        internal static string LRing {
            get {
                return ResourceManager.GetString("LRing", resourceCulture);
            }
        }

        internal static string LScannedBarcodesDatasheet {
            get {
                return ResourceManager.GetString("LScannedBarcodesDatasheet", resourceCulture);
            }
        }

        internal static string LScraped {
            get {
                return ResourceManager.GetString("LScraped", resourceCulture);
            }
        }

        internal static string LSDR {
            get {
                return ResourceManager.GetString("LSDR", resourceCulture);
            }
        }

        internal static string LSecCoolPressure {
            get {
                return ResourceManager.GetString("LSecCoolPressure", resourceCulture);
            }
        }

        internal static string LSecCoolTime {
            get {
                return ResourceManager.GetString("LSecCoolTime", resourceCulture);
            }
        }

        internal static string LSelectImage {
            get {
                return ResourceManager.GetString("LSelectImage", resourceCulture);
            }
        }

        internal static string LSerialNumber {
            get {
                return ResourceManager.GetString("LSerialNumber", resourceCulture);
            }
        }

        internal static string LServiceDueDate {
            get {
                return ResourceManager.GetString("LServiceDueDate", resourceCulture);
            }
        }

        internal static string LServiceDueJoint {
            get {
                return ResourceManager.GetString("LServiceDueJoint", resourceCulture);
            }
        }

        internal static string LServiceRequired {
            get {
                return ResourceManager.GetString("LServiceRequired", resourceCulture);
            }
        }

        internal static string LSetpoint {
            get {
                return ResourceManager.GetString("LSetpoint", resourceCulture);
            }
        }

        internal static string LSettings {
            get {
                return ResourceManager.GetString("LSettings", resourceCulture);
            }
        }

        internal static string LShowDetailsOverlay {
            get {
                return ResourceManager.GetString("LShowDetailsOverlay", resourceCulture);
            }
        }

        internal static string LSigned {
            get {
                return ResourceManager.GetString("LSigned", resourceCulture);
            }
        }

        internal static string LSingleSocket {
            get {
                return ResourceManager.GetString("LSingleSocket", resourceCulture);
            }
        }

        internal static string LSize1 {
            get {
                return ResourceManager.GetString("LSize1", resourceCulture);
            }
        }

        internal static string LSize2 {
            get {
                return ResourceManager.GetString("LSize2", resourceCulture);
            }
        }

        internal static string LSoakPressure {
            get {
                return ResourceManager.GetString("LSoakPressure", resourceCulture);
            }
        }

        internal static string LSoakTime {
            get {
                return ResourceManager.GetString("LSoakTime", resourceCulture);
            }
        }

        internal static string LSoftwareVersion {
            get {
                return ResourceManager.GetString("LSoftwareVersion", resourceCulture);
            }
        }

        internal static string LStartRelay {
            get {
                return ResourceManager.GetString("LStartRelay", resourceCulture);
            }
        }

        internal static string LStatus {
            get {
                return ResourceManager.GetString("LStatus", resourceCulture);
            }
        }

        internal static string LStopBtnPress {
            get {
                return ResourceManager.GetString("LStopBtnPress", resourceCulture);
            }
        }

        internal static string LStopPressedCool {
            get {
                return ResourceManager.GetString("LStopPressedCool", resourceCulture);
            }
        }

        internal static string LStopPressedHeat {
            get {
                return ResourceManager.GetString("LStopPressedHeat", resourceCulture);
            }
        }

        internal static string LStuckButton {
            get {
                return ResourceManager.GetString("LStuckButton", resourceCulture);
            }
        }

        internal static string LSummaryOfAllWelds {
            get {
                return ResourceManager.GetString("LSummaryOfAllWelds", resourceCulture);
            }
        }

        internal static string LSummaryOfAllWelds1 {
            get {
                return ResourceManager.GetString("LSummaryOfAllWelds1", resourceCulture);
            }
        }

        internal static string LSummaryOfFilteredJoints {
            get {
                return ResourceManager.GetString("LSummaryOfFilteredJoints", resourceCulture);
            }
        }

        internal static string LSummaryRange {
            get {
                return ResourceManager.GetString("LSummaryRange", resourceCulture);
            }
        }

        internal static string LSupplyADC {
            get {
                return ResourceManager.GetString("LSupplyADC", resourceCulture);
            }
        }

        internal static string LSupplyCalibration {
            get {
                return ResourceManager.GetString("LSupplyCalibration", resourceCulture);
            }
        }

        internal static string LSupplyHighLimit {
            get {
                return ResourceManager.GetString("LSupplyHighLimit", resourceCulture);
            }
        }

        internal static string LSupplyLowLimit {
            get {
                return ResourceManager.GetString("LSupplyLowLimit", resourceCulture);
            }
        }

        internal static string LSupplyVoltage {
            get {
                return ResourceManager.GetString("LSupplyVoltage", resourceCulture);
            }
        }

        internal static string LTappingSaddle {
            get {
                return ResourceManager.GetString("LTappingSaddle", resourceCulture);
            }
        }

        internal static string LTappingTee {
            get {
                return ResourceManager.GetString("LTappingTee", resourceCulture);
            }
        }

        internal static string LTarget {
            get {
                return ResourceManager.GetString("LTarget", resourceCulture);
            }
        }

        internal static string LTargetResistance {
            get {
                return ResourceManager.GetString("LTargetResistance", resourceCulture);
            }
        }

        internal static string LTee {
            get {
                return ResourceManager.GetString("LTee", resourceCulture);
            }
        }

        internal static string LTempCoefficient {
            get {
                return ResourceManager.GetString("LTempCoefficient", resourceCulture);
            }
        }

        internal static string LTemperature {
            get {
                return ResourceManager.GetString("LTemperature", resourceCulture);
            }
        }

        internal static string LTestLoad {
            get {
                return ResourceManager.GetString("LTestLoad", resourceCulture);
            }
        }

        internal static string LTime {
            get {
                return ResourceManager.GetString("LTime", resourceCulture);
            }
        }

        internal static string LTimerTest {
            get {
                return ResourceManager.GetString("LTimerTest", resourceCulture);
            }
        }

        internal static string LTimes10Range {
            get {
                return ResourceManager.GetString("LTimes10Range", resourceCulture);
            }
        }

        internal static string LTimes1Range {
            get {
                return ResourceManager.GetString("LTimes1Range", resourceCulture);
            }
        }

        internal static string LTimes40Range {
            get {
                return ResourceManager.GetString("LTimes40Range", resourceCulture);
            }
        }

        internal static string LTimes4Range {
            get {
                return ResourceManager.GetString("LTimes4Range", resourceCulture);
            }
        }

        internal static string LTo {
            get {
                return ResourceManager.GetString("LTo", resourceCulture);
            }
        }

        internal static string LTraceability {
            get {
                return ResourceManager.GetString("LTraceability", resourceCulture);
            }
        }

        internal static string LTraceability1 {
            get {
                return ResourceManager.GetString("LTraceability1", resourceCulture);
            }
        }

        internal static string LTraceability2 {
            get {
                return ResourceManager.GetString("LTraceability2", resourceCulture);
            }
        }

        internal static string LTraceability3 {
            get {
                return ResourceManager.GetString("LTraceability3", resourceCulture);
            }
        }

        internal static string LTTee {
            get {
                return ResourceManager.GetString("LTTee", resourceCulture);
            }
        }

        internal static string LUnits {
            get {
                return ResourceManager.GetString("LUnits", resourceCulture);
            }
        }

        internal static string LUnknown {
            get {
                return ResourceManager.GetString("LUnknown", resourceCulture);
            }
        }

        internal static string LUserManualNotAvailable {
            get {
                return ResourceManager.GetString("LUserManualNotAvailable", resourceCulture);
            }
        }

        internal static string LValue {
            get {
                return ResourceManager.GetString("LValue", resourceCulture);
            }
        }

        internal static string LVoltage {
            get {
                return ResourceManager.GetString("LVoltage", resourceCulture);
            }
        }

        internal static string LWarningProcessWithNoFilters {
            get {
                return ResourceManager.GetString("LWarningProcessWithNoFilters", resourceCulture);
            }
        }

        internal static string LWeld {
            get {
                return ResourceManager.GetString("LWeld", resourceCulture);
            }
        }

        internal static string LWeldComplete {
            get {
                return ResourceManager.GetString("LWeldComplete", resourceCulture);
            }
        }

        internal static string LWeldDetails {
            get {
                return ResourceManager.GetString("LWeldDetails", resourceCulture);
            }
        }

        internal static string LWeldingNumber {
            get {
                return ResourceManager.GetString("LWeldingNumber", resourceCulture);
            }
        }

        internal static string LWeldingTime {
            get {
                return ResourceManager.GetString("LWeldingTime", resourceCulture);
            }
        }

        internal static string LWeldNumber {
            get {
                return ResourceManager.GetString("LWeldNumber", resourceCulture);
            }
        }

        internal static string LWeldStandard {
            get {
                return ResourceManager.GetString("LWeldStandard", resourceCulture);
            }
        }

        internal static string LWeldUnitDetails {
            get {
                return ResourceManager.GetString("LWeldUnitDetails", resourceCulture);
            }
        }

        internal static string LYes {
            get {
                return ResourceManager.GetString("LYes", resourceCulture);
            }
        }

        internal static string TAbout {
            get {
                return ResourceManager.GetString("TAbout", resourceCulture);
            }
        }

        internal static string TAddSelection {
            get {
                return ResourceManager.GetString("TAddSelection", resourceCulture);
            }
        }

        internal static string TBarChart {
            get {
                return ResourceManager.GetString("TBarChart", resourceCulture);
            }
        }

        internal static string TBrowse {
            get {
                return ResourceManager.GetString("TBrowse", resourceCulture);
            }
        }

        internal static string TCalibrationBrowser {
            get {
                return ResourceManager.GetString("TCalibrationBrowser", resourceCulture);
            }
        }

        internal static string TCancel {
            get {
                return ResourceManager.GetString("TCancel", resourceCulture);
            }
        }

        internal static string TCenter {
            get {
                return ResourceManager.GetString("TCenter", resourceCulture);
            }
        }

        internal static string TClear {
            get {
                return ResourceManager.GetString("TClear", resourceCulture);
            }
        }

        internal static string TClose {
            get {
                return ResourceManager.GetString("TClose", resourceCulture);
            }
        }

        internal static string TCloseFullScreen {
            get {
                return ResourceManager.GetString("TCloseFullScreen", resourceCulture);
            }
        }

        internal static string TCloseMap {
            get {
                return ResourceManager.GetString("TCloseMap", resourceCulture);
            }
        }

        internal static string TCollate {
            get {
                return ResourceManager.GetString("TCollate", resourceCulture);
            }
        }

        internal static string TConfirm {
            get {
                return ResourceManager.GetString("TConfirm", resourceCulture);
            }
        }

        internal static string TConfirmation {
            get {
                return ResourceManager.GetString("TConfirmation", resourceCulture);
            }
        }

        internal static string TCopies {
            get {
                return ResourceManager.GetString("TCopies", resourceCulture);
            }
        }

        internal static string TCurrentTimeSlice {
            get {
                return ResourceManager.GetString("TCurrentTimeSlice", resourceCulture);
            }
        }

        internal static string TCurrentTimeSliceTip {
            get {
                return ResourceManager.GetString("TCurrentTimeSliceTip", resourceCulture);
            }
        }

        internal static string TData {
            get {
                return ResourceManager.GetString("TData", resourceCulture);
            }
        }

        internal static string TDetailsCleared {
            get {
                return ResourceManager.GetString("TDetailsCleared", resourceCulture);
            }
        }

        internal static string TDetailsSaved {
            get {
                return ResourceManager.GetString("TDetailsSaved", resourceCulture);
            }
        }

        internal static string TDropFileToOpen {
            get {
                return ResourceManager.GetString("TDropFileToOpen", resourceCulture);
            }
        }

        internal static string TError {
            get {
                return ResourceManager.GetString("TError", resourceCulture);
            }
        }

        internal static string TErrorDatabaseRead {
            get {
                return ResourceManager.GetString("TErrorDatabaseRead", resourceCulture);
            }
        }

        internal static string TErrorDateFilterActive {
            get {
                return ResourceManager.GetString("TErrorDateFilterActive", resourceCulture);
            }
        }

        internal static string TErrorEndDateBeforeStart {
            get {
                return ResourceManager.GetString("TErrorEndDateBeforeStart", resourceCulture);
            }
        }

        internal static string TErrorEndDateHasNoStart {
            get {
                return ResourceManager.GetString("TErrorEndDateHasNoStart", resourceCulture);
            }
        }

        internal static string TErrorLogoCopy {
            get {
                return ResourceManager.GetString("TErrorLogoCopy", resourceCulture);
            }
        }

        internal static string TErrorPDF {
            get {
                return ResourceManager.GetString("TErrorPDF", resourceCulture);
            }
        }

        internal static string TErrorSingleInstance {
            get {
                return ResourceManager.GetString("TErrorSingleInstance", resourceCulture);
            }
        }

        internal static string TExit {
            get {
                return ResourceManager.GetString("TExit", resourceCulture);
            }
        }

        internal static string TExitMenu {
            get {
                return ResourceManager.GetString("TExitMenu", resourceCulture);
            }
        }

        internal static string TExportAsImage {
            get {
                return ResourceManager.GetString("TExportAsImage", resourceCulture);
            }
        }

        internal static string TFile {
            get {
                return ResourceManager.GetString("TFile", resourceCulture);
            }
        }

        internal static string TFilterOptions {
            get {
                return ResourceManager.GetString("TFilterOptions", resourceCulture);
            }
        }

        internal static string TFullScreen {
            get {
                return ResourceManager.GetString("TFullScreen", resourceCulture);
            }
        }

        internal static string TGPSUpdateFailure {
            get {
                return ResourceManager.GetString("TGPSUpdateFailure", resourceCulture);
            }
        }

        internal static string TGPSUpdateSuccess {
            get {
                return ResourceManager.GetString("TGPSUpdateSuccess", resourceCulture);
            }
        }

        internal static string THelp {
            get {
                return ResourceManager.GetString("THelp", resourceCulture);
            }
        }

        internal static string TImportFolder {
            get {
                return ResourceManager.GetString("TImportFolder", resourceCulture);
            }
        }

        internal static string TImportFromMobile {
            get {
                return ResourceManager.GetString("TImportFromMobile", resourceCulture);
            }
        }

        internal static string TImportFromUSB {
            get {
                return ResourceManager.GetString("TImportFromUSB", resourceCulture);
            }
        }

        internal static string TImportRecord {
            get {
                return ResourceManager.GetString("TImportRecord", resourceCulture);
            }
        }

        internal static string TJointParameters {
            get {
                return ResourceManager.GetString("TJointParameters", resourceCulture);
            }
        }

        internal static string TLegend {
            get {
                return ResourceManager.GetString("TLegend", resourceCulture);
            }
        }

        internal static string TLegendTip {
            get {
                return ResourceManager.GetString("TLegendTip", resourceCulture);
            }
        }

        internal static string TMessage {
            get {
                return ResourceManager.GetString("TMessage", resourceCulture);
            }
        }

        internal static string TNoInstalledPrinterError {
            get {
                return ResourceManager.GetString("TNoInstalledPrinterError", resourceCulture);
            }
        }

        internal static string TOpenGator {
            get {
                return ResourceManager.GetString("TOpenGator", resourceCulture);
            }
        }

        internal static string TOpenLibrary {
            get {
                return ResourceManager.GetString("TOpenLibrary", resourceCulture);
            }
        }

        internal static string TOwnerDetsEntry {
            get {
                return ResourceManager.GetString("TOwnerDetsEntry", resourceCulture);
            }
        }

        internal static string TPieChart {
            get {
                return ResourceManager.GetString("TPieChart", resourceCulture);
            }
        }

        internal static string TPrint {
            get {
                return ResourceManager.GetString("TPrint", resourceCulture);
            }
        }

        internal static string TPrintData {
            get {
                return ResourceManager.GetString("TPrintData", resourceCulture);
            }
        }

        internal static string TPrintoutOwnerDets {
            get {
                return ResourceManager.GetString("TPrintoutOwnerDets", resourceCulture);
            }
        }

        internal static string TPrintPreview {
            get {
                return ResourceManager.GetString("TPrintPreview", resourceCulture);
            }
        }

        internal static string TPrintSettings {
            get {
                return ResourceManager.GetString("TPrintSettings", resourceCulture);
            }
        }

        internal static string TQuestion {
            get {
                return ResourceManager.GetString("TQuestion", resourceCulture);
            }
        }

        internal static string TRecordImportFail {
            get {
                return ResourceManager.GetString("TRecordImportFail", resourceCulture);
            }
        }

        internal static string TRecordImportSuccess {
            get {
                return ResourceManager.GetString("TRecordImportSuccess", resourceCulture);
            }
        }

        internal static string TRecordSelect {
            get {
                return ResourceManager.GetString("TRecordSelect", resourceCulture);
            }
        }

        internal static string TResetViewport {
            get {
                return ResourceManager.GetString("TResetViewport", resourceCulture);
            }
        }

        internal static string TSave {
            get {
                return ResourceManager.GetString("TSave", resourceCulture);
            }
        }

        internal static string TShowBarcode {
            get {
                return ResourceManager.GetString("TShowBarcode", resourceCulture);
            }
        }

        internal static string TShowChart {
            get {
                return ResourceManager.GetString("TShowChart", resourceCulture);
            }
        }

        internal static string TShowData {
            get {
                return ResourceManager.GetString("TShowData", resourceCulture);
            }
        }

        internal static string TShowMap {
            get {
                return ResourceManager.GetString("TShowMap", resourceCulture);
            }
        }

        internal static string TShowPDF {
            get {
                return ResourceManager.GetString("TShowPDF", resourceCulture);
            }
        }

        internal static string TShowUserManual {
            get {
                return ResourceManager.GetString("TShowUserManual", resourceCulture);
            }
        }

        internal static string TStatistics {
            get {
                return ResourceManager.GetString("TStatistics", resourceCulture);
            }
        }

        internal static string TStatisticsTip {
            get {
                return ResourceManager.GetString("TStatisticsTip", resourceCulture);
            }
        }

        internal static string TText001 {
            get {
                return ResourceManager.GetString("TText001", resourceCulture);
            }
        }

        internal static string TText002 {
            get {
                return ResourceManager.GetString("TText002", resourceCulture);
            }
        }

        internal static string TText003 {
            get {
                return ResourceManager.GetString("TText003", resourceCulture);
            }
        }

        internal static string TText004 {
            get {
                return ResourceManager.GetString("TText004", resourceCulture);
            }
        }

        internal static string TText005 {
            get {
                return ResourceManager.GetString("TText005", resourceCulture);
            }
        }

        internal static string TText006 {
            get {
                return ResourceManager.GetString("TText006", resourceCulture);
            }
        }

        internal static string TText007 {
            get {
                return ResourceManager.GetString("TText007", resourceCulture);
            }
        }

        internal static string TText008 {
            get {
                return ResourceManager.GetString("TText008", resourceCulture);
            }
        }

        internal static string TText009 {
            get {
                return ResourceManager.GetString("TText009", resourceCulture);
            }
        }

        internal static string TText010 {
            get {
                return ResourceManager.GetString("TText010", resourceCulture);
            }
        }

        internal static string TText011 {
            get {
                return ResourceManager.GetString("TText011", resourceCulture);
            }
        }

        internal static string TText012 {
            get {
                return ResourceManager.GetString("TText012", resourceCulture);
            }
        }

        internal static string TText013 {
            get {
                return ResourceManager.GetString("TText013", resourceCulture);
            }
        }

        internal static string TText014 {
            get {
                return ResourceManager.GetString("TText014", resourceCulture);
            }
        }

        internal static string TText015 {
            get {
                return ResourceManager.GetString("TText015", resourceCulture);
            }
        }

        internal static string TText016 {
            get {
                return ResourceManager.GetString("TText016", resourceCulture);
            }
        }

        internal static string TText017 {
            get {
                return ResourceManager.GetString("TText017", resourceCulture);
            }
        }

        internal static string TText018 {
            get {
                return ResourceManager.GetString("TText018", resourceCulture);
            }
        }

        internal static string TText019 {
            get {
                return ResourceManager.GetString("TText019", resourceCulture);
            }
        }

        internal static string TText020 {
            get {
                return ResourceManager.GetString("TText020", resourceCulture);
            }
        }

        internal static string TText021 {
            get {
                return ResourceManager.GetString("TText021", resourceCulture);
            }
        }

        internal static string TText022 {
            get {
                return ResourceManager.GetString("TText022", resourceCulture);
            }
        }

        internal static string TWarning {
            get {
                return ResourceManager.GetString("TWarning", resourceCulture);
            }
        }

        internal static string TWarningNoFilterResults {
            get {
                return ResourceManager.GetString("TWarningNoFilterResults", resourceCulture);
            }
        }

        internal static string TWeldLibrary {
            get {
                return ResourceManager.GetString("TWeldLibrary", resourceCulture);
            }
        }

        internal static string TZoom {
            get {
                return ResourceManager.GetString("TZoom", resourceCulture);
            }
        }

        internal static string TZoomIn {
            get {
                return ResourceManager.GetString("TZoomIn", resourceCulture);
            }
        }

        internal static string TZoomOut {
            get {
                return ResourceManager.GetString("TZoomOut", resourceCulture);
            }
        }

        internal static string TZoomReset {
            get {
                return ResourceManager.GetString("TZoomReset", resourceCulture);
            }
        }
    }
}
