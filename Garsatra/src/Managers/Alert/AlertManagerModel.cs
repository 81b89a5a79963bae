/*
 * Holds the alert's bindable text and its button action. Each setter stores its field and then
 * passes the property's literal name to OnPropertyChanged, so that name must match the property.
 * The button command wraps the action given to the constructor.
 */
using System;
using System.Windows.Input;

namespace Garsatra.Managers.Alert
{
    class AlertManagerModel : Entities.DefaultPropertyChanged
    {
        string _title;
        string _message;
        string _button;

        readonly Action _buttonAction;

        public AlertManagerModel(string title, string message, string button, Action clickAction)
        {
            Title = title;
            Message = message;
            // A null or empty label passed in becomes "OK", so the button is not left blank at
            // construction.
            ButtonText = string.IsNullOrEmpty(button) ? "OK" : button;
            _buttonAction = clickAction;
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;

                OnPropertyChanged("Title");
            }
        }
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;

                OnPropertyChanged("Message");
            }
        }
        public string ButtonText
        {
            get
            {
                return _button;
            }
            set
            {
                _button = value;

                OnPropertyChanged("ButtonText");
            }
        }

        /// <summary>
        /// Each read builds a fresh DelegateCommand around the stored action, and that action is
        /// fixed once construction is done.
        /// </summary>
        public ICommand ButtonAction
        {
            get
            {
                return new Entities.DelegateCommand
                {
                    CommandAction = _buttonAction
                };
            }
        }
    }
}
