/*
 * Runs one interactive screen-capture session as a single shared instance. StartSnip takes a
 * full-screen snapshot, opens a frozen or transparent overlay with optional magnifier and hint
 * popups, and installs global mouse and keyboard hooks. The hook handlers move their work to the
 * main thread. There they keep _startPoint and _endPoint clamped to the working area in DPI-scaled
 * units, and redraw the overlay's selection. On left-button release, ProcessSnipping uses the
 * frozen flag and the Alt/Ctrl modifiers to pick an immediate image, a countdown image or a video.
 * Abort tears down windows and hooks and resets every field, so the next StartSnip starts from
 * defaults.
 */
using EventHook;
using EventHook.Hooks;
using Garsatra.Commands;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Screenshot;
using Garsatra.UI.SnippingTool.HintWindow;
using Garsatra.UI.SnippingTool.Magnify;
using Garsatra.UI.SnippingTool.Overlay;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Garsatra.RecordVideo;
using SWF = System.Windows.Forms;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using MouseEventArgs = EventHook.MouseEventArgs;

namespace Garsatra.UI.SnippingTool
{
    public class SnippingTool
    {
        /// <summary>
        /// When true, the overlay shows the snapshot taken at start and the result is cropped from
        /// it. When false, a transparent overlay is used and the screen is captured live at the
        /// end.
        /// </summary>
        private bool _isFrozen;

        /// <summary>
        /// Set by Abort and by left-button release. Hook handlers check it and drop input while a
        /// capture is being finished or torn down. Abort resets it to false.
        /// </summary>
        private bool _isReleasing;

        /// <summary>
        /// True while ClipCursor is in effect from Shift-squaring. Every teardown path checks it so
        /// the cursor is released exactly when it was confined.
        /// </summary>
        private bool _isCursorClipped;

        /// <summary>
        /// True while Space is held during a drag. Mouse moves then shift the whole selection
        /// (CorrectPosition) instead of moving only its end corner.
        /// </summary>
        private bool _isMoveRect;

        /// <summary>
        /// Becomes true only at the end of a successful StartSnip. Hooks are installed earlier, and
        /// any event that arrives before this point is ignored.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// True between left-button down and up, meaning a drag is in progress. It switches the
        /// magnifier and hint placement rules and stops window highlighting.
        /// </summary>
        private bool _isClicked;

        /// <summary>
        /// Anchor corner of the drag, in screen coordinates divided by the DPI scale and clamped to
        /// _workingArea.
        /// </summary>
        private Point _startPoint;

        /// <summary>
        /// Moving corner of the selection, in the same units as _startPoint. If it equals
        /// _startPoint at release, the gesture is treated as a click rather than a drag.
        /// </summary>
        private Point _endPoint;

        /// <summary>
        /// Handle of the topmost window found under the cursor by HighlightWindow. A click brings
        /// this window to the foreground.
        /// </summary>
        private IntPtr _window;

        /// <summary>
        /// Bounds of the highlighted window or monitor, in absolute scaled screen coordinates
        /// rather than offsets from the working area. A plain click uses it as the selection.
        /// </summary>
        private Rect _highLightedWindow;

        /// <summary>
        /// Bounds from ScreenHelper.GetScreenBounds, in the same raw coordinates the hook reports.
        /// All points are clamped to it, and it is the origin of _frozenBackground. It is emptied
        /// after a capture or abort.
        /// </summary>
        private Rectangle _workingArea;

        /// <summary>
        /// Re-entry guard. While it is true, StartSnip returns at once.
        /// </summary>
        public bool IsSnipping;

        /// <summary>
        /// Full snapshot taken at StartSnip. Frozen crops read from it, and the magnifier reads
        /// from it in both modes.
        /// </summary>
        private BitmapSource _frozenBackground;

        /// <summary>
        /// Corner of the cursor where the magnifier sits. The hint compares against it so the two
        /// popups never share a corner.
        /// </summary>
        private ControlPositions _currentMagnifierPosition;

        private ControlPositions _currentHintPosition;
        
        private SnippingTool_Overlay _selector;

        private SnippingTool_OverlayTransparent _transparentSelector;

        private SnippingTool_Magnifier _magnifier;

        private SnippingTool_Hint _hint;

        /// <summary>
        /// Receives the cropped bitmap and its Int32Rect. Abort clears it, so the callback must be
        /// invoked before Abort runs.
        /// </summary>
        private Action<BitmapSource, Int32Rect> _onCropResult;

        private static SnippingTool _instance;

        /// <summary>
        /// Gap, in scaled units, between the cursor and the magnifier or hint popup.
        /// </summary>
        public const int PopupOffset = 10;

        /// <summary>
        /// Half of MagnifierWidthAndHeight rounded down, so the 15-pixel sample is centered on the
        /// cursor: 7 + 1 + 7 = 15.
        /// </summary>
        private const int MagnifierRadius = 7;

        private const int MagnifierWidthAndHeight = 15;

        /// <summary>
        /// Global hook objects created by SetupGlobalHook and stopped by DeleteGlobalHook. The
        /// factory is disposed on teardown.
        /// </summary>
        private MouseWatcher _mouseWatcher;

        private KeyboardWatcher _keyboardWatcher;

        private EventHookFactory _factory;

        public static SnippingTool GetInstance()
        {
            // Created lazily on first call and reused afterwards. The private constructor makes
            // this the only way to get an instance.
            return _instance ?? (_instance = new SnippingTool());
        }

        private SnippingTool()
        {
        }

