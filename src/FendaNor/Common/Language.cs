using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;

namespace FendaNor.Common
{
    /// <summary>
    /// Class defining a language item
    /// </summary>
    public class Language : BaseModel
    {
        /// <summary>
        /// The language name
        /// </summary>
        string _Name = "";

        /// <summary>
        /// The flag image source
        /// </summary>
        string _Flag = "";

        /// <summary>
        /// The language culture name (e.g en-UK, es-ES, fr-FR, ro-RO etc.)
        /// </summary>
        string _Culture = "";

        /// <summary>
        /// Whether the language is selected in the UI
        /// </summary>
        bool _IsSelected = false;

        /// <summary>
        /// Select language command object
        /// </summary>
        private DelegateCommand _SelectCommand;

        /// <summary>
        /// Language selection changed event
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Gets or sets the language name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    OnPropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// Gets or sets the language flag
        /// </summary>
        public string Flag
        {
            get { return _Flag; }
            set
            {
                if (_Flag != value)
                {
                    _Flag = value;
                    OnPropertyChanged(() => Flag);
                }
            }
        }

        /// <summary>
        /// Gets or sets the language culture
        /// </summary>
        public string Culture
        {
            get { return _Culture; }
            set
            {
                if (_Culture != value)
                {
                    _Culture = value;
                    OnPropertyChanged(() => Culture);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this language is selected in the UI
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // SelectionChanged fires for both true and false, and it fires before the
                    // property notification.
                    if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }

        /// <summary>
        /// The select language command
        /// </summary>
        public System.Windows.Input.ICommand SelectCommand
        {
            get
            {
                if (_SelectCommand == null)
                {
                    // The command is created once and reused, and it can always execute.
                    _SelectCommand = new DelegateCommand(Select_Execute, Select_CanExecute);
                }
                return _SelectCommand;
            }
        }

        /// <summary>
        /// Handles the select language command
        /// </summary>
        private void Select_Execute(object parameter)
        {
            // Only this item is marked here. Clearing the other items is left to LanguagesManager
            // through SelectionChanged.
            this.IsSelected = true;
        }

        /// <summary>
        /// Checks whether the select language command can be executed
        /// </summary>
        private bool Select_CanExecute(object parameter)
        {
            return true;
        }
    }

    /// <summary>
    /// Class handling the languages
    /// </summary>
    public sealed class LanguagesManager
    {
        #region Events

        /// <summary>
        /// UI language changed event
        /// </summary>
        public static event EventHandler UILanguageChanged;

        #endregion

        #region Private fields

        private static ObservableCollection<Language> _Languages;
        private static Language _SelectedLanguage;
        private static string _FlowDirection;

        #endregion

        #region Public fields

        /// <summary>
        /// Labels provider
        /// </summary>
        public static LabelsProvider LabelsProvider;

        #endregion

        #region INotifyPropertyChanged Members and Helpers

        /// <summary>
        /// Property changed event
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event for the specified property.
        /// Not using CallerMemberNameAttribute here anymore, because it could cause a mismatch between
        /// property name and raised event if obfuscation is used (obfuscated property name in class vs. non-obfuscated property name in event).
        /// </summary>
        /// <param name="prop">The name of the property that has changed.</param>
        private static void OnPropertyChanged(string prop) { if (StaticPropertyChanged != null) StaticPropertyChanged(null, new PropertyChangedEventArgs(prop)); }

        /// <summary>
        /// Raises the PropertyChanged event for the specified property.
        /// </summary>
        /// <typeparam name="T">The type of the property that has changed.</typeparam>
        /// <param name="propertyExpression">A Lambda expression representing the property that has changed.</param>
        private static void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// Extracts the property name from a property expression.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpression">The property expression (e.g. () => this.MyProperty)</param>
        /// <returns>The name of the property (e.g. MyProperty)</returns>
        /// <exception cref="System.ArgumentNullException"/>
        /// <exception cref="System.ArgumentException"/>
        protected static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            // Only member access expressions such as () => Languages are accepted. The returned
            // name is the one published in StaticPropertyChanged.
            MemberExpression body = propertyExpression.Body as MemberExpression;
            if (body == null)
            {
                throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
            }

            PropertyInfo property = body.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("The member access expression does not access a property.", "propertyExpression");
            }

            // Non-public getters are accepted too.
            MethodInfo getMethod = property.GetGetMethod(true);
            if (getMethod == null)
            {
                // this shouldn't happen - the expression would reference a property without getter
                throw new ArgumentException("The referenced property does not have a get method.", "propertyExpression");
            }

            return body.Member.Name;
        }

