/*
 * Bindable item pairing a display title and an integer value with a Filter, notifying through the
 * base class only when a property actually changes.
 */
using System;
using FendaNor.Common;

namespace FendaNor.Model
{
    public class DataCategory : BaseModel
    {
        #region Fields
        
        /// <summary>
        /// Title starts empty, so setting "" on a new object raises nothing, while setting null
        /// notifies, since string comparison is by content.
        /// </summary>
        string _Title = "";
        int _Value;
        Filter _Type;
        #endregion
        #region Properties
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                if (_Title != value)
                {
                    _Title = value;
                    OnPropertyChanged(() => this.Title);
                }
            }
        }
        /// <summary>
        /// Value starts at 0, so assigning 0 to a new object stays silent.
        /// </summary>
        public int Value
        {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    OnPropertyChanged(() => this.Value);
                }

            }
        }
        public Filter Type
        {
            get
            {
                return _Type;
            }
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    OnPropertyChanged(() => this.Type);
                }
            }
        }
        #endregion
    }
    
}