        /// <summary>
        /// Begins a session. onCropResult is invoked later, on release or when a timer completes,
        /// and only for image captures. Any exception during setup goes through Abort.
        /// </summary>
        public void StartSnip(Action<BitmapSource, Int32Rect> onCropResult, bool isFrozen = false)
        {
            // A second call while a session runs is ignored, and its callback is never invoked.
            if (IsSnipping)
            {
                return;
            }

            try
            {
                // A full collection, then finalizers, then another collection, so memory still
                // waiting on finalization is returned before the large full-screen bitmap is
                // allocated.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                // Set before any window opens, so a nested call made while setup is still running
                // returns early.
                IsSnipping = true;

                // Hooks go live here, but the handlers stay inactive until _loaded is set at the
                // end of this method.
                SetupGlobalHook();

                // Both values must be set before the overlays open, because the hook handlers and
                // GetImage read them.
                _isFrozen = isFrozen;
                _onCropResult = onCropResult;

                // Update active windows
                NativeHelper.UpdateTopLvlWindows();

                // Capture entire screen
                _workingArea = Garsatra.Helpers.ScreenHelper.GetScreenBounds();
                // The snapshot is taken before any overlay is shown, so it contains only the
                // desktop. It is captured in transparent mode too, because UpdateMagnifierContent
                // reads its pixels.
                _frozenBackground = CaptureFullWorkingArea(false);

                // Capture window
                if (_isFrozen)
                {
                    _selector = new SnippingTool_Overlay();
                    // The opaque overlay displays the snapshot, so the screen appears frozen while
                    // the user selects.
                    _selector.SetBackGround(_frozenBackground);
                    _selector.Show();
                }
                else
                {
                    _transparentSelector = new SnippingTool_OverlayTransparent();
                    _transparentSelector.Show();
                }

                // Magnifier
                if (Settings.Default.CropProperties.IsShowMagnifier)
                {
                    if (isFrozen)
                    {
                        _magnifier = new SnippingTool_Magnifier();
                        _magnifier.Show();
                    }
                    else
                    {
                        _magnifier = new SnippingTool_Magnifier();
                        _magnifier.Show();
                    }

                    // Forms reports the cursor in raw screen coordinates. Dividing by the DPI
                    // scale gives the same units the hook handlers produce, so the magnifier is
                    // placed and filled before the first mouse move.
                    var mousePoint = SWF.Control.MousePosition;
                    var currentPoint = new Point(mousePoint.X / DpiHelper.CurrentScale.Width, mousePoint.Y / DpiHelper.CurrentScale.Height);
                    UpdateMagnifierContent(currentPoint);
                    UpdateMagnifierPosition(currentPoint);
                }
                else
                {
                    // None never matches a real corner, so the hint is never hidden because of a
                    // missing magnifier.
                    _currentMagnifierPosition = ControlPositions.None;
                }

                // Hint
                if (Settings.Default.CropProperties.IsShowTooltip)
                {
                    if (isFrozen)
                    {
                        // The flag passed to the hint matches the overlay mode.
                        _hint = new SnippingTool_Hint(true);
                        _hint.Show();
                    }
                    else
                    {
                        _hint = new SnippingTool_Hint(false);
                        _hint.Show();
                    }

                    var mousePoint = SWF.Control.MousePosition;
                    var currentPoint = new Point(mousePoint.X / DpiHelper.CurrentScale.Width, mousePoint.Y / DpiHelper.CurrentScale.Height);
                    // Positions the hint before the first mouse move, using the same scaled cursor
                    // point as the magnifier.
                    UpdateHintPosition(currentPoint);
                }
                else
                {
                    _currentHintPosition = ControlPositions.None;
                }

                // From here on, hook events are processed.
                _loaded = true;
            }
            catch (Exception e)
            {
                // Abort closes whatever was already opened and logs the exception under the name
                // of the calling method.
                Abort(e);
            }
        }

        /// <summary>
        /// Captures a given rectangle of the live screen, in screen pixels and without the cursor.
        /// No overlay or session state is involved, and the callback runs synchronously.
        /// </summary>
        public static void CaptureArea(Action<BitmapSource, Int32Rect> onCropResult, Int32Rect area)
        {
            BitmapSource croppedImage = CopyFromScreenRect(area);
            onCropResult?.Invoke(croppedImage, area);
        }
        
        /// <summary>
        /// Snapshot of the whole area from ScreenHelper.GetScreenBounds. The cursor image is drawn
        /// in only when captureCursor is true.
        /// </summary>
        public static BitmapSource CaptureFullWorkingArea(bool captureCursor)
        {
            Rectangle rect = ScreenHelper.GetScreenBounds();
            return CopyFromScreenRect(new Int32Rect(rect.X, rect.Y, rect.Width, rect.Height), captureCursor);
        }

