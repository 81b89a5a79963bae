/*
 * Builds the record-video window's model from fixed resource keys and setting names and passes the
 * three commands it receives through unchanged.
 */
using System.Windows.Input;
using Garsatra.Entities;

namespace Garsatra.RecordVideo
{
    internal class VideoMainViewModel : DefaultPropertyChanged
    {
        private VideoMainModel _model;

        /// <summary>
        /// Setting Model raises PropertyChanged, so bindings that go through Model pick up a
        /// replaced instance.
        /// </summary>
        public VideoMainModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        public VideoMainViewModel(ICommand buttonCloseCommand, ICommand buttonSettingsCommand, ICommand buttonRecordCommand)
        {
            // Arguments must follow the VideoMainModel constructor order: ten resource keys, then
            // the Record_Fullscreen, Record_Audio and Record_Webcam setting names, then the close,
            // settings and record commands. The ten keys must stay distinct or construction
            // throws.
            Model = new VideoMainModel("RecordVideoTitleBar", "RecordVideoDummyTooltip", "RecordVideoButtonArea", 
                               "RecordVideoButtonFullscreen",
                               "RecordVideoButtonAudioOn" , "RecordVideoButtonAudioOff", 
                               "RecordVideoButtonWebcamOn", "RecordVideoButtonWebcamOff", 
                               "RecordVideoButtonSettings", "RecordVideoButtonRecord",
                                "Record_Fullscreen",
                                "Record_Audio",
                                "Record_Webcam",
                               buttonCloseCommand, buttonSettingsCommand, buttonRecordCommand);
        }
    }
}
