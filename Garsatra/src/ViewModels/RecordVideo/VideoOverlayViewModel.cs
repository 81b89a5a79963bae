using System.Windows.Input;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels.RecordVideo
{
	/// <summary>
	/// Shared by the overlay and the frame of one capture session: the recorder's commands and the
	/// state they show.
	/// </summary>
	public class VideoOverlayViewModel : DefaultPropertyChanged
	{
		public ICommand CloseCommand { get; }
		public ICommand OpenSettingsCommand { get; }
		public ICommand ArrowToolCommand { get; }
		public ICommand RectangleToolCommand { get; }
		public ICommand PenToolCommand { get; }
		public ICommand StartRecordCommand { get; }
		public ICommand PauseContinueRecordingCommand { get; }
		public ICommand StopRecordingCommand { get; }

		public VideoOverlayViewModel(ICommand closeCommand, ICommand openSettingsCommand, ICommand arrowToolCommand,
			ICommand rectangleToolCommand, ICommand penToolCommand, ICommand startRecordCommand,
			ICommand pauseContinueRecordingCommand, ICommand stopRecordingCommand)
		{
			CloseCommand = closeCommand;
			OpenSettingsCommand = openSettingsCommand;
			ArrowToolCommand = arrowToolCommand;
			RectangleToolCommand = rectangleToolCommand;
			PenToolCommand = penToolCommand;
			StartRecordCommand = startRecordCommand;
			PauseContinueRecordingCommand = pauseContinueRecordingCommand;
			StopRecordingCommand = stopRecordingCommand;
		}

		private bool _isRecording;

		public bool IsRecording
		{
			get => _isRecording;
			set
			{
				_isRecording = value;
				OnPropertyChanged(nameof(IsRecording));
			}
		}

		private bool _isRecordingWindow;

		public bool IsRecordingWindow
		{
			get => _isRecordingWindow;
			set
			{
				_isRecordingWindow = value;
				OnPropertyChanged(nameof(IsRecordingWindow));
			}
		}

		private bool _isPaused;

		public bool IsPaused
		{
			get => _isPaused;
			set
			{
				_isPaused = value;
				OnPropertyChanged(nameof(IsPaused));
			}
		}

		private short _drawingToolIndex = -1;

		/// <summary>
		/// -1 when no tool is chosen; 0 arrow, 1 rectangle, 2 pen.
		/// </summary>
		public short DrawingToolIndex
		{
			get => _drawingToolIndex;
			set
			{
				_drawingToolIndex = value;
				OnPropertyChanged(nameof(DrawingToolIndex));
			}
		}

		/// <summary>
		/// Toggles: choosing the tool already chosen puts it down again.
		/// </summary>
		public void SetDrawingToolIndex(short index)
		{
			DrawingToolIndex = DrawingToolIndex == index ? (short)-1 : index;
		}
	}
}
