/*
 * Serializable pairing of a box serial number with a list of RDF file names, raising change
 * notification through the base class on each real change.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using FendaNor.Common;

namespace FendaNor.Model
{
    /// <summary>
    /// The two properties are the serialized members, so their setters run, and notify, when a data
    /// contract serializer fills the object.
    /// </summary>
    [DataContract]
    public class RDFIndexRecord : BaseModel
    {
        #region Field
        string _BoxSerialNumber;
        List<string> _RDFFiles;
        #endregion

        #region Property
        [DataMember]
        public string BoxSerialNumber
        {
            get
            {
                return _BoxSerialNumber;
            }
            set
            {
                if (_BoxSerialNumber != value)
                {
                    _BoxSerialNumber = value;
                    OnPropertyChanged(() => this.BoxSerialNumber);
                }
            }
        }
        /// <summary>
        /// No list is created on read here, so RDFFiles stays null until assigned and callers must
        /// check before use.
        /// </summary>
        [DataMember]
        public List<string> RDFFiles
        {
            get
            {
                return _RDFFiles;
            }
            set
            {
                if (_RDFFiles != value)
                {
                    _RDFFiles = value;
                    OnPropertyChanged(() => this.RDFFiles);
                }
            }
        }
        #endregion
    }
}