        #endregion

        /// <summary>
        /// Gets or sets the languages list
        /// </summary>
        public static ObservableCollection<Language> Languages
        {
            get
            {
                // The list loads lazily. While it stays null, every read scans the disk again.
                if (_Languages == null)
                {
                    TryLoadUILanguages();
                }
                
                return _Languages;
            }
            set
            {
                if (_Languages != value)
                {
                    if (_Languages != null)
                    {
                        foreach (Language lng in _Languages)
                        {
                            // Detaching the old items keeps discarded Language objects from
                            // driving the selection.
                            lng.SelectionChanged -= new EventHandler(LanguageSelectionChanged);
                        }
                    }

                    _Languages = value;
                    if (_Languages != null)
                    {
                        foreach (Language lng in _Languages)
                        {
                            // Removing before adding keeps one subscription per item, even if the
                            // same Language object was already attached, so a single selection
                            // never runs the handler twice.
                            lng.SelectionChanged -= new EventHandler(LanguageSelectionChanged);
                            lng.SelectionChanged += new EventHandler(LanguageSelectionChanged);
                        }
                    }

                    OnPropertyChanged(() => Languages);
                }
            }
        }

        /// <summary>
        /// Get or set the selected language
        /// </summary>
        public static Language SelectedLanguage
        {
            get { return _SelectedLanguage; }
            set
            {
                if (_SelectedLanguage != value)
                {
                    _SelectedLanguage = value;

                    // Globals.UI_LANGUAGE is updated before UILanguageChanged is raised, so
                    // handlers read the new culture. A null selection leaves it unchanged but
                    // still raises the event.
                    if (_SelectedLanguage != null) Globals.UI_LANGUAGE = _SelectedLanguage.Culture;

                    if (_SelectedLanguage != null)
                    {
                        // This raises SelectionChanged, which runs LanguageSelectionChanged.
                        _SelectedLanguage.IsSelected = true;
                    }

                    if (UILanguageChanged != null) UILanguageChanged("LanguagesManager", EventArgs.Empty);
                    OnPropertyChanged(() => SelectedLanguage);
                }
            }
        }

        /// <summary>
        /// Gets or sets the flow direction (RightToLeft or LeftToRight)
        /// </summary>
        public static string FlowDirection
        {
            get { return _FlowDirection; }
            set
            {
                if (_FlowDirection != value)
                {
                    _FlowDirection = value;
                    OnPropertyChanged(() => FlowDirection);
                }
            }
        }

        /// <summary>
        /// Try loading the availlable languages
        /// </summary>
        public static void TryLoadUILanguages()
        {
            // The provider is created once, from the saved settings' language if one is set, and
            // otherwise with the parameterless constructor.
            if (LabelsProvider == null)
            {
                Model.Settings settings = new Model.Settings();
                settings = (Model.Settings)XMLHelpers.ImportFromXML(typeof(Model.Settings), Globals.APP_SETTINGS);
                LabelsProvider = settings?.UILanguage != null ? new LabelsProvider(settings.UILanguage) : new LabelsProvider();
            }
            
            //Prepare the language directory
            string path = System.IO.Path.GetDirectoryName(Globals.GetLanguageFileFullPath(Globals.UI_LANGUAGE));
            if (string.IsNullOrWhiteSpace(path) || !System.IO.Directory.Exists(path))
            {
                if (!System.IO.Directory.Exists(Globals.LANGUAGE_PATH))
                {
                    System.IO.Directory.CreateDirectory(Globals.LANGUAGE_PATH);
                }
            }
            
            //===============================
            //Fill languages combo box
            //===============================
            //Try finding resx language files
            string[] resxFiles = System.IO.Directory.GetFiles(path, "*.resx", System.IO.SearchOption.TopDirectoryOnly);
            // With no .resx files, Languages keeps its previous value. On the first load it stays
            // null.
            if (resxFiles == null || resxFiles.Count() == 0)
            {
                return;
            }
            // Sorting the flags makes the first match for a culture deterministic.
            string[] flags = System.IO.Directory.GetFiles(Globals.FLAGS_PATH, "*.*", System.IO.SearchOption.TopDirectoryOnly).OrderBy(o => o).ToArray();
            // Each .resx base name becomes a culture. For example, fr-FR.resx gives Culture
            // "fr-FR", the name key "lang_frFR" and the flag file whose base name is fr-FR. With
            // no matching flag, Flag is null.
            ObservableCollection<Language> lngs = new ObservableCollection<Language>(resxFiles.Select(s => new Language
            {
                Culture = System.IO.Path.GetFileNameWithoutExtension(s),
                Name = LabelsProvider.GetLabelTranslation(("lang_" + System.IO.Path.GetFileNameWithoutExtension(s)).Replace("-", ""), ""),
                Flag = flags != null ? flags.Where(w => System.IO.Path.GetFileNameWithoutExtension(w) == System.IO.Path.GetFileNameWithoutExtension(s)).FirstOrDefault() : "",
                IsSelected = false
            }));

            //===============================
            //Load the availlable languages
            //===============================
            Languages = lngs != null ? lngs : new ObservableCollection<Language>();
        }

