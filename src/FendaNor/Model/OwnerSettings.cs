using System.Xml.Serialization;
using FendaNor.Common;

namespace FendaNor.Model
{
    // This class to be serialized
    [XmlRoot]
    public class OwnerSettings : BaseModel
    {
        // check boolean to determine the use of the properties within this class
        private bool _HasOwnerDetails;
        /// <summary>
        /// The XML element names come from the property names, so renaming a property stops saved
        /// files from loading that value. XmlSerializer fills values through these setters, so
        /// loading raises a change for each value that differs from the default. The other owner
        /// values are kept even when this flag is false.
        /// </summary>
        [XmlElement]
        public bool HasOwnerDetails
        {
            get { return _HasOwnerDetails; }
            set { if (_HasOwnerDetails != value) { _HasOwnerDetails = value; OnPropertyChanged(() => HasOwnerDetails); } }
        }

        // logo to be stored on the root folder in the settings
        private string _OwnerLogoSettingsPath;
        /// <summary>
        /// Only the path text is stored; the logo file is not read or checked here.
        /// </summary>
        [XmlElement]
        public string OwnerLogoSettingsPath
        {
            get { return _OwnerLogoSettingsPath; }
            set { if (_OwnerLogoSettingsPath != value) { _OwnerLogoSettingsPath = value; OnPropertyChanged(() => OwnerLogoSettingsPath); } }
        }

        // the original location of the logo, used in case the users location needs to be pushed to the data logger in the future (or just checked against the one being viewed).
        private string _OwnerLogoOriginalPath;
        [XmlElement]
        public string OwnerLogoOriginalPath
        {
            get { return _OwnerLogoOriginalPath; }
            set { if (_OwnerLogoOriginalPath != value) { _OwnerLogoOriginalPath = value; OnPropertyChanged(() => OwnerLogoOriginalPath); } }
        }

        // the location's name
        private string _OwnerName;
        [XmlElement]
        public string OwnerName
        {
            get { return _OwnerName; }
            set { if (_OwnerName != value) { _OwnerName = value; OnPropertyChanged(() => OwnerName); } }
        }

        // the location's address
        private string _OwnerAddress;
        [XmlElement]
        public string OwnerAddress
        {
            get { return _OwnerAddress; }
            set { if (_OwnerAddress != value) { _OwnerAddress = value; OnPropertyChanged(() => OwnerAddress); } }
        }

        // the location's contact number/email
        private string _OwnerContact;
        [XmlElement]
        public string OwnerContact
        {
            get { return _OwnerContact; }
            set { if (_OwnerContact != value) { _OwnerContact = value; OnPropertyChanged(() => OwnerContact); } }
        }

    }

    // This class to be serialized
    [XmlRoot]
    public class UserPrintSettings : BaseModel
    {

        // the boolean to determine if colour should be used when printing
        private bool _Colour;
        /// <summary>
        /// As with the owner settings, element names follow the property names. Values missing from
        /// a saved file keep their defaults: false, 0 or null.
        /// </summary>
        [XmlElement]
        public bool Colour
        {
            get { return _Colour; }
            set { if (_Colour != value) { _Colour = value; OnPropertyChanged(() => Colour); } }
        }

        // the number of copies to print
        private int _Copies;
        /// <summary>
        /// No range check is made. Zero or a negative count is stored as given, and a missing
        /// element loads as 0.
        /// </summary>
        [XmlElement]
        public int Copies
        {
            get { return _Copies; }
            set { if (_Copies != value) { _Copies = value; OnPropertyChanged(() => Copies); } }
        }

        // the boolean to determine if copies should be collated whilst printing
        private bool _Collate;
        [XmlElement]
        public bool Collate
        {
            get { return _Collate; }
            set { if (_Collate != value) { _Collate = value; OnPropertyChanged(() => Collate); } }
        }

        // the name of the printer to be used.
        private string _PrinterName;
        /// <summary>
        /// This is null when the saved file has no printer name, and it is not checked against
        /// installed printers here.
        /// </summary>
        [XmlElement]
        public string PrinterName
        {
            get { return _PrinterName; }
            set { if (_PrinterName != value) { _PrinterName = value; OnPropertyChanged(() => PrinterName); } }
        }

        // the boolean to determine if barocdes should be printing in the details section of the report
        private bool _DetailsBarcodes;
        [XmlElement]
        public bool DetailsBarcodes
        {
            get { return _DetailsBarcodes; }
            set { if (_DetailsBarcodes != value) { _DetailsBarcodes = value; OnPropertyChanged(() => DetailsBarcodes); } }
        }
    }
}
