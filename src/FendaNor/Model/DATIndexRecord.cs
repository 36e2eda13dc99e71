/*
 * Serializable pairing of a box serial number with a list of DAT file names, notifying through the
 * base class whenever either value changes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using FendaNor.Common;

namespace FendaNor.Model
{
    /// <summary>
    /// Only the properties carry [DataMember], so a data contract serializer goes through their
    /// accessors, not the private fields.
    /// </summary>
    [DataContract]
    public class DATIndexRecord : BaseModel
    {
        #region Field
        string _BoxSerialNumber;
        List<string> _DATFiles;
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
        /// Unlike the BINFile lists, this one is not created on read, so it stays null until
        /// assigned.
        /// </summary>
        [DataMember]
        public List<string> DATFiles
        {
            get
            {
                return _DATFiles;
            }
            set
            {
                if (_DATFiles != value)
                {
                    _DATFiles = value;
                    OnPropertyChanged(() => this.DATFiles);
                }
            }
        }
        #endregion
    }
}
