/*
 * Lets the user drag a whole element around a Canvas by grabbing one of its children. On attach it
 * takes the logical root of the associated element as the thing to move. When that root loads, it
 * finds the enclosing Canvas, centers the root on it and re-centers it on each Canvas resize.
 * Mouse down records the pointer and captures the mouse. Each move then shifts the root by the
 * pointer delta, kept inside the Canvas, and mouse up applies the remaining delta and releases
 * capture.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Garsatra.Infrastructure.Extensions;

namespace Garsatra.Infrastructure.Behaviors
{
	public class DragByElementOnCanvasBehavior : Behavior<UIElement>
	{
		/// <summary>
		/// Set only in ControlLoaded, once a Canvas is found above the loaded element.
		/// </summary>
		private Canvas _canvas;
		/// <summary>
		/// Last pointer position in Canvas coordinates; each move measures its delta from here.
		/// </summary>
		private Point _mouseStartPosition;
		private FrameworkElement _parent;

		protected override void OnAttached()
		{

			// If the logical root is not a FrameworkElement, no handlers are attached and the
			// behavior does nothing.
			_parent = AssociatedObject.FindLogicalRoot() as FrameworkElement;
			if (_parent != null)
			{
				_parent.Loaded += ControlLoaded;
				AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
				AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
				AssociatedObject.MouseMove += OnMouseMove;
			}
		}
		protected override void OnDetaching()
		{
			AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
			AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
			AssociatedObject.MouseMove -= OnMouseMove;
			_parent.Loaded -= ControlLoaded;
			_canvas.SizeChanged -= Canvas_OnSizeChanged;
		}

		private void ControlLoaded(object sender, RoutedEventArgs e)
		{
			if (e.OriginalSource is FrameworkElement control)
			{
				// The Canvas is searched among the loaded element's visual parents; if none is
				// found the handler throws, so the root must sit inside a Canvas.
				var canvas = control.FindVisualParent<Canvas>();
				if (canvas != null)
				{
					_canvas = canvas;
					CenterOnCanvas(control, canvas);
					_canvas.SizeChanged += Canvas_OnSizeChanged;
				}
				else
				{
					throw new System.Exception("Control is not on canvas");
				}
			}
		}

		private void Canvas_OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			CenterOnCanvas(_parent, _canvas);
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Positions are read relative to the Canvas, so deltas are in the same space as
			// Canvas.Left and Canvas.Top.
			_mouseStartPosition = e.GetPosition(_canvas);
			AssociatedObject.CaptureMouse();
		}

		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!AssociatedObject.IsMouseCaptured)
			{
				return;
			}

			var mousePoint = e.GetPosition(_canvas);
			Canvas.SetLeft(_parent, Canvas.GetLeft(_parent) + mousePoint.X - _mouseStartPosition.X);
			Canvas.SetTop(_parent, Canvas.GetTop(_parent) + mousePoint.Y - _mouseStartPosition.Y);

			AssociatedObject.ReleaseMouseCapture();
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			// A move counts only while this element holds capture and the left button is down.
			if (!AssociatedObject.IsMouseCaptured || e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}

			var mousePoint = e.GetPosition(_canvas);
			var newX = Canvas.GetLeft(_parent) + mousePoint.X - _mouseStartPosition.X;
			var newY = Canvas.GetTop(_parent) + mousePoint.Y - _mouseStartPosition.Y;
			// Example: with a Canvas 800 wide and an element 200 wide, a newX of 650 gives 650 +
			// 200 > 800, so newX becomes 600; any negative newX becomes 0.
			if (newX < 0)
			{
				newX = 0;
			}
			else if (newX + _parent.ActualWidth > _canvas.ActualWidth)
			{
				newX = _canvas.ActualWidth - _parent.ActualWidth;
			}
			if (newY < 0)
			{
				newY = 0;
			}
			else if (newY + _parent.ActualHeight > _canvas.ActualHeight)
			{
				newY = _canvas.ActualHeight - _parent.ActualHeight;
			}
			Canvas.SetLeft(_parent, newX);
			Canvas.SetTop(_parent, newY);
			// Resetting the start point makes the next move use only the distance since this one.
			_mouseStartPosition = mousePoint;
		}

		/// <summary>
		/// Example: a Canvas 800 wide and an element 200 wide give Left = 300; an element larger
		/// than the Canvas gets a negative offset.
		/// </summary>
		private static void CenterOnCanvas(FrameworkElement element, Canvas canvas)
		{
			var newX = (canvas.ActualWidth - element.ActualWidth) / 2.0;
			Canvas.SetLeft(element, newX);
			var newY = (canvas.ActualHeight - element.ActualHeight) / 2.0;
			Canvas.SetTop(element, newY);
		}
	}
}
