/*
 * A 70 by 25 zoom control split into three horizontal zones: the left 25 pixels zoom out, the
 * right 25 zoom in, and the middle is neutral. Mouse moves track which zone the pointer is over
 * and redraw the whole control with the matching image. Releasing the left button raises Click
 * with that zone, and leaving the control resets it to the center zone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Garsatra.Editor.View.Buttons
{
    public class ZoomButton : Canvas
    {
        /// <summary>
        /// Handler signature for Click, which receives the zone the pointer was in when the button
        /// was released.
        /// </summary>
        public delegate void ClickAction(ZoomButtonPosition position);

        public event ClickAction Click;

        protected virtual void OnClick()
        {
            if (Click != null)
                Click(this.position);
        }

        #region Images

        /// <summary>
        /// Images are loaded once per type and shared by every instance.
        /// </summary>
        protected static ImageSource leftButtonElement = MSImageFixer.imageNamed("Buttons/Images/Generic/btnEditor_left.png");
        protected static ImageSource rightButtonElement = MSImageFixer.imageNamed("Buttons/Images/Generic/btnEditor_right.png");
        protected static ImageSource centerButtonElement = MSImageFixer.imageNamed("Buttons/Images/Generic/btnEditor_center.png");
        protected static ImageSource zoomNormal = new BitmapImage(new System.Uri("pack://application:,,,/Garsatra.Library;component/Editor/View/Buttons/Images/Specific/zoomNormal.png"));
        protected static ImageSource zoomPlus = new BitmapImage(new System.Uri("pack://application:,,,/Garsatra.Library;component/Editor/View/Buttons/Images/Specific/zoomPlus.png"));
        protected static ImageSource zoomMinus = new BitmapImage(new System.Uri("pack://application:,,,/Garsatra.Library;component/Editor/View/Buttons/Images/Specific/zoomMinus.png"));

        #endregion

        #region Settings

        /// <summary>
        /// Zone borders in pixels. X up to 25 is Minus, and X from 45 up to the 70-pixel width is
        /// Plus; both bounds are inclusive.
        /// </summary>
        const double minusBorder = 25;
        const double plusBorder = 45;
        const double width = 70;
        const double height = 25;

        #endregion

        public ZoomButton()
        {
            this.Width = width;
            this.Height = height;
            this.rect = new Rect(new System.Windows.Point(0, 0), new System.Windows.Size(width, height));
            position = ZoomButtonPosition.Center;
        }

        /// <summary>
        /// Set by a left press and cleared only when the pointer leaves; a release fires Click only
        /// while it is set.
        /// </summary>
        private bool canBeClicked = false;
        protected ZoomButtonPosition position;
        protected Rect rect;

        /// <summary>
        /// Redraws only when the zone actually changes, which avoids a repaint on every mouse move.
        /// </summary>
        void ChangeState(ZoomButtonPosition newPosition)
        {
            if (position != newPosition)
            {
                position = newPosition;
                InvalidateVisual();
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            canBeClicked = true;
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (canBeClicked)
                OnClick();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves are handled here so that they do not bubble to the parent.
            Point pos = e.GetPosition(this);
            DetectPosition(pos.X);
            e.Handled = true;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            Point pos = e.GetPosition(this);
            DetectPosition(pos.X);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            ChangeState(ZoomButtonPosition.Center);
            canBeClicked = false;
        }

        /// <summary>
        /// For example, X 10 gives Minus, X 30 gives Center and X 50 gives Plus. Values outside
        /// 0–70 also fall to Center.
        /// </summary>
        void DetectPosition(double X)
        {
            if ((X >= 0) && (X <= minusBorder))
            {
                ChangeState(ZoomButtonPosition.Minus);
                return;
            }
            if ((X >= plusBorder) && (X <= width))
            {
                ChangeState(ZoomButtonPosition.Plus);
                return;
            }

            ChangeState(ZoomButtonPosition.Center);
        }

        /// <summary>
        /// Each zone has a full-size image covering the whole 70 by 25 rectangle, and drawing
        /// errors are swallowed.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            try
            {
                switch (position)
                {
                    case ZoomButtonPosition.Center:
                        dc.DrawImage(zoomNormal, rect);
                        break;
                    case ZoomButtonPosition.Plus:
                        dc.DrawImage(zoomPlus, rect);
                        break;
                    case ZoomButtonPosition.Minus:
                        dc.DrawImage(zoomMinus, rect);
                        break;
                }
            }
            catch { }
        }
    }
}
