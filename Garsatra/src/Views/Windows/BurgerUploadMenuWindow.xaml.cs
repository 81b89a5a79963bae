/* BurgerUploadMenuWindow.xaml.cs */

using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;
using System.Collections.Generic;
using Garsatra.ViewModels.Editor;
using Garsatra.Infrastructure.Entities;

namespace Garsatra.Views.Windows
{
	/// <summary>
	/// Interaction logic for BurgerUploadMenuWindow.xaml
	/// </summary>
	public partial class BurgerUploadMenuWindow
	{
		/// <summary>
		/// Set only by the Closing handler; it ends the wait loop in ShowHandlerDialog and stops
		/// Deactivated or Escape from calling Close a second time while the window is already
		/// closing.
		/// </summary>
		private bool _closing;
		public string FolderId => ((BurgerUploadMenuViewModel)DataContext).FolderId;
		public Infrastructure.Storages.ServiceStorage Service => ((BurgerUploadMenuViewModel)DataContext).Service;
		public BurgerUploadMenuWindow()
		{
			InitializeComponent();
			// The listed kinds are left out of this menu: YouTube takes videos, not images.
			DataContext = new BurgerUploadMenuViewModel(this, new List<ServicesMenu>(){ ServicesMenu.Youtube});
		}
		/// <summary>
		/// Blocks the caller like a modal dialog but without disabling other windows: it shows the
		/// window modelessly, then pumps the dispatcher every 20 ms until Closing sets _closing or
		/// the dispatcher begins shutting down.
		/// </summary>
		public void ShowHandlerDialog()
		{
			Show();
			while (!_closing)
			{
				if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
					break;
				// Invoking an empty action at Background priority makes queued input, layout and
				// render work, which run at higher priority, get processed before control returns.
				Dispatcher.Invoke(() => { }, DispatcherPriority.Background);
				Thread.Sleep(20);
			}
		}

		private void MoveBottomRightEdgeOfWindowToMousePosition()
		{
			var point = WpfScreenHelper.MouseHelper.MousePosition;
			// The cursor's monitor: at Loaded the window is not yet at the cursor.
			var screen = WpfScreenHelper.Screen.FromPoint(point);
			var workArea = screen.WpfBounds;
			var scale = screen.ScaleFactor;
			// Dividing by the monitor's scale factor puts the cursor in the same units as
			// WpfBounds; at 150% scaling, a cursor X of 1500 becomes 1000.
			point.X /= scale;
			point.Y /= scale;

			// If the window would run past the monitor's right edge, its right edge is placed at
			// the cursor instead of its left edge.
			if (workArea.Right < point.X + ActualWidth)
				Left = point.X - Width;
			else
				Left = point.X;

			// The window's bottom edge normally sits at the cursor; if that would push its top
			// above the monitor, the window hangs below the cursor instead.
			if (workArea.Top > point.Y - Height)
				Top = point.Y;
			else
				Top = point.Y - Height;
		}

		/// <summary>
		/// Losing focus dismisses the menu the way a popup would.
		/// </summary>
		private void BurgerUploadMenu_OnDeactivated(object sender, EventArgs e)
		{
			if(!_closing)
				Close();
		}

		private void BurgerUploadMenu_OnClosing(object sender, CancelEventArgs e)
		{
			_closing = true;
		}

		private void BurgerUploadMenu_OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape && !_closing)
			{
				Close();
			}
		}

		private void BurgerUploadMenu_OnLoaded(object sender, RoutedEventArgs e)
		{
			MoveBottomRightEdgeOfWindowToMousePosition();
		}
	}
}
