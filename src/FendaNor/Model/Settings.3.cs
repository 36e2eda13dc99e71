/*
 * Holds application preferences and owner details as bindable models. Each property keeps a
 * private backing field, and its setter stores a new value and calls BaseModel's OnPropertyChanged
 * with a lambda naming the property only when the value differs from the stored one, so assigning
 * the current value is silent. Settings is a data contract, so only its [DataMember] properties
 * take part in contract serialization. OwnerSettings carries the same six owner fields with no
 * contract attributes. The two classes keep separate fields, and neither reads the other.
 */
using FendaNor.Common;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FendaNor.Model
{
    /// <summary>
    /// Bindable owner fields only. It has no DataContract or DataMember attributes, so it is not
    /// set up for contract serialization the way Settings is.
    /// </summary>
    public class OwnerSettings : BaseModel
    {
        /// <summary>
        /// Starts false, so a new instance reports no owner details until the flag is set.
        /// </summary>
        private bool _HasOwnerDetails = false;
        private string _OwnerLogoSettingsPath;
        private string _OwnerLogoOriginalPath;
        private string _OwnerName;
        private string _OwnerAddress;
        private string _OwnerContact;

        public bool HasOwnerDetails
        {
            get
            {
                return _HasOwnerDetails;
            }
            set
            {
                if (_HasOwnerDetails != value)
                {
                    _HasOwnerDetails = value;
                    OnPropertyChanged(() => HasOwnerDetails);
                }
            }
        }

        public string OwnerLogoSettingsPath
        {
            get
            {
                return _OwnerLogoSettingsPath;
            }
            set
            {
                // String != compares contents, not references, so assigning an equal string, or
                // null over null, raises no change notice.
                if (_OwnerLogoSettingsPath != value)
                {
                    _OwnerLogoSettingsPath = value;
                    OnPropertyChanged(() => OwnerLogoSettingsPath);
                }
            }
        }

        public string OwnerLogoOriginalPath
        {
            get
            {
                return _OwnerLogoOriginalPath;
            }
            set
            {
                if (_OwnerLogoOriginalPath != value)
                {
                    _OwnerLogoOriginalPath = value;
                    OnPropertyChanged(() => OwnerLogoOriginalPath);
                }
            }
        }

        public string OwnerName
        {
            get
            {
                return _OwnerName;
            }
            set
            {
                if (_OwnerName != value)
                {
                    _OwnerName = value;
                    OnPropertyChanged(() => OwnerName);
                }
            }
        }

        public string OwnerAddress
        {
            get
            {
                return _OwnerAddress;
            }
            set
            {
                if (_OwnerAddress != value)
                {
                    _OwnerAddress = value;
                    OnPropertyChanged(() => OwnerAddress);
                }
            }
        }

        public string OwnerContact
        {
            get
            {
                return _OwnerContact;
            }
            set
            {
                if (_OwnerContact != value)
                {
                    _OwnerContact = value;
                    OnPropertyChanged(() => OwnerContact);
                }
            }
        }
    }

    /// <summary>
    /// Under DataContract only members marked [DataMember] are written and read, so the public
    /// MAX_MRU field and the unmarked backing fields are left out.
    /// </summary>
    [DataContract]
    public class Settings : BaseModel
    {
        private string _UILanguage;
        /// <summary>
        /// This is a public field, not a property: changing it raises no notice, and without
        /// [DataMember] it is not part of the contract. Nothing in this class trims MRUFiles to
        /// this count.
        /// </summary>
        public int MAX_MRU = 5;
        /// <summary>
        /// Defaults to true, so a freshly constructed Settings asks for a maximized window until
        /// told otherwise.
        /// </summary>
        private bool _RunsMaximized = true;
        private List<string> _MRUFiles;
        private bool _HasOwnerDetails = false;
        private string _OwnerLogoSettingsPath;
        private string _OwnerLogoOriginalPath;
        private string _OwnerName;
        private string _OwnerAddress;
        private string _OwnerContact;

        [DataMember]
        public string UILanguage
        {
            get
            {
                return _UILanguage;
            }
            set
            {
                if (_UILanguage != value)
                {
                    _UILanguage = value;
                    OnPropertyChanged(() => UILanguage);
                }
            }
        }

        [DataMember]
        public bool RunsMaximized
        {
            get
            {
                return _RunsMaximized;
            }
            set
            {
                if (_RunsMaximized != value)
                {
                    _RunsMaximized = value;
                    OnPropertyChanged(() => RunsMaximized);
                }
            }
        }

        [DataMember]
        public List<string> MRUFiles
        {
            get
            {
                // Lazily creates an empty list, so readers never get null, even right after null
                // was assigned.
                if (_MRUFiles == null)
                {
                    _MRUFiles = new List<string>();
                }
                return _MRUFiles;
            }
            set
            {
                // Compares list references only. Adding, removing or reordering items in the
                // current list sends no notice; only assigning a different list object does.
                if (_MRUFiles != value)
                {
                    _MRUFiles = value;
                    OnPropertyChanged(() => MRUFiles);       
                }
            }
        }

        [DataMember]
        public bool HasOwnerDetails
        {
            get
            {
                return _HasOwnerDetails;
            }
            set
            {
                // The owner flag and the five owner values below are independent: setting
                // HasOwnerDetails neither clears nor checks OwnerName, OwnerAddress, OwnerContact
                // or the logo paths.
                if (_HasOwnerDetails != value)
                {
                    _HasOwnerDetails = value;
                    OnPropertyChanged(() => HasOwnerDetails);
                }
            }
        }

        [DataMember]
        public string OwnerLogoSettingsPath
        {
            get
            {
                return _OwnerLogoSettingsPath;
            }
            set
            {
                if (_OwnerLogoSettingsPath != value)
                {
                    _OwnerLogoSettingsPath = value;
                    OnPropertyChanged(() => OwnerLogoSettingsPath);
                }
            }
        }

        [DataMember]
        public string OwnerLogoOriginalPath
        {
            get
            {
                return _OwnerLogoOriginalPath;
            }
            set
            {
                if (_OwnerLogoOriginalPath != value)
                {
                    _OwnerLogoOriginalPath = value;
                    OnPropertyChanged(() => OwnerLogoOriginalPath);
                }
            }
        }

        [DataMember]
        public string OwnerName
        {
            get
            {
                return _OwnerName;
            }
            set
            {
                if (_OwnerName != value)
                {
                    _OwnerName = value;
                    OnPropertyChanged(() => OwnerName);
                }
            }
        }

        [DataMember]
        public string OwnerAddress
        {
            get
            {
                return _OwnerAddress;
            }
            set
            {
                if (_OwnerAddress != value)
                {
                    _OwnerAddress = value;
                    OnPropertyChanged(() => OwnerAddress);
                }
            }
        }

        [DataMember]
        public string OwnerContact
        {
            get
            {
                return _OwnerContact;
            }
            set
            {
                // As in every setter here, the notice fires after the field is updated, so
                // handlers reading OwnerContact see the new value.
                if (_OwnerContact != value)
                {
                    _OwnerContact = value;
                    OnPropertyChanged(() => OwnerContact);
                }
            }
        }

    }
}
