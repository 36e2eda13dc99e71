/*
 * Holds the user's application preferences as an XML-mapped object whose setters raise change
 * notifications only when a value differs. LoadSettings reads the file at Globals.APP_SETTINGS
 * through XMLHelpers and fills in the owner and print sections when they come back null.
 * SaveSettings writes the whole object back to the same path. GetDefaultSettings builds a fresh
 * instance with the same section defaults.
 */
using FendaNor.Common;
using System.Drawing.Printing;
using System.Windows;
using System.Xml.Serialization;

namespace FendaNor.Model
{
    [XmlRoot]
    public class Settings : BaseModel
    {
        public int MAX_MRU = 5;

        #region - Private Members -

        private string _UILanguage;
        /// <summary>
        /// The field initializer runs on construction, so this stays true until something assigns
        /// false.
        /// </summary>
        private bool _RunsMaximized = true;
        private System.Collections.Generic.List<string> _MRUFiles;
        private OwnerSettings _OwnerSettings;
        private UserPrintSettings _UserPrintSettings;
        private bool _LibraryImported;

        #endregion

        #region - Public Properties -

        [XmlElement()]
        public string UILanguage
        {
            get { return _UILanguage; }
            set { if (_UILanguage != value) { _UILanguage = value; OnPropertyChanged(() => UILanguage); } }
        }

        [XmlElement()]
        public bool RunsMaximized
        {
            get { return _RunsMaximized; }
            set { if (_RunsMaximized != value) { _RunsMaximized = value; OnPropertyChanged(() => RunsMaximized); } }
        }

        [XmlElement()]
        public System.Collections.Generic.List<string> MRUFiles
        {
            get
            {
                // Created on first read, so this getter never returns null and callers can add to
                // it directly; GetDefaultSettings leaves it unset and relies on this.
                if (_MRUFiles == null) { _MRUFiles = new System.Collections.Generic.List<string>(); }
                return _MRUFiles;
            }
            // Compares list references, so adding or removing items in the existing list raises no
            // notification.
            set { if (_MRUFiles != value) { _MRUFiles = value; OnPropertyChanged(() => MRUFiles); } }
        }

        [XmlElement()]
        public OwnerSettings OwnerSettings
        {
            get { return _OwnerSettings; }
            set { if (_OwnerSettings != value) { _OwnerSettings = value; OnPropertyChanged(() => OwnerSettings); } }
        }

        [XmlElement()]
        public UserPrintSettings UserPrintSettings
        {
            get { return _UserPrintSettings; }
            set { if (_UserPrintSettings != value) { _UserPrintSettings = value; OnPropertyChanged(() => UserPrintSettings); } }
        }

        [XmlElement()]
        public bool LibraryImported
        {
            get { return _LibraryImported; }
            set { if (_LibraryImported != value) { _LibraryImported = value; OnPropertyChanged(() => LibraryImported); } }
        }

        #endregion

        #region - Methods -

        public static void SaveSettings(Settings settings)
        {
            // Writes the given instance as it is to the fixed settings path; the null-filling in
            // LoadSettings happens only on read.
            XMLHelpers.ExportToXML(settings, Globals.APP_SETTINGS);
            return;
        }

        /// <summary>
        /// Builds Settings from the stored file, then replaces a missing OwnerSettings or
        /// UserPrintSettings with defaults so later code can use both sections without null checks;
        /// other values are kept exactly as read.
        /// </summary>
        public static Settings LoadSettings()
        {
            Settings settings = (Settings)XMLHelpers.ImportFromXML(typeof(Settings), Globals.APP_SETTINGS);
            if (settings.OwnerSettings == null)
            {
                // These owner defaults match those in GetDefaultSettings; change both together.
                settings.OwnerSettings = new OwnerSettings()
                {
                    HasOwnerDetails = false,
                    OwnerLogoSettingsPath = "",
                    OwnerLogoOriginalPath = "",
                    OwnerName = "",
                    OwnerAddress = "",
                    OwnerContact = ""
                };
            }

            if (settings.UserPrintSettings == null)
            {
                // The printer name comes from the machine's current printer at load time, not from
                // a saved value.
                settings.UserPrintSettings = new UserPrintSettings()
                {
                    Colour = true,
                    Copies = 1,
                    Collate = false,
                    PrinterName = Printing.GetCurrentPrinter(),
                    DetailsBarcodes = false
                };
            }

            return settings;
        }

        /// <summary>
        /// Returns a new object, not one read from disk; MRUFiles stays null underneath until first
        /// read, and MAX_MRU keeps its initializer of 5.
        /// </summary>
        public static Settings GetDefaultSettings()
        {
            string strAppFolder = System.AppDomain.CurrentDomain.BaseDirectory;
            return new Settings
            {
                UILanguage = Globals.DEFAULT_UI_LANGUAGE,
                RunsMaximized = true,
                OwnerSettings = new OwnerSettings()
                {
                    HasOwnerDetails = false,
                    OwnerLogoSettingsPath = "",
                    OwnerLogoOriginalPath = "",
                    OwnerName = "",
                    OwnerAddress = "",
                    OwnerContact = ""
                },
                UserPrintSettings = new UserPrintSettings()
                {
                    Colour = true,
                    Copies = 1,
                    Collate = false,
                    PrinterName = Printing.GetCurrentPrinter(),
                    DetailsBarcodes = false
                },
                LibraryImported = false
            };
        }

        #endregion
    }
}