        /// <summary>
        /// Runs on the main thread after left-button release, with _endPoint already set. It turns
        /// a click into a window selection, builds a mode from flags, and dispatches.
        /// </summary>
        private void ProcessSnipping()
        {
            try
            {
                SnippingMode mode = SnippingMode.None;
                // click
                if (_startPoint == _endPoint)
                {
                    if (_window != IntPtr.Zero)
                    {
                        NativeHelper.SetForegroundWindow(_window);
                    }

                    _startPoint.X = _highLightedWindow.X;
                    _startPoint.Y = _highLightedWindow.Y;

                    _endPoint.X = _highLightedWindow.X + _highLightedWindow.Width;
                    _endPoint.Y = _highLightedWindow.Y + _highLightedWindow.Height;
                    UpdateCaptureAreaPosition(CalculateRect());
                }

                // Alt and Ctrl are read at the moment of release, not when the drag started.
                if (_isFrozen)
                {
                    mode = mode | SnippingMode.Freeze;
                }

                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                {
                    mode = mode | SnippingMode.Timer;
                }

                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    mode = mode | SnippingMode.Video;
                }
                
                // Shift plays no part here. Freeze combined with Alt only falls to the default
                // case, so it crops immediately from the snapshot. The Timer cases without Freeze
                // can occur only in transparent mode, so _transparentSelector exists there.
                switch (mode)
                {
                    case SnippingMode.Timer:
                        // The overlay stays open during the countdown. Its background is set fully
                        // transparent and only the popups and hooks are released.
                        _transparentSelector.Background = new SolidColorBrush(Colors.Transparent);
                        ReleaseMagnifierAndHint();
                        GetImageOnTimer();
                        break;
                    case SnippingMode.Timer | SnippingMode.Video:
                        _transparentSelector.Background = new SolidColorBrush(Colors.Transparent);
                        ReleaseMagnifierAndHint();
                        GetVideoOnTimer();
                        break;
                    case SnippingMode.Timer | SnippingMode.Freeze | SnippingMode.Video:
                        ReleaseMagnifierAndHint();
                        GetVideoOnTimer();
                        break;
                    case SnippingMode.Video:
                        // The overlay closes before the record window opens. GetWpfRectForVideo
                        // still works because the points are only reset afterwards, by Abort.
                        ReleaseInterface();
                        RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo());
                        Abort();
                        break;
                    case SnippingMode.Freeze | SnippingMode.Video:
                        ReleaseInterface();
                        RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo());
                        Abort();
                        break;
                    default:
                        ReleaseInterface();
                        // GetImage must run before Abort, because Abort clears the points and
                        // _onCropResult.
                        GetImage();
                        Abort();
                        break;
                }
            }
            catch (Exception e)
            {
                Abort(e);
            }
        }

        /// <summary>
        /// Shows a countdown on the transparent overlay over the selection, given in absolute
        /// scaled coordinates. When the timer aborts, the session ends. When it completes, the
        /// overlay closes and a live capture that includes the cursor is delivered.
        /// </summary>
        private void GetImageOnTimer()
        {
            var timer = new CountdownTimer(_transparentSelector, GetWpfRect());
            // The hooks are already removed, so cancelling during the countdown depends on the
            // timer's own Abort event.
            timer.Abort += (s, a) => { Abort(); };
            timer.Complete += (s, a) =>
            {
                try
                {
                    ReleaseInterface();
                    GetImage(true);
                    Abort();
                }
                catch (Exception e)
                {
                    Abort(e);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Like GetImageOnTimer, but for video. It uses whichever overlay is still open, because
        /// the Freeze+Timer+Video case keeps _selector alive. On completion it opens the record
        /// window and starts recording at once.
        /// </summary>
        private void GetVideoOnTimer()
        {
            var timer = _isFrozen ? new CountdownTimer(_selector, GetWpfRect()) : new CountdownTimer(_transparentSelector, GetWpfRect());
            timer.Abort += (s, a) => { Abort();  };
            timer.Complete += (s, a) =>
            {
                try
                {
                    ReleaseInterface();
                    RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo());
                    // Recording starts automatically here. Without a timer, the record window is
                    // only shown.
                    RecordVideo.RecordVideo.GetInstance().StartRecording();
                    Abort();
                }
                catch (Exception e)
                {
                    Abort(e);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Ctrl+C handler. It ends the session first, then copies one pixel under the live cursor
        /// and puts it on the clipboard as text in the ToHexString format.
        /// </summary>
        private void ProcessColorCopy()
        {
            // Abort runs first, so the overlays are closing before the pixel is read from the
            // screen.
            Abort();
            try
            {
                using (var bmp = new Bitmap(1, 1))
                {
                    using (var graphics = Graphics.FromImage(bmp))
                    {
                        // Copies a 1x1 block from the cursor's raw screen position into pixel
                        // (0,0) of the bitmap.
                        graphics.CopyFromScreen(SWF.Cursor.Position, new System.Drawing.Point(0, 0), new Size(1, 1));
                    }

                    var color = bmp.GetPixel(0, 0).ToHexString();
                    Clipboard.SetText(color);
                    NotificationManager.ShowSimpleText(string.Format(LanguageManager.Instance.Notify_ColorCopied, color), null, 3000);
                }
            }
            catch (Exception e)
            {
                // A failure is logged and the user gets a plain text notification. Nothing is
                // rethrown.
                LogManager.WriteExceptionToLog("SnippingTool", "ProcessColorCopy", e);
                NotificationManager.ShowSimpleText("Failed to copy color", null, 3000);
            }
        }

        /// <summary>
        /// Delivers the selection to the callback. In frozen mode the rect is in pixels relative to
        /// the snapshot's top-left corner. In live mode it is in absolute screen pixels. The two
        /// spaces coincide only when the working area starts at (0,0).
        /// </summary>
        private void GetImage(bool cursor = false)
        {
            if (_isFrozen)
            {
                // CalculateFrozenRect scales the working-area-relative selection up to physical
                // pixels, which is the index space of _frozenBackground.
                Int32Rect rect = MediaHelper.ToInt32Rect(CalculateFrozenRect());
                var croppedImage = new CroppedBitmap(_frozenBackground, rect);
                _onCropResult?.Invoke(croppedImage, rect);
            }
            else
            {
                Int32Rect rect = MediaHelper.ToInt32Rect(GetNativeRect());
                // Live capture happens after ReleaseInterface has closed the overlays. cursor is
                // true only on the timer path.
                BitmapSource croppedImage = CopyFromScreenRect(rect, cursor);
                _onCropResult?.Invoke(croppedImage, rect);
            }

            // Drops the snapshot reference right away. Abort clears these fields again.
            _workingArea = Rectangle.Empty;
            _frozenBackground = null;
        }

        /// <summary>
        /// Removes the hooks first, so no callback runs against windows that are closing. It then
        /// frees the cursor and closes and nulls all four windows, so later null-guarded updates do
        /// nothing.
        /// </summary>
        private void ReleaseInterface()
        {
            DeleteGlobalHook();

            if (_isCursorClipped)
            {
                NativeHelper.UnClipCursor();
                _isCursorClipped = false;
            }

            _selector?.Close();
            _transparentSelector?.Close();
            _magnifier?.Close();
            _hint?.Close();

            _selector = null;
            _transparentSelector = null;
            _magnifier = null;
            _hint = null;
        }

        /// <summary>
        /// Same as ReleaseInterface except that the overlays stay open. The countdown timers still
        /// need them.
        /// </summary>
        private void ReleaseMagnifierAndHint()
        {
            DeleteGlobalHook();

            if (_isCursorClipped)
            {
                NativeHelper.UnClipCursor();
                _isCursorClipped = false;
            }

            _magnifier?.Close();
            _hint?.Close();

            _magnifier = null;
            _hint = null;
        }

        /// <summary>
        /// Ends the session by any route: cancel, error, or normal completion. It closes the UI,
        /// optionally reports and logs an exception, and resets every field to its starting value,
        /// so a new StartSnip behaves like the first.
        /// </summary>
        internal void Abort(Exception exception = null)
        {
            // Raised first, so hook events arriving during teardown are ignored. It is reset near
            // the end, after _loaded has gone false, which keeps the handlers inactive.
            _isReleasing = true;

            ReleaseInterface();

            if (exception != null)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailScreenshot, null, 3000);
                // Frame 1 is the method that called Abort, so the log names where the failure
                // surfaced.
                string methodName = new System.Diagnostics.StackFrame(1).GetMethod().Name;
                LogManager.WriteExceptionToLog("SnippingTool_Overlay", methodName, exception);
            }

            if (_isCursorClipped)
            {
                NativeHelper.UnClipCursor();
                _isCursorClipped = false;
            }
            
            _frozenBackground = null;
            _workingArea = Rectangle.Empty;
            _currentMagnifierPosition = ControlPositions.None;
            _currentHintPosition = ControlPositions.None;

            _isClicked = false;
            _isReleasing = false;
            _isMoveRect = false;
            _loaded = false;

            _highLightedWindow = Rect.Empty;
            _window = IntPtr.Zero;

            _startPoint = new Point(0, 0);
            _endPoint = new Point(0, 0);
            _onCropResult = null;

            // Cleared last among the fields. Only after this can StartSnip begin a new session.
            IsSnipping = false;

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// GDI capture. A memory DC and bitmap of the rect's size receive a BitBlt from the desktop
        /// DC, starting at rect.X and rect.Y. The cursor is drawn in if requested, and the result
        /// is converted to a WPF BitmapSource.
        /// </summary>
        private static BitmapSource CopyFromScreenRect(Int32Rect rect, bool captureCursor = false)
        {
            var windowHandle = NativeHelper.GetDesktopWindow();
            IntPtr sourceDevice = NativeHelper.GetWindowDC(windowHandle);
            IntPtr memoryDevice = NativeHelper.CreateCompatibleDC(sourceDevice);

            IntPtr hBitmap = NativeHelper.CreateCompatibleBitmap(sourceDevice, rect.Width, rect.Height);

            IntPtr hOld = NativeHelper.SelectObject(memoryDevice, hBitmap);
            // Source coordinates are absolute screen pixels, and the destination is (0,0) of the
            // new bitmap. Negative X or Y reach monitors to the left of or above the primary one.
            NativeHelper.BitBlt(memoryDevice, 0, 0, rect.Width, rect.Height, sourceDevice, rect.X, rect.Y, CopyPixelOperation.SourceCopy);

            if (captureCursor)
            {
                try
                {
                    // The cursor position is reported in screen pixels. Subtracting the rect
                    // origin maps it into the bitmap.
                    NativeHelper.CURSORINFO cursor = new NativeHelper.CURSORINFO { cbSize = Marshal.SizeOf(typeof(NativeHelper.CURSORINFO)) };
                    NativeHelper.GetCursorInfo(out cursor);

                    var cursorX = cursor.ptScreenPos.X - rect.X;
                    var cursorY = cursor.ptScreenPos.Y - rect.Y;

                    NativeHelper.ICONINFO iconInfo = new NativeHelper.ICONINFO();
                    if (NativeHelper.GetIconInfo(cursor.hCursor, out iconInfo))
                    {
                        // Subtracting the hotspot places the cursor image's top-left so its
                        // hotspot lands on the real pointer position. For example, a pointer at
                        // (500,300) with rect origin (100,100) and hotspot (0,0) is drawn at
                        // (400,200).
                        cursorX -= iconInfo.xHotspot;
                        cursorY -= iconInfo.yHotspot;
                    }

                    NativeHelper.DrawIconEx(memoryDevice, cursorX, cursorY, cursor.hCursor, 0, 0, 0, IntPtr.Zero, 15);
                }
                catch (Exception e)
                {
                    // A failure to draw the cursor is logged, and the capture continues without
                    // it.
                    LogManager.WriteExceptionToLog("CopyFromScreenRect", e);
                }
            }

            // The pixels are round-tripped through a System.Drawing.Bitmap to get a second
            // HBITMAP. CreateBitmapSourceFromHBitmap copies it, so that handle can be deleted
            // straight after.
            Bitmap result = Bitmap.FromHbitmap(hBitmap);

            IntPtr ptr = result.GetHbitmap();
            result.Dispose();

            var img = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());

            NativeHelper.DeleteObject(ptr);
            // The original bitmap is selected back into the memory DC before hBitmap is deleted,
            // because a GDI object still selected into a DC should not be deleted.
            NativeHelper.SelectObject(memoryDevice, hOld);
            NativeHelper.DeleteObject(hBitmap);
            NativeHelper.DeleteObject(hOld);
            NativeHelper.DeleteDC(memoryDevice);
            NativeHelper.ReleaseDC(windowHandle, sourceDevice);

            return img;
        }

        /// <summary>
        /// Turns a raw hook point into selection units. It clamps to _workingArea in raw
        /// coordinates, then divides by the DPI scale. Example: scale 1.5, area 0..3840, hook x
        /// 4000 is clamped to 3840 and becomes 2560.
        /// </summary>
        private Point CorrectPoint(EventHook.Hooks.Point hookPoint)
        {
            Point point = new Point(hookPoint.x, hookPoint.y);

            if (point.X > _workingArea.Right)
            {
                point.X = _workingArea.Right;
            }

            if (point.X < _workingArea.Left)
            {
                point.X = _workingArea.Left;
            }

            if (point.Y > _workingArea.Bottom)
            {
                point.Y = _workingArea.Bottom;
            }

            if (point.Y < _workingArea.Top)
            {
                point.Y = _workingArea.Top;
            }

            point.X = point.X / DpiHelper.CurrentScale.Width;
            point.Y = point.Y / DpiHelper.CurrentScale.Height;

            return point;
        }

        /// <summary>
        /// Inverse of the hook overload, used by the arrow keys. It scales up, clamps, and rounds
        /// to a whole screen pixel. Example: scale 1.25, _endPoint.X 100, Left key gives 99 × 1.25
        /// = 123.75, rounded to 124, and _endPoint.X becomes 124 / 1.25 = 99.2.
        /// </summary>
        private System.Drawing.Point CorrectPoint(double x, double y)
        {
            x *= DpiHelper.CurrentScale.Width;
            y *= DpiHelper.CurrentScale.Height;

            if (x > _workingArea.Right)
            {
                x = _workingArea.Right;
            }

            if (x < _workingArea.Left)
            {
                x = _workingArea.Left;
            }

            if (y > _workingArea.Bottom)
            {
                y = _workingArea.Bottom;
            }

            if (y < _workingArea.Top)
            {
                y = _workingArea.Top;
            }

            // NaN can appear if the scale or a point is NaN. In that case (0,0) is returned
            // instead of calling Convert.ToInt32 on it.
            if (!double.IsNaN(x) && !double.IsNaN(y))
            {
                return new System.Drawing.Point(Convert.ToInt32(x), Convert.ToInt32(y));
            }

            return new System.Drawing.Point(0, 0);
        }

        /// <summary>
        /// Trims a native window rect to the working area, so a window hanging off the desktop only
        /// highlights its visible part. Example: Left -50 with area Left 0 becomes 0.
        /// </summary>
        private NativeHelper.RECT CorrectPosition(NativeHelper.RECT rect)
        {
            if (rect.Left < _workingArea.Left)
            {
                rect.Left = _workingArea.Left;
            }

            if (rect.Top < _workingArea.Top)
            {
                rect.Top = _workingArea.Top;
            }

            if (rect.Right > _workingArea.Right)
            {
                rect.Right = _workingArea.Right;
            }

            if (rect.Bottom > _workingArea.Bottom)
            {
                rect.Bottom = _workingArea.Bottom;
            }

            return rect;
        }

        /// <summary>
        /// Space-drag. The anchor is shifted by the same amount the cursor moved away from
        /// _endPoint, so the whole selection slides. If the shifted anchor would cross a
        /// working-area edge, it is pinned there and _endPoint is kept. The cursor is then warped
        /// back, which stops the selection instead of letting it shrink.
        /// </summary>
        private void CorrectPosition(Point point)
        {
            var widthDiff = GetDistance(point.X, _endPoint.X);
            var heightDiff = GetDistance(point.Y, _endPoint.Y);

            // Example: start.X 100, end.X 300, new point.X 310 gives widthDiff 10, so start.X
            // becomes 110 and end.X becomes 310. The width stays 200.
            if (point.X > _endPoint.X)
            {
                // The edge test is done in raw pixels, because _workingArea uses those units.
                if ((_startPoint.X + widthDiff) * DpiHelper.CurrentScale.Width > _workingArea.Right)
                {
                    _startPoint.X = _workingArea.Right / DpiHelper.CurrentScale.Width;
                }
                else
                {
                    _startPoint.X = _startPoint.X + widthDiff;
                    _endPoint.X = point.X;
                }
            }
            else
            {
                if ((_startPoint.X - widthDiff) * DpiHelper.CurrentScale.Width < _workingArea.Left)
                {
                    _startPoint.X = _workingArea.Left / DpiHelper.CurrentScale.Width;
                }
                else
                {
                    _startPoint.X = _startPoint.X - widthDiff;
                    _endPoint.X = point.X;
                }
            }

            if (point.Y > _endPoint.Y)
            {
                if ((_startPoint.Y + heightDiff) * DpiHelper.CurrentScale.Height > _workingArea.Bottom)
                {
                    _startPoint.Y = _workingArea.Bottom / DpiHelper.CurrentScale.Height;
                }
                else
                {
                    _startPoint.Y = _startPoint.Y + heightDiff;
                    _endPoint.Y = point.Y;
                }
            }
            else
            {
                if ((_startPoint.Y - heightDiff) * DpiHelper.CurrentScale.Height < _workingArea.Top)
                {
                    _startPoint.Y = _workingArea.Top / DpiHelper.CurrentScale.Height;
                }
                else
                {
                    _startPoint.Y = _startPoint.Y - heightDiff;
                    _endPoint.Y = point.Y;
                }
            }

            // Moves the real pointer onto _endPoint. After a blocked shift this pulls it back, so
            // the next move measures from the unchanged corner.
            if (!double.IsNaN(_endPoint.X * DpiHelper.CurrentScale.Width))
            {
                if (!double.IsNaN(_endPoint.Y * DpiHelper.CurrentScale.Height))
                {
                    NativeHelper.SetCursorPos(Convert.ToInt32(_endPoint.X * DpiHelper.CurrentScale.Width), Convert.ToInt32(_endPoint.Y * DpiHelper.CurrentScale.Height));
                }
            }
        }

        /// <summary>
        /// Shift-squaring, worked in raw pixels. diff is the longer side minus the shorter one. The
        /// shorter side is extended by diff in the direction it already points. If that would cross
        /// a working-area edge, the shorter side is pinned to the edge and the longer side is
        /// pulled in by diff instead. Example at scale 1: p1 (0,0) and p2 (200,120) give diff 80
        /// and p2 (200,200).
        /// </summary>
        private Point GetSquarePoint(Point p1, Point p2)
        {
            p1.X = p1.X * DpiHelper.CurrentScale.Width;
            p1.Y = p1.Y * DpiHelper.CurrentScale.Height;
            p2.X = p2.X * DpiHelper.CurrentScale.Width;
            p2.Y = p2.Y * DpiHelper.CurrentScale.Height;
            double xDiff = GetDistance(p1.X, p2.X);
            double yDiff = GetDistance(p1.Y, p2.Y);
            double diff = Math.Max(xDiff, yDiff) - Math.Min(xDiff, yDiff);
            // When width exceeds height, the Y coordinate changes. Otherwise, including equal
            // sides where diff is 0, the X coordinate changes.
            if (xDiff > yDiff)
            {
                if (p2.Y > p1.Y)
                {
                    if (p2.Y + diff > _workingArea.Bottom)
                    {
                        p2.Y = _workingArea.Bottom;
                        if (p2.X > p1.X)
                        {
                            p2.X = p2.X - diff;
                        }
                        else
                        {
                            p2.X = p2.X + diff;
                        }
                    }
                    else
                    {
                        p2.Y = p2.Y + diff;
                    }
                }
                else if (p2.Y - diff < _workingArea.Top)
                {
                    p2.Y = _workingArea.Top;
                    if (p2.X > p1.X)
                    {
                        p2.X = p2.X - diff;
                    }
                    else
                    {
                        p2.X = p2.X + diff;
                    }
                }
                else
                {
                    p2.Y = p2.Y - diff;
                }
            }
            else if (p2.X > p1.X)
            {
                if (p2.X + diff > _workingArea.Right)
                {
                    p2.X = _workingArea.Right;
                    if (p2.Y > p1.Y)
                    {
                        p2.Y = p2.Y - diff;
                    }
                    else
                    {
                        p2.Y = p2.Y + diff;
                    }
                }
                else
                {
                    p2.X = p2.X + diff;
                }
            }
            else if (p2.X - diff < _workingArea.Left)
            {
                p2.X = _workingArea.Left;
                if (p2.Y > p1.Y)
                {
                    p2.Y = p2.Y - diff;
                }
                else
                {
                    p2.Y = p2.Y + diff;
                }
            }
            else
            {
                p2.X = p2.X - diff;
            }

            // The result goes back to scaled units, because it is assigned directly to _endPoint.
            p2.X = p2.X / DpiHelper.CurrentScale.Width;
            p2.Y = p2.Y / DpiHelper.CurrentScale.Height;

            return p2;
        }

        /// <summary>
        /// The rect is in scaled units relative to the working area's top-left, because the overlay
        /// covers the working area. Only the overlay matching the mode exists. The null checks make
        /// calls after release do nothing.
        /// </summary>
        private void UpdateCaptureAreaPosition(Rect rect)
        {
            if (_isFrozen)
            {
                _selector?.SetCaptureArea(rect);
                return;
            }

            _transparentSelector?.SetCaptureArea(rect);
        }

        /// <summary>
        /// Positions the magnifier beside the cursor, flipping sides near the edges of the monitor
        /// under the cursor, not the whole desktop. The monitor is looked up with the point scaled
        /// back to raw pixels.
        /// </summary>
        private void UpdateMagnifierPosition(Point mousePoint)
        {
            if (_magnifier == null)
            {
                return;
            }

            double xPosition, yPosition;
            double magnifierWidth = _magnifier.Width;
            double magnifierHeight = _magnifier.Height;
            var screen = ScreenHelper.GetScreenBoundsFromPoint(new Point(mousePoint.X * DpiHelper.CurrentScale.Width, mousePoint.Y * DpiHelper.CurrentScale.Height));

            if (_isClicked)
            {
                // Once the selection is larger than the magnifier plus its gap on both axes, the
                // magnifier moves inside the selection, toward the anchor. Example: width 150,
                // start.X 100, mouse.X 400 gives a distance of 300 > 160, so x = 400 − 150 − 10 =
                // 240.
                if (GetDistance(_startPoint.X, mousePoint.X) > magnifierWidth + PopupOffset && GetDistance(_startPoint.Y, mousePoint.Y) > magnifierHeight + PopupOffset)
                {
                    if (mousePoint.X > _startPoint.X)
                    {
                        xPosition = mousePoint.X - magnifierWidth - PopupOffset;
                    }
                    else
                    {
                        xPosition = mousePoint.X + PopupOffset;
                    }

                    if (mousePoint.Y > _startPoint.Y)
                    {
                        yPosition = mousePoint.Y - magnifierHeight - PopupOffset;
                    }
                    else
                    {
                        yPosition = mousePoint.Y + PopupOffset;
                    }

                    _magnifier.SetPosition(xPosition, yPosition);
                    return;
                }

                // Smaller drags put the magnifier outside the selection, away from the anchor. If
                // it would leave the monitor, it flips back inward.
                if (mousePoint.X > _startPoint.X)
                {
                    if (mousePoint.X + magnifierWidth + PopupOffset > screen.Right / DpiHelper.CurrentScale.Width)
                    {
                        xPosition = mousePoint.X - magnifierWidth - PopupOffset;
                    }
                    else
                    {
                        xPosition = mousePoint.X + PopupOffset;
                    }
                }
                else
                {
                    if (mousePoint.X - magnifierWidth - PopupOffset < screen.Left / DpiHelper.CurrentScale.Width)
                    {
                        xPosition = mousePoint.X + PopupOffset;
                    }
                    else
                    {
                        xPosition = mousePoint.X - magnifierWidth - PopupOffset;
                    }
                }

                if (mousePoint.Y > _startPoint.Y)
                {
                    if (mousePoint.Y + magnifierHeight + PopupOffset > screen.Bottom / DpiHelper.CurrentScale.Height)
                    {
                        yPosition = mousePoint.Y - magnifierHeight - PopupOffset;
                    }
                    else
                    {
                        yPosition = mousePoint.Y + PopupOffset;
                    }
                }
                else
                {
                    if (mousePoint.Y - magnifierHeight - PopupOffset < screen.Top / DpiHelper.CurrentScale.Height)
                    {
                        yPosition = mousePoint.Y + PopupOffset;
                    }
                    else
                    {
                        yPosition = mousePoint.Y - magnifierHeight - PopupOffset;
                    }
                }
            }
            else
            {
                // Before any click, the default spot is bottom-right of the cursor. It flips left
                // or up near the monitor's right or bottom edge.
                if (mousePoint.X + magnifierWidth + PopupOffset > screen.Right / DpiHelper.CurrentScale.Width)
                {
                    xPosition = mousePoint.X - magnifierWidth - PopupOffset;
                }
                else
                {
                    xPosition = mousePoint.X + PopupOffset;
                }

                if (mousePoint.Y + magnifierHeight + PopupOffset > screen.Bottom / DpiHelper.CurrentScale.Height)
                {
                    yPosition = mousePoint.Y - magnifierHeight - PopupOffset;
                }
                else
                {
                    yPosition = mousePoint.Y + PopupOffset;
                }

                // The corner is recorded only here, before a click. During a drag the hint is
                // hidden anyway, so the hint never reads a stale value.
                if (xPosition > mousePoint.X && yPosition > mousePoint.Y)
                {
                    _currentMagnifierPosition = ControlPositions.BottomRight;
                }

                if (xPosition < mousePoint.X && yPosition > mousePoint.Y)
                {
                    _currentMagnifierPosition = ControlPositions.BottomLeft;
                }

                if (xPosition < mousePoint.X && yPosition < mousePoint.Y)
                {
                    _currentMagnifierPosition = ControlPositions.TopLeft;
                }

                if (xPosition > mousePoint.X && yPosition < mousePoint.Y)
                {
                    _currentMagnifierPosition = ControlPositions.TopRight;
                }
            }

            _magnifier.SetPosition(xPosition, yPosition);
        }

        /// <summary>
        /// Fills the magnifier from the start snapshot. The live screen is never read, so in
        /// transparent mode later screen changes do not appear.
        /// </summary>
        private void UpdateMagnifierContent(Point mousePoint)
        {
            if (_magnifier == null)
            {
                return;
            }

            // Offset of the cursor from the working area's top-left, converted to physical pixels.
            // This is the pixel index into _frozenBackground, which starts at that corner. The
            // same values are shown as the coordinate readout.
            var startX = GetDistance(_workingArea.Left / DpiHelper.CurrentScale.Width, mousePoint.X) * DpiHelper.CurrentScale.Width;
            var startY = GetDistance(_workingArea.Top / DpiHelper.CurrentScale.Height, mousePoint.Y) * DpiHelper.CurrentScale.Height;
            // Selection size in scaled units, measured from _startPoint. It is shown with at most
            // one decimal.
            var wDiff = GetDistance(_startPoint.X, mousePoint.X);
            var hDiff = GetDistance(_startPoint.Y, mousePoint.Y);

            if (double.IsNaN(startX) || double.IsNaN(startY))
            {
                return;
            }

            Color pixelColor = MediaHelper.GetPixelColor(_frozenBackground, Convert.ToInt32(startX), Convert.ToInt32(startY));
            // A 15x15 sample centered on the cursor pixel: 7 pixels on each side plus the center.
            var needleRect = new Rect(startX - MagnifierRadius, startY - MagnifierRadius, MagnifierWidthAndHeight, MagnifierWidthAndHeight);

            // Near the right or bottom edge, the sample is shortened so the crop stays inside the
            // snapshot.
            if (needleRect.Right > _frozenBackground.Width)
            {
                needleRect.Width -= needleRect.Right - _frozenBackground.Width;
            }

            if (needleRect.Bottom > _frozenBackground.Height)
            {
                needleRect.Height -= needleRect.Bottom - _frozenBackground.Height;
            }

            int extendPixelsWidth = 0;
            int extendPixelsHeight = 0;

            // Near the left or top edge, the part before 0 is cut off and its size recorded.
            // Example: startX 3 gives Left −4, so width 11, extendPixelsWidth 4 and X 0.
            // ToWriteableBitmap then pads back to 15x15 using that offset.
            if (needleRect.Left < 0)
            {
                needleRect.Width -= Math.Abs(needleRect.Left);
                extendPixelsWidth = (int)Math.Abs(needleRect.Left);
                needleRect.X = 0;
            }

            if (needleRect.Top < 0)
            {
                needleRect.Height -= Math.Abs(needleRect.Top);
                extendPixelsHeight = (int)Math.Abs(needleRect.Top);
                needleRect.Y = 0;
            }

            var c = new CroppedBitmap(_frozenBackground, MediaHelper.ToInt32Rect(needleRect));
            BitmapSource magnifierImage;
            // Only a clipped sample is padded. A full 15x15 crop is passed through unchanged.
            if (c.Width < MagnifierWidthAndHeight || c.Height < MagnifierWidthAndHeight)
            {
                magnifierImage = MediaHelper.ToWriteableBitmap(c, MagnifierWidthAndHeight, MagnifierWidthAndHeight, extendPixelsWidth, extendPixelsHeight);
            }
            else
            {
                magnifierImage = c;
            }

            _magnifier.SetContent(magnifierImage, _isClicked, $"{startX}, {startY}", $"#{pixelColor.R:X2}{pixelColor.G:X2}{pixelColor.B:X2}", $"{wDiff:0.#} x {hDiff:0.#}");
        }

        /// <summary>
        /// Positions the hint beside the cursor, but only while no drag is in progress. Opacity is
        /// used to hide it, so the same window is reused.
        /// </summary>
        private void UpdateHintPosition(Point mousePoint)
        {
            if (_hint == null)
            {
                return;
            }

            if (_isClicked)
            {
                _hint.Opacity = 0;
                return;
            }

            double xPosition, yPosition;
            var hintWidth = _hint.Width;
            var hintHeight = _hint.Height;
            var screen = ScreenHelper.GetScreenBoundsFromPoint(new Point(mousePoint.X * DpiHelper.CurrentScale.Width, mousePoint.Y * DpiHelper.CurrentScale.Height));
            // The default spot is top-left of the cursor, opposite the magnifier's bottom-right
            // default. Each axis flips to right or down near the monitor's left or top edge.
            if (mousePoint.X - hintWidth - PopupOffset < screen.Left / DpiHelper.CurrentScale.Width)
            {
                xPosition = mousePoint.X + PopupOffset;
            }
            else
            {
                xPosition = mousePoint.X - hintWidth - PopupOffset;
            }

            if (mousePoint.Y - hintHeight - PopupOffset < screen.Top / DpiHelper.CurrentScale.Height)
            {
                yPosition = mousePoint.Y + PopupOffset;
            }
            else
            {
                yPosition = mousePoint.Y - hintHeight - PopupOffset;
            }

            if (xPosition > mousePoint.X && yPosition > mousePoint.Y)
            {
                _currentHintPosition = ControlPositions.BottomRight;
            }

            if (xPosition < mousePoint.X && yPosition > mousePoint.Y)
            {
                _currentHintPosition = ControlPositions.BottomLeft;
            }

            if (xPosition < mousePoint.X && yPosition < mousePoint.Y)
            {
                _currentHintPosition = ControlPositions.TopLeft;
            }

            if (xPosition > mousePoint.X && yPosition < mousePoint.Y)
            {
                _currentHintPosition = ControlPositions.TopRight;
            }

            // If both popups flipped into the same corner, for example near a monitor corner, the
            // hint is hidden so it does not overlap the magnifier.
            if (_currentHintPosition == _currentMagnifierPosition)
            {
                _hint.Opacity = 0;
                return;
            }

            _hint.Opacity = 1;
            _hint.SetPosition(xPosition, yPosition);
        }
        
        /// <summary>
        /// Selection rectangle for the overlays. Its top-left is the smaller corner, measured from
        /// the working area's origin. Example at scale 1 with the area starting at −1920: start.X
        /// 100 and end.X 50 give lPos |−1920 − 50| = 1970 and width 50. The clamping in
        /// CorrectPoint keeps points at or past the origin, so absolute distances are correct.
        /// </summary>
        private Rect CalculateRect()
        {
            var wDiff = GetDistance(_startPoint.X, _endPoint.X);
            var hDiff = GetDistance(_startPoint.Y, _endPoint.Y);

            var lPos = _endPoint.X > _startPoint.X 
                ? GetDistance(_workingArea.Left / DpiHelper.CurrentScale.Width, _startPoint.X) 
                : GetDistance(_workingArea.Left / DpiHelper.CurrentScale.Width, _endPoint.X);

            var tPos = _endPoint.Y > _startPoint.Y 
                ? GetDistance(_workingArea.Top / DpiHelper.CurrentScale.Height, _startPoint.Y) 
                : GetDistance(_workingArea.Top / DpiHelper.CurrentScale.Height, _endPoint.Y);

            return new Rect(lPos, tPos, wDiff, hDiff);
        }

        /// <summary>
        /// Zero-size rect at the anchor, drawn on button down before the first drag move.
        /// </summary>
        private Rect CalculateStartPoint()
        {
            var lPos = GetDistance(_workingArea.Left / DpiHelper.CurrentScale.Width, _startPoint.X);
            var tPos = GetDistance(_workingArea.Top / DpiHelper.CurrentScale.Height, _startPoint.Y);

            return new Rect(lPos, tPos, 0, 0);
        }

        /// <summary>
        /// CalculateRect scaled to physical pixels. This is the crop rectangle inside
        /// _frozenBackground.
        /// </summary>
        private Rect CalculateFrozenRect()
        {
            var rect = CalculateRect();

            return new Rect(
                rect.X * DpiHelper.CurrentScale.Width,
                rect.Y * DpiHelper.CurrentScale.Height,
                rect.Width * DpiHelper.CurrentScale.Width,
                rect.Height * DpiHelper.CurrentScale.Height);
        }

        /// <summary>
        /// Selection in absolute scaled screen coordinates, not relative to the working area. The
        /// countdown timer and the video window are positioned with it.
        /// </summary>
        private Rect GetWpfRect()
        {
            var wDiff = GetDistance(_startPoint.X, _endPoint.X);
            var hDiff = GetDistance(_startPoint.Y, _endPoint.Y);
            var lPos = _endPoint.X > _startPoint.X ? _startPoint.X : _endPoint.X;
            var tPos = _endPoint.Y > _startPoint.Y ? _startPoint.Y : _endPoint.Y;

            return new Rect(lPos, tPos, wDiff, hDiff);
        }

        private Rect GetWpfRectForVideo()
        {
            var rect = GetWpfRect();
            // Grows the selection by 4 units on every side. Example: (100,100,200,50) becomes
            // (96,96,208,58).
            return new Rect(rect.Left - 4, rect.Top - 4, rect.Width + 8, rect.Height + 8);
        }

        /// <summary>
        /// Selection in absolute physical pixels. It is used for live capture and for ClipCursor.
        /// </summary>
        private Rect GetNativeRect()
        {
            var wDiff = GetDistance(_startPoint.X, _endPoint.X);
            var hDiff = GetDistance(_startPoint.Y, _endPoint.Y);
            var lPos = _endPoint.X > _startPoint.X ? _startPoint.X : _endPoint.X;
            var tPos = _endPoint.Y > _startPoint.Y ? _startPoint.Y : _endPoint.Y;

            return new Rect(
                lPos * DpiHelper.CurrentScale.Width,
                tPos * DpiHelper.CurrentScale.Height,
                wDiff * DpiHelper.CurrentScale.Width,
                hDiff * DpiHelper.CurrentScale.Height);
        }

        /// <summary>
        /// Absolute difference, which makes every size and offset calculation independent of drag
        /// direction.
        /// </summary>
        private static double GetDistance(double first, double second)
        {
            return Math.Abs(first - second);
        }

        /// <summary>
        /// Takes the raw hook point, unclamped and unscaled, because TopLvlWindows holds native
        /// rects. It finds the topmost window containing the point, or else the monitor. It stores
        /// the absolute scaled bounds for click selection and redraws the overlay only when those
        /// bounds change.
        /// </summary>
        private void HighlightWindow(Point point)
        {
            // Active windows which contains current point
            try
            {
                // Uses the window list refreshed at StartSnip. Windows opened or moved during the
                // session are not seen.
                var wndList = NativeHelper.TopLvlWindows.Where(r => r.Value.Contains(point)).Select(r => r.Key).ToList();

                NativeHelper.RECT areaToHighlight;
                if (wndList.Any())
                {
                    IntPtr topMost = NativeHelper.GetTopmostHwnd(wndList);
                    areaToHighlight = NativeHelper.TopLvlWindows[topMost];
                    _window = topMost;
                }
                else // Otherwise take screen 
                {
                    areaToHighlight = ScreenHelper.GetScreenBoundsFromPoint(point);
                }

                areaToHighlight = CorrectPosition(areaToHighlight);

                // The overlay rect is relative to the working area, while correctRect below is
                // absolute. Both are in scaled units.
                var lPos = GetDistance(_workingArea.Left, areaToHighlight.Left) / DpiHelper.CurrentScale.Width;
                var tPos = GetDistance(_workingArea.Top, areaToHighlight.Top) / DpiHelper.CurrentScale.Height;
                var wDiff = areaToHighlight.Width / DpiHelper.CurrentScale.Width;
                var hDiff = areaToHighlight.Height / DpiHelper.CurrentScale.Height;
                var correctRect = new Rect(areaToHighlight.Left / DpiHelper.CurrentScale.Width, areaToHighlight.Top / DpiHelper.CurrentScale.Height,
                    wDiff, hDiff);

                // Returning early avoids redrawing the overlay on every mouse move inside the same
                // window.
                if (_highLightedWindow == correctRect)
                {
                    return;
                }

                _highLightedWindow = correctRect;

                // The setting only controls drawing. _highLightedWindow is still updated, so a
                // click still selects the window.
                if (Settings.Default.CropProperties.IsHighlightWindow)
                {
                    UpdateCaptureAreaPosition(new Rect(lPos, tPos, wDiff, hDiff));
                }
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("SnippingTool_Overlay", "HighlightWindow", e);
            }
        }

        #region Hook
        /// <summary>
        /// Watchers are started before their handlers are attached. Events in that gap, and any
        /// before _loaded, are dropped. A failure is only logged, and StartSnip continues.
        /// </summary>
        private void SetupGlobalHook()
        {
            try
            {
                _factory = new EventHookFactory();
                _keyboardWatcher = _factory.GetKeyboardWatcher();
                _keyboardWatcher.Start();
                _keyboardWatcher.OnKeyInput += OnKeyboardEvents;

                _mouseWatcher = _factory.GetMouseWatcher();
                _mouseWatcher.Start();
                _mouseWatcher.OnMouseInput += OnMouseEvents;
            }
            catch (Exception e)
            {
                LogManager.WriteExceptionToLog("SnippingTool_Overlay", "SetupGlobalHook", e);
            }
        }

        /// <summary>
        /// Runs on the hook's thread. The flags are checked there, and every UI change is sent
        /// through MainCommand.ExecuteInMainThread because it touches WPF windows.
        /// </summary>
        private void OnMouseEvents(object s, MouseEventArgs e)
        {
            if (!_loaded || _isReleasing)
            {
                return;
            }
            
            switch (e.Message)
            {
                case MouseMessages.WM_MOUSEMOVE:
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        var point = CorrectPoint(e.Point);

                        // Skips redundant work when the clamped point has not changed.
                        if (point == _endPoint)
                        {
                            return;
                        }

                        if (Settings.Default.CropProperties.IsShowMagnifier)
                        {
                            UpdateMagnifierPosition(point);
                            UpdateMagnifierContent(point);
                        }

                        if (Settings.Default.CropProperties.IsShowTooltip)
                        {
                            UpdateHintPosition(point);
                        }

                        // Highlight windows
                        if (!_isClicked)
                        {
                            // The raw hook point is passed, not the scaled one, because
                            // HighlightWindow compares against native rects.
                            HighlightWindow(new Point(e.Point.x, e.Point.y));
                            return;
                        }

                        if (_isMoveRect)
                        {
                            CorrectPosition(point);
                        }
                        else
                        {
                            _endPoint = point;
                        }

                        // Requires Shift alone. Shift with another modifier does not square the
                        // selection.
                        if (Keyboard.Modifiers == ModifierKeys.Shift)
                        {
                            _endPoint = GetSquarePoint(_startPoint, point);
                            // After squaring, the cursor is warped to the new corner and confined
                            // with the selection's native rect. It is freed when Shift is released
                            // or the drag ends.
                            _isCursorClipped = true;
                            Rect clip = GetNativeRect();
                            if (!double.IsNaN(_endPoint.X * DpiHelper.CurrentScale.Width))
                            {
                                if (!double.IsNaN(_endPoint.Y * DpiHelper.CurrentScale.Height))
                                {
                                    NativeHelper.SetCursorPos(Convert.ToInt32(_endPoint.X * DpiHelper.CurrentScale.Width), Convert.ToInt32(_endPoint.Y * DpiHelper.CurrentScale.Height));
                                    NativeHelper.ClipCursor(clip.X, clip.Y, clip.Width, clip.Height);
                                }
                            }
                        }
                        else if (_isCursorClipped)
                        {
                            NativeHelper.UnClipCursor();
                            _isCursorClipped = false;
                        }

                        // Redraws after either resizing or moving, with the squared corner if one
                        // was applied.
                        UpdateCaptureAreaPosition(CalculateRect());
                    });
                    break;
                case MouseMessages.WM_LBUTTONDOWN:
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // Only the anchor is set here. _endPoint keeps its last move value until
                        // the next move or the release.
                        _isClicked = true;
                        _startPoint = CorrectPoint(e.Point);

                        UpdateCaptureAreaPosition(CalculateStartPoint());
                    });
                    break;
                case MouseMessages.WM_LBUTTONUP:
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // Ignores a release whose press was not seen by this session, such as a
                        // press made before _loaded was set.
                        if (!_isClicked)
                        {
                            return;
                        }

                        _isClicked = false;
                        // From here, input is ignored while the capture is processed, including
                        // during any countdown, until Abort resets the flag.
                        _isReleasing = true;

                        _endPoint = CorrectPoint(e.Point);

                        if (_isCursorClipped)
                        {
                            NativeHelper.UnClipCursor();
                            _isCursorClipped = false;
                        }

                        ProcessSnipping();
                    });
                    break;
                case MouseMessages.WM_RBUTTONUP:
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // A right-button release cancels the session at any point.
                        Abort();
                    });
                    break;
            }
        }

        /// <summary>
        /// During a drag, Space and the arrow keys adjust the selection. In every state, Escape,
        /// Ctrl+C and Alt+F4 are checked afterwards.
        /// </summary>
        private void OnKeyboardEvents(object s, KeyInputEventArgs e)
        {
            if (!_loaded || _isReleasing)
            {
                return;
            }

            if (_isClicked)
            {
                // Repeated key-down events only re-set the same flag. Every other non-up event
                // then returns before reaching the shared shortcuts.
                if (e.KeyData.EventType == KeyEvent.down && e.KeyData.Keyname == "Space")
                {
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        _isMoveRect = true;
                    });
                }

                if (e.KeyData.EventType != KeyEvent.up)
                {
                    return;
                }

                switch (e.KeyData.Keyname)
                {
                    case "Left":
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            // Each arrow key-up moves the corner by one scaled unit. The result is
                            // snapped to a whole screen pixel, and the real cursor is moved there
                            // so mouse and keyboard stay in step.
                            var position = CorrectPoint(_endPoint.X - 1, _endPoint.Y);
                            NativeHelper.SetCursorPos(position.X, position.Y);
                            _endPoint.X = position.X / DpiHelper.CurrentScale.Width;
                            UpdateCaptureAreaPosition(CalculateRect());

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    case "Up":
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var position = CorrectPoint(_endPoint.X, _endPoint.Y - 1);
                            NativeHelper.SetCursorPos(position.X, position.Y);
                            _endPoint.Y = position.Y / DpiHelper.CurrentScale.Height;
                            UpdateCaptureAreaPosition(CalculateRect());

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    case "Right":
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var position = CorrectPoint(_endPoint.X + 1, _endPoint.Y);
                            NativeHelper.SetCursorPos(position.X, position.Y);
                            _endPoint.X = position.X / DpiHelper.CurrentScale.Width;
                            UpdateCaptureAreaPosition(CalculateRect());

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    case "Down":
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var position = CorrectPoint(_endPoint.X, _endPoint.Y + 1);
                            NativeHelper.SetCursorPos(position.X, position.Y);
                            _endPoint.Y = position.Y / DpiHelper.CurrentScale.Height;
                            UpdateCaptureAreaPosition(CalculateRect());

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    case "Space":
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            _isMoveRect = false;
                        });
                        break;
                }
            }

            // Reached for every event type when no drag is active. During a drag it is reached
            // only for key-up events.
            switch (e.KeyData.Keyname)
            {
                case "Escape":
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        Abort();
                    });
                    break;
                case "C":
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // Requires Control alone. Any other modifier combination leaves C ignored.
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            ProcessColorCopy();
                        }
                    });
                    break;
                case "F4":
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        if (Keyboard.Modifiers == ModifierKeys.Alt)
                        {
                            Abort();
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// Stops both watchers, detaches the handlers and disposes the factory. ReleaseInterface
        /// and ReleaseMagnifierAndHint call it before closing any window.
        /// </summary>
        private void DeleteGlobalHook()
        {
            if (_keyboardWatcher != null)
            {
                _keyboardWatcher.Stop();
                _keyboardWatcher.OnKeyInput -= OnKeyboardEvents;
            }

            if (_mouseWatcher != null)
            {
                _mouseWatcher.Stop();
                _mouseWatcher.OnMouseInput -= OnMouseEvents;
            }

            _factory?.Dispose();
        }
        #endregion
    }
}
