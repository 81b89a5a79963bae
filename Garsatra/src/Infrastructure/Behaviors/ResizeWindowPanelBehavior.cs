/*
 * Turns a mouse press on a Panel into moving or resizing its window. The element actually hit
 * decides the action: a Line resizes by an edge, a Rectangle by a corner, and anything else drags
 * the window with DragMove. Edge and corner are chosen from the shape's alignment. The resize is
 * started by sending a system command message to the window, so the system runs the resize loop
 * itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using Microsoft.Xaml.Behaviors;
using Garsatra.Infrastructure.Extensions;

namespace Garsatra.Infrastructure.Behaviors
{
	/// <summary>
	/// Данный класс используется для реализации перетягивания главного окна путем кликков на Panel
	/// Пришлось сделать вместо управления мышью из кода использовать SendMessage(), т.к. есть проблемы с координатами
	/// </summary>
	public class ResizeWindowPanelBehavior : Behavior<Panel>
	{
		/// <summary>
		/// Size commands sent as the wParam of WM.SYSCOMMAND; each one names the edge or corner the
		/// resize follows.
		/// </summary>
		private const int SC_SIZE_LEFT = 0xF001;
		private const int SC_SIZE_RIGHT = 0xF002;
		private const int SC_SIZE_TOP = 0xF003;
		private const int SC_SIZE_TOPLEFT = 0xF004;
		private const int SC_SIZE_TOPRIGHT = 0xF005;
		private const int SC_SIZE_BOTTOM = 0xF006;
		private const int SC_SIZE_BOTTOMLEFT = 0xF007;
		private const int SC_SIZE_BOTTOMRIGHT = 0xF008;

		protected override void OnAttached()
		{
			AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
		}

		protected override void OnDetaching()
		{
			AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The Window is taken from the visual root; if there is none, the press is ignored.
			var window = AssociatedObject.FindVisualRoot() as Window;
			if (window == null)
			{
				return;
			}

			// OriginalSource is the element actually hit, so a Line or Rectangle placed as a grip
			// starts a resize, while a hit on the panel itself starts a move.
			switch (e.OriginalSource)
			{
				case Line line:
					ResizeLine(line, window);
					break;
				case Rectangle rect:
					ResizeRect(rect, window);
					break;
				default:
					window.DragMove();
					break;
			}
		}

		/// <summary>
		/// Перетягивание окна по линиям
		/// </summary>
		private static void ResizeLine(Line line, Window window)
		{
			// A Top or Bottom line sends a vertical edge command, and a Left or Right line a
			// horizontal one. A line aligned on both axes sends two messages in turn, while
			// Stretch or Center sends none.
			switch (line.VerticalAlignment)
			{
				case VerticalAlignment.Top:
					window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_TOP, IntPtr.Zero);
					break;
				case VerticalAlignment.Bottom:
					window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_BOTTOM, IntPtr.Zero);
					break;
			}

			switch (line.HorizontalAlignment)
			{
				case HorizontalAlignment.Left:
					window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_LEFT, IntPtr.Zero);
					break;
				case HorizontalAlignment.Right:
					window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_RIGHT, IntPtr.Zero);
					break;
			}
		}

		/// <summary>
		/// Перетягивание окна по уголкам
		/// </summary>
		private static void ResizeRect(Rectangle rect, Window window)
		{
			// Only a rectangle aligned to a corner on both axes sends a command: Bottom with Right
			// sends SC_SIZE_BOTTOMRIGHT, while Top with Stretch sends nothing.
			switch (rect.VerticalAlignment)
			{
				case VerticalAlignment.Top:
					if (rect.HorizontalAlignment == HorizontalAlignment.Left)
					{
						window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_TOPLEFT, IntPtr.Zero);
					}
					else if (rect.HorizontalAlignment == HorizontalAlignment.Right)
					{
						window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_TOPRIGHT, IntPtr.Zero);
					}

					break;
				case VerticalAlignment.Bottom:
					if (rect.HorizontalAlignment == HorizontalAlignment.Left)
					{
						window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_BOTTOMLEFT, IntPtr.Zero);
					}
					else if (rect.HorizontalAlignment == HorizontalAlignment.Right)
					{
						window.SendMessage(WM.SYSCOMMAND, (IntPtr)SC_SIZE_BOTTOMRIGHT, IntPtr.Zero);
					}

					break;
			}
		}
	}
}
