/*
 * Holds one selectable language entry (name, flag and culture strings). It raises BaseModel
 * property notifications and a SelectionChanged event only when a value actually changes.
 * SelectCommand, built on first read, only ever sets IsSelected to true; nothing in this class
 * sets it back to false.
 */
namespace FendaNor.Model
{
    using FendaNor.Common;
    using System;
    using System.Windows.Input;

    public class Language : BaseModel
    {
        private string _Name = "";
        private string _Flag = "";
        private string _Culture = "";
        /// <summary>
        /// Starts false. Changing it raises SelectionChanged first and the IsSelected property
        /// notification second.
        /// </summary>
        private bool _IsSelected;
        private DelegateCommand _SelectCommand;

        public event EventHandler SelectionChanged;

        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged(() => this.Name);
                }
            }
        }

        public string Flag
        {
            get { return _Flag; }
            set
            {
                if (_Flag != value)
                {
                    _Flag = value;
                    OnPropertyChanged(() => this.Flag);
                }
            }
        }

        public string Culture
        {
            get { return _Culture; }
            set
            {
                if (_Culture != value)
                {
                    _Culture = value;
                    OnPropertyChanged(() => this.Culture);
                }
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;

                    // Handlers run before the IsSelected notification, and they already see the
                    // new value. The null check skips raising the event when no handler is
                    // subscribed.
                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, EventArgs.Empty);
                    }

                    OnPropertyChanged(() => this.IsSelected);
                }
            }
        }

        public ICommand SelectCommand
        {
            get
            {
                // Created once and cached, so every read of SelectCommand returns the same command
                // instance.
                if (_SelectCommand == null)
                {
                    _SelectCommand = new DelegateCommand(Select_Execute, Select_CanExecute);
                }

                return _SelectCommand;
            }
        }

        private void Select_Execute(object parameter)
        {
            this.IsSelected = true;
        }

        /// <summary>
        /// Always enabled. Running the command on an entry that is already selected changes
        /// nothing, because the IsSelected setter ignores an equal value.
        /// </summary>
        private bool Select_CanExecute(object parameter)
        {
            return true;
        }
    } // End of Language class
} // End of namespace FendaNor.Model
