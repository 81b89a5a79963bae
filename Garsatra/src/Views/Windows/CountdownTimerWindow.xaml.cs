/* CountdownTimerWindow.xaml.cs */

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Properties;

namespace Garsatra.Views.Windows
{
	/// <summary>
	/// Interaction logic for CountdownTimerWindow.xaml
	/// </summary>
	public partial class CountdownTimerWindow : Window
	{
		#region Dependency Properties

		/// <summary>
		/// The default value is read from settings once, when the property is registered; the
		/// constructor then sets each instance's value from the current setting.
		/// </summary>
		public static readonly DependencyProperty DurationTimerValueProperty =
		DependencyProperty.Register(nameof(DurationTimerValue), typeof(Duration), typeof(CountdownTimerWindow),
		new PropertyMetadata(new Duration(TimeSpan.FromSeconds(Settings.Default.CountdownTimer_Seconds))));

		#endregion

		#region Constants

		private const double OriginXOffset = 15;
		private const double OriginYOffset = 15;

		#endregion

		#region Private Variable

		private readonly Window _currentWindow;

		private readonly Rect _currentRect;

		#endregion

		#region Public Properties

		public Duration DurationTimerValue 
		{
			get => (Duration)GetValue(DurationTimerValueProperty);
			set => SetValue(DurationTimerValueProperty, value);
		}

		#endregion
		#region Constructors

		/// <summary>
		/// Placement depends on the arguments: with no window, the timer goes near the bottom-left
		/// of the primary work area; with a window and an empty Rect, it uses that window's bounds;
		/// otherwise it uses the given Rect.
		/// </summary>
		public CountdownTimerWindow(Window wnd = null, Rect position = new Rect())
		{
			// The setting is a ushort, so only zero is rejected here; zero would leave the
			// animation with no key frames.
			if (Settings.Default.CountdownTimer_Seconds <= 0)
				throw new ArgumentOutOfRangeException(nameof(Settings.Default.CountdownTimer_Seconds));

			SetValue(DurationTimerValueProperty,
				new Duration(TimeSpan.FromSeconds(Settings.Default.CountdownTimer_Seconds)));

			InitializeComponent();

			var animationUsingKeyFrames = new StringAnimationUsingKeyFrames();
			// Adds one discrete frame per second, counting down. For 3 seconds this gives "3" at 0
			// s, "2" at 1 s and "1" at 2 s; because the loop stops at 1, "0" is never shown.
			for (ushort i = Settings.Default.CountdownTimer_Seconds; i > 0; i--)
			{
				var keyTime = TimeSpan.FromSeconds(Settings.Default.CountdownTimer_Seconds - i);
				var stringKeyFrame = new DiscreteStringKeyFrame(i.ToString(), KeyTime.FromTimeSpan(keyTime));
				animationUsingKeyFrames.KeyFrames.Add(stringKeyFrame);
			}

			// The target is resolved by name, which is why the storyboard is started with this
			// window as its containing object.
			Storyboard.SetTargetName(animationUsingKeyFrames, LabelSeconds.Name);
			Storyboard.SetTargetProperty(
				animationUsingKeyFrames,
				new PropertyPath(ContentProperty)
				);

			(Root.FindResource("Animation") as Storyboard)?.Children.Add(animationUsingKeyFrames);
			_currentWindow = wnd;
			_currentRect = position;
		}

		#endregion

		#region Events
		#region Window Event
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			NativeHelper.RemoveWindowFromTaskSwitcher(this);
			// Each branch keeps the timer 15 units in from the bottom-left corner of the chosen
			// area.
			if ((_currentWindow == null))
			{
				var desktopWorkingArea = SystemParameters.WorkArea;
				var point = desktopWorkingArea.BottomLeft;
				Left = point.X + OriginXOffset;
				Top = point.Y - Height - OriginYOffset;
			}
			else if (_currentRect == new Rect())
			{
				Left = _currentWindow.Left + OriginXOffset;
				Top = _currentWindow.Top + _currentWindow.Height - Height - OriginYOffset;
			}
			else
			{
				Left = _currentRect.Left + OriginXOffset;
				Top = _currentRect.Bottom - Height - OriginYOffset;
			}
			// Escape is registered through KeyManager while the window is loaded and unregistered
			// in OnClosing, so the abort key exists only while a countdown window is open.
			KeyManager.RegisterKey(HotKey.KeyAbort, new HotKeyGesture(Key.Escape, ModifierKeys.None), OnAbort);

		}
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			KeyManager.UnregisterKey(HotKey.KeyAbort);
		}
		#endregion
		#region Methods
		/// <summary>
		/// The storyboard is begun as controllable, so that OnAbort can stop it with Stop(this).
		/// </summary>
		public void Start()
		{
			Show();
			(Root.FindResource("Animation") as Storyboard)?.Begin(this, true);
		}

		public event EventHandler Abort;
		public event EventHandler Complete;
		#endregion
		#region Handlers
		/// <summary>
		/// The animation is stopped before the window closes, and Abort is raised only after the
		/// window has closed.
		/// </summary>
		private void OnAbort()
		{
			(Root.FindResource("Animation") as Storyboard)?.Stop(this);
			Close();
			Abort?.Invoke(this, new EventArgs());
		}
		/// <summary>
		/// Escape is marked handled here so it goes no further in this window's routed key
		/// handling; aborting is left to the KeyAbort hot key.
		/// </summary>
		private void Timer10sec_OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
				e.Handled = true;
		}
		/// <summary>
		/// Complete is raised after the window has closed.
		/// </summary>
		private void SbAnimation_OnCompleted(object sender, EventArgs e)
		{
			Close();
			Complete?.Invoke(this, new EventArgs());
		}
		#endregion
		#endregion
	}
}
