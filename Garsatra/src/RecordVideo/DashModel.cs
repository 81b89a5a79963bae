/*
 * Holds the bindable state of the dash: sizes, margins and orientation derived from the dock
 * position, the recording timer text, an enabled flag and four button commands. Two check states
 * live in application settings under keys passed to the constructor, so reads and writes go
 * straight to Settings.Default. Handlers on the settings and on the RecordVideo instance keep the
 * layout, the enabled flag, the timer text and the two check states in step with those sources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Garsatra.Entities;
using Garsatra.Properties;
using Dock = System.Windows.Controls.Dock;
using Orientation = System.Windows.Controls.Orientation;
using System.ComponentModel;
using System.Windows.Media.Animation;
using TimeSpan = System.TimeSpan;

namespace Garsatra.RecordVideo
{
    /// <summary>
    /// No setter compares against the old value, so assigning the same value again still raises
    /// PropertyChanged.
    /// </summary>
    class DashModel : DefaultPropertyChanged
    {
        #region Public Properties
        /// <summary>
        /// UpdatePosition sets this to 40 when the bar is vertical and to NaN, WPF's Auto size,
        /// when it is horizontal; InvisibleAreaHeight takes the opposite pair.
        /// </summary>
        public double InvisibleAreaWidth
        {
            get { return _invisibleAreaWidth; }
            set
            {
                _invisibleAreaWidth = value;
                OnPropertyChanged("InvisibleAreaWidth");
            }
        }

        public double InvisibleAreaHeight
        {
            get { return _invisibleAreaHeight; }
            set
            {
                _invisibleAreaHeight = value;
                OnPropertyChanged("InvisibleAreaHeight");
            }
        }

        /// <summary>
        /// Along with RectangleHeight, this is 4 across the bar's thin axis and NaN (Auto) along
        /// its length.
        /// </summary>
        public double RectangleWidth
        {
            get { return _rectangleWidth; }
            set
            {
                _rectangleWidth = value;
                OnPropertyChanged("RectangleWidth");
            }
        }

        public double RectangleHeight
        {
            get { return _rectangleHeight; }
            set
            {
                _rectangleHeight = value;
                OnPropertyChanged("RectangleHeight");
            }
        }

        public double WindowLeft
        {
            get { return _windowLeft; }
            set { _windowLeft = value; OnPropertyChanged("WindowLeft"); }
        }

        public double WindowTop
        {
            get { return _windowTop; }
            set { _windowTop = value; OnPropertyChanged("WindowTop"); }
        }

        public string TimerValue
        {
            get { return _timerValue; }
            set
            {
                _timerValue = value;
                OnPropertyChanged("TimerValue");
            }
        }

        public Dock Position
        {
            get { return _position; }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
        }
        public Orientation Orientation
        {
            get { return _orientation; }
            set
            {
                _orientation = value;
                OnPropertyChanged("Orientation");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Reads and writes the setting named by _buttonWebcamChecked, converting the stored object
        /// with Convert.ToBoolean. Writing the setting also raises Settings.Default.PropertyChanged
        /// under that key, which DefaultOnPropertyChanged turns into a second ButtonWebcamChecked
        /// notification.
        /// </summary>
        public bool ButtonWebcamChecked
        {
            get { return Convert.ToBoolean(Settings.Default[_buttonWebcamChecked]); }
            set
            {
                Settings.Default[_buttonWebcamChecked] = value;
                OnPropertyChanged("ButtonWebcamChecked");
            }
        }
        /// <summary>
        /// Works like ButtonWebcamChecked, using the setting named by _buttonPauseChecked.
        /// </summary>
        public bool ButtonPauseChecked
        {
            get { return Convert.ToBoolean(Settings.Default[_buttonPauseChecked]); }
            set
            {
                Settings.Default[_buttonPauseChecked] = value;
                OnPropertyChanged("ButtonPauseChecked");
            }
        }

        public ICommand ButtonStopCommand
        {
            get { return _buttonStopCommand; }
            set
            {
                _buttonStopCommand = value;
                OnPropertyChanged("ButtonStopCommand");
            }
        }

        public ICommand ButtonArrowCommand
        {
            get { return _buttonArrowCommand; }
            set
            {
                _buttonArrowCommand = value;
                OnPropertyChanged("ButtonArrowCommand");
            }
        }


        public ICommand ButtonRectangleCommand
        {
            get { return _buttonRectangleCommand; }
            set
            {
                _buttonRectangleCommand = value;
                OnPropertyChanged("ButtonRectangleCommand");
            }
        }

        public ICommand ButtonPenCommand
        {
            get { return _buttonPenCommand; }
            set
            {
                _buttonPenCommand = value;
                OnPropertyChanged("ButtonPenCommand");
            }
        }

        public Thickness ButtonStopMargin
        {
            get { return _buttonStopMargin; }
            set { _buttonStopMargin = value; OnPropertyChanged("ButtonStopMargin"); }
        }

        public Thickness ButtonPauseMargin
        {
            get { return _buttonPauseMargin; }
            set { _buttonPauseMargin = value; OnPropertyChanged("ButtonPauseMargin"); }
        }

        public Thickness ButtonArrowMargin
        {
            get { return _buttonArrowMargin; }
            set { _buttonArrowMargin = value; OnPropertyChanged("ButtonArrowMargin"); }
        }

        public Thickness ButtonRectangleMargin
        {
            get { return _buttonRectangleMargin; }
            set { _buttonRectangleMargin = value; OnPropertyChanged("ButtonRectangleMargin"); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// UpdatePosition depends only on the dock position, so it can run before the keys and
        /// commands are stored. IsEnabled starts false and TimerValue starts at zero until
        /// recording notifications change them.
        /// </summary>
        public DashModel(string buttonWebcamChecked, string buttonPauseChecked, ICommand buttonStopCommand, ICommand buttonArrowCommand, ICommand buttonRectangleCommand, ICommand buttonPenCommand)
        {
            UpdatePosition();

            IsEnabled = false;
            TimerValue = "00:00:00";

            _buttonWebcamChecked = buttonWebcamChecked;
            _buttonPauseChecked = buttonPauseChecked;

            ButtonStopCommand = buttonStopCommand;
            ButtonArrowCommand = buttonArrowCommand;
            ButtonRectangleCommand = buttonRectangleCommand;
            ButtonPenCommand = buttonPenCommand;

            // Attached after the keys are stored, because DefaultOnPropertyChanged compares
            // incoming names against them.
            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;
            RecordVideo.GetInstance().PropertyChanged += Recording_OnPropertyChanged;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Mirrors IsRecording into IsEnabled and copies the instance's timer text into TimerValue;
        /// other properties are ignored.
        /// </summary>
        private void Recording_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RecordVideo.IsRecording))
            {
                IsEnabled = RecordVideo.GetInstance().IsRecording;
            }

            else if (e.PropertyName == nameof(RecordVideo.TimerValue))
            {
                TimerValue = RecordVideo.GetInstance().TimerValue;
            }
        }

        /// <summary>
        /// Uses separate if checks, not else-if, so one change name that matched several entries
        /// would run each matching branch. A dock-position change recomputes the layout. A change
        /// to either check key is raised again under the bound property's name.
        /// </summary>
        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Settings.Default.Record_SettingsDashPos))
            {
                UpdatePosition();
            }

            if (e.PropertyName == _buttonWebcamChecked)
            {
                OnPropertyChanged("ButtonWebcamChecked");
            }

            if (e.PropertyName == _buttonPauseChecked)
            {
                OnPropertyChanged("ButtonPauseChecked");
            }
        }

        /// <summary>
        /// Left and Right give a vertical bar: a 40-wide invisible area, a 4-wide rectangle, and no
        /// top margin on the stop, pause and rectangle buttons. Top and Bottom swap the axes and
        /// drop the left margin instead. Position is set last, after every other layout property,
        /// so a listener reacting to Position already sees the matching sizes and margins.
        /// </summary>
        private void UpdatePosition()
        {
            var dockPosition = RecordVideo.GetDashPosition();
            switch (dockPosition)
            {
                case Dock.Left:
                case Dock.Right:
                    InvisibleAreaWidth = 40d;
                    InvisibleAreaHeight = double.NaN;
                    RectangleWidth = 4d;
                    RectangleHeight = double.NaN;
                    Orientation = Orientation.Vertical;
                    
                    ButtonStopMargin = new Thickness(10, 0, 10, 10);
                    ButtonPauseMargin = new Thickness(10, 0, 10, 10);
                    ButtonArrowMargin = new Thickness(10, 10, 10, 10);
                    ButtonRectangleMargin = new Thickness(10, 0, 10, 0);
                    break;
                case Dock.Bottom:
                case Dock.Top:
                    InvisibleAreaWidth = double.NaN;
                    InvisibleAreaHeight = 40d;
                    RectangleWidth = double.NaN;
                    RectangleHeight = 4d;
                    Orientation = Orientation.Horizontal;

                    ButtonStopMargin = new Thickness(0, 10, 10, 10);
                    ButtonPauseMargin = new Thickness(0, 10, 10, 10);
                    ButtonArrowMargin = new Thickness(10, 10, 10, 10);
                    ButtonRectangleMargin = new Thickness(0, 10, 0, 10);
                    break;
                // Dock has four values, so only an out-of-range cast reaches this branch; it
                // repeats the vertical layout.
                default:
                    InvisibleAreaWidth = 40d;
                    InvisibleAreaHeight = double.NaN;
                    RectangleWidth = 4d;
                    RectangleHeight = double.NaN;
                    Orientation = Orientation.Vertical;
                    
                    ButtonStopMargin = new Thickness(10, 0, 10, 10);
                    ButtonPauseMargin = new Thickness(10, 0, 10, 10);
                    ButtonArrowMargin = new Thickness(10, 10, 10, 10);
                    ButtonRectangleMargin = new Thickness(10, 0, 10, 0);
                    break;
            }

            Position = dockPosition;
        }
        #endregion

        #region Private Members
        private double _invisibleAreaWidth;
        private double _invisibleAreaHeight;
        private double _rectangleWidth;
        private double _rectangleHeight;
        private double _windowLeft;
        private double _windowTop;
        private string _timerValue;

        /// <summary>
        /// These hold the names of settings entries, not their values; they serve as
        /// Settings.Default indexer keys and are compared with settings change names.
        /// </summary>
        private readonly string _buttonWebcamChecked;
        private readonly string _buttonPauseChecked;

        private Dock _position;
        private Orientation _orientation;

        private bool _isEnabled;

        private ICommand _buttonStopCommand;
        private ICommand _buttonArrowCommand;
        private ICommand _buttonRectangleCommand;
        private ICommand _buttonPenCommand;

        private Thickness _buttonStopMargin;
        private Thickness _buttonPauseMargin;
        private Thickness _buttonArrowMargin;
        private Thickness _buttonRectangleMargin;
        #endregion
    }
}
