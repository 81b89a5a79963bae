/*
 * Wraps one DashModel for binding. It builds the model from the four dash commands and the
 * settings keys "Record_Webcam" and "Record_IsRecording", which back the model's webcam and pause
 * check states.
 */
using System.Windows.Input;
using Garsatra.Entities;

namespace Garsatra.RecordVideo
{
    class DashViewModel : DefaultPropertyChanged
    {
        #region Public Properties
        public DashModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        #endregion

        #region Constructor
        public DashViewModel(ICommand buttonStopCommand, ICommand buttonArrowCommand, ICommand buttonRectangleCommand, ICommand buttonPenCommand)
        {
            Model = new DashModel("Record_Webcam", "Record_IsRecording", buttonStopCommand, buttonArrowCommand, buttonRectangleCommand, buttonPenCommand);
        }
        #endregion

        #region Private Members
        private DashModel _model;
        #endregion
    }
}
