// Stand-in for WPFLocalizeExtension's LocalizeDictionary: holds the interface culture and reports its changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using WPFLocalizeExtension.Providers;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public static CultureInfo CurrentCulture => Instance.Culture;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IncludeInvariantCulture { get; set; } = true;

        public bool OutputMissingKeys { get; set; }

        /// <summary>
        /// When set, a new Culture also becomes the thread's culture and UI culture.
        /// </summary>
        public bool SetCurrentThreadCulture { get; set; }

        /// <summary>
        /// Executed with a culture name such as "de"; sets Culture.
        /// </summary>
        public ICommand SetCultureCommand { get; } = new CultureCommand();

        /// <summary>
        /// The cultures the provider found, without the invariant one unless IncludeInvariantCulture.
        /// </summary>
        public List<CultureInfo> MergedAvailableCultures =>
            ResxLocalizationProvider.Instance.AvailableCultures
                .Where(c => IncludeInvariantCulture || !c.Equals(CultureInfo.InvariantCulture))
                .ToList();

        public CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                if (SetCurrentThreadCulture)
                {
                    CultureInfo.CurrentCulture = value;
                    CultureInfo.CurrentUICulture = value;
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Culture)));
            }
        }

        private sealed class CultureCommand : ICommand
        {
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) => Instance.Culture = new CultureInfo((string)parameter);
        }
    }
}