        /// <summary>
        /// Handles language selection change
        /// </summary>
        public static void LanguageSelectionChanged(object sender, EventArgs e)
        {
            // The handler runs for deselection too. The IsSelected test inside the dispatcher call
            // is what limits the work to the newly selected item.
            if ((sender as Language).Culture != Globals.UI_LANGUAGE || (sender as Language).Culture != LabelsProvider.CultureInUse)
            {
                LabelsProvider = new LabelsProvider((sender as Language).Culture);

                try
                {
                    // CurrentDispatcher belongs to the calling thread, and Invoke runs the
                    // delegate synchronously before returning.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
                    {
                        Language lang = sender as Language;
                        if (lang != null && lang.IsSelected)
                        {
                            SelectedLanguage = lang;
                            // After the selection, the other items are cleared so that exactly one
                            // stays selected. Every display name is then re-translated with the
                            // new provider.
                            if (Languages != null)
                            {
                                //Set other languages to not selected because only one language can be selected at a time
                                Languages.Where(w => w != lang).Select(s => s.IsSelected = false).ToList();

                                //Set display name
                                Languages.Select(l => l.Name = LabelsProvider.GetLabelTranslation(("lang_" + l.Culture).Replace("-", ""), "")).ToList();
                            }
                            // The rescan replaces every Language object, so lang is no longer in
                            // Languages. The next line therefore looks the language up again by
                            // culture rather than reusing lang.
                            TryLoadUILanguages();
                            // Setting this marks the new object as selected, which raises
                            // SelectionChanged and re-enters this handler. The check at the top
                            // stops that re-entry once the culture matches both
                            // Globals.UI_LANGUAGE and the provider culture. If the rescan no
                            // longer finds the culture, this is null, and the next line throws
                            // into the catch below.
                            SelectedLanguage = Languages.Where(w => w.Culture == lang.Culture).FirstOrDefault();

                            // Only these three cultures switch the layout to right-to-left. Any
                            // other culture gets left-to-right.
                            if (SelectedLanguage.Culture == "ar-SA" || SelectedLanguage.Culture == "fa-IR" || SelectedLanguage.Culture == "he-IL")
                            {
                                FlowDirection = "RightToLeft";
                            }
                            else
                            {
                                FlowDirection = "LeftToRight";
                            }
                        }
                    });
                }
                catch(Exception ex)
                {
                    Globals.LogError("Language selection error: " + ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Force language change
        /// </summary>
        public static void ForceLanguageChange()
        {
            Language selectedLang = SelectedLanguage;
            // Going through the default culture first makes the reassignment below a real change.
            // The setter then raises UILanguageChanged again for the same language. For example,
            // with fr-FR selected, two change events fire and fr-FR ends up selected. If the
            // default is already selected, neither assignment raises anything.
            if (SelectedLanguage.Culture != Globals.DEFAULT_UI_LANGUAGE)
            {
                SelectedLanguage = Languages.Where(l => l.Culture == Globals.DEFAULT_UI_LANGUAGE).FirstOrDefault();
            }
            SelectedLanguage = selectedLang;

            //Set only this language as selected
            foreach(Language l in Languages.Where(l => l.Culture != SelectedLanguage.Culture))
            {
                l.IsSelected = false;
            }
            // This throws if no language has the selected culture.
            Languages.Where(l => l.Culture == SelectedLanguage.Culture).FirstOrDefault().IsSelected = true;
        }

        /// <summary>
        /// Gets the default language
        /// </summary>
        public static Language GetDefaultLanguage()
        {
            // This returns null when no installed language has the default culture.
            return Languages.Where(w => w.Culture == Globals.DEFAULT_UI_LANGUAGE).FirstOrDefault();
        }

        /// <summary>
        /// Get language defined in settings
        /// </summary>
        public static Language GetSettingsLanguage(Model.Settings s)
        {
            // This returns null when the saved culture is not among the installed languages.
            return s.UILanguage == null ? GetDefaultLanguage() : Languages.Where(w => w.Culture == s.UILanguage).FirstOrDefault();
        }
    }
}
