/*
 * Runs an interactive screen capture that ends in a still image, a countdown, or a hand-off to
 * video recording. StartSnip captures the whole virtual screen into _frozenBackground, then opens
 * an overlay (the frozen image or a transparent window), an optional magnifier and hint, and
 * global mouse and keyboard hooks. Hook callbacks marshal onto the main thread and keep
 * _startPoint and _endPoint in scaled units. Before the button goes down they highlight the window
 * under the cursor; while it is held they draw the selection. On release ProcessSnipping reads the
 * Alt and Ctrl keys and the frozen flag to choose an outcome. Abort then tears down every window
 * and hook, resets the shared fields, answers a still-pending callback with null and raises
 * OnSnipped.
 */
using EventHook;
using EventHook.Hooks;
using Garsatra.Assets.Controls.Feature.Magnifier;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.Views.Windows;
using Garsatra.Views.Windows.SnippingTool;
using System;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfScreenHelper;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using AsyncAwaitBestPractices;
using Garsatra.Services.Storages.Garsatra.Transport;
using System.Windows.Threading;
using Garsatra.Services.Managers;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Services.SnippingTool
{
    /// <summary>
    /// All snip state lives in fields of the one instance that GetInstance hands out, so a snip's
    /// fields last from StartSnip until Abort resets them.
    /// </summary>
    public class SnippingTool
    {
        /// <summary>
        /// Chooses between _selector and _transparentSelector, and decides whether GetImage crops
        /// _frozenBackground or reads the screen again.
        /// </summary>
        bool _isFrozen;
        /// <summary>
        /// Set by the left-button-up handler and at the start of Abort, and cleared near the end of
        /// Abort. Both hook handlers drop input while it is true, so teardown does not race with
        /// new events.
        /// </summary>
        bool _isReleasing;
        /// <summary>
        /// True while ClipCursor confines the pointer during a Shift-square drag. Every release
        /// path checks it and unclips, so the pointer is never left confined after the snip.
        /// </summary>
        bool _isCursorClipped;
        /// <summary>
        /// True from Space key-down to Space key-up during a drag. While set, mouse moves shift the
        /// whole selection through CorrectPosition instead of resizing it.
        /// </summary>
        bool _isMoveRect;
        /// <summary>
        /// Set only as the last step of StartSnip. Hook events that arrive earlier are ignored,
        /// because the overlay windows may not exist yet.
        /// </summary>
        bool _loaded;
        /// <summary>
        /// Left button is held inside this snip. Button-up without a matching button-down is
        /// ignored.
        /// </summary>
        bool _isClicked;

        /// <summary>
        /// Anchor corner of the selection, in virtual units: physical pixels divided by
        /// ScreenHelper.GetCurrentScale().
        /// </summary>
        Point _startPoint;
        /// <summary>
        /// Moving corner of the selection, in the same units as _startPoint. If it equals
        /// _startPoint at release, the snip becomes a capture of the highlighted window or screen.
        /// </summary>
        Point _endPoint;

        /// <summary>
        /// Handle of the topmost window under the cursor, as found by HighlightWindow. It stays
        /// zero when no window matched, so ProcessSnipping skips SetForegroundWindow.
        /// </summary>
        IntPtr _window;
        /// <summary>
        /// Last highlighted bounds in absolute virtual units, not relative to the working area.
        /// ProcessSnipping copies its corners into _startPoint and _endPoint on a click without a
        /// drag.
        /// </summary>
        Rect _highLightedWindow;
        /// <summary>
        /// Bounds of the whole virtual screen in physical pixels. Left and Top can be negative when
        /// a monitor sits left of or above the primary one. Every clamp in this class compares
        /// against it.
        /// </summary>
        Rectangle _workingArea;
        /// <summary>
        /// Full-screen capture taken at StartSnip in both modes. The magnifier reads its pixels
        /// even in live mode, and a frozen snip crops its final image from it.
        /// </summary>
        BitmapSource _frozenBackground;

        /// <summary>
        /// Quadrant around the cursor that the magnifier sits in. UpdateHintPosition hides the hint
        /// when it would land in the same quadrant.
        /// </summary>
        ControlPositions _currentMagnifierPosition;
        ControlPositions _currentHintPosition;

        public bool IsSnipping = false;

        /// <summary>
        /// Gap, in virtual units, between the cursor and the near edge of the magnifier or hint.
        /// </summary>
        public const int PopupOffset = 10;
        /// <summary>
        /// Pixels sampled on each side of the cursor, so 7 + 1 + 7 gives the 15-pixel square below.
        /// </summary>
        const int MagnifierRadius = 7;
        const int MagnifierWidthAndHeight = 15;

        SnippingTool_Overlay _selector;
        SnippingTool_OverlayTransparent _transparentSelector;
        SnippingTool_Magnifier _magnifier;
        SnippingTool_Hint _hint;
        Action<BitmapSource, Int32Rect> _onCropResult;

        /// <summary>
        /// Created on the first GetInstance call and reused for every later snip.
        /// </summary>
        static SnippingTool _instance;

        /// <summary>
        /// Created by SetupGlobalHook when a snip starts; DeleteGlobalHook stops them and disposes
        /// _factory.
        /// </summary>
        MouseWatcher _mouseWatcher;
        KeyboardWatcher _keyboardWatcher;
        EventHookFactory _factory;

        /// <summary>
        /// Static event, raised by CaptureArea, by CaptureFullWorkingArea when raiseSnipped is
        /// true, and at the end of every Abort.
        /// </summary>
        public static event Action OnSnipped;

        public static SnippingTool GetInstance()
        {
            // Creates the instance on first use through the null-coalescing assignment, then
            // returns the same object on every call.
            return _instance ?? (_instance = new SnippingTool());
        }

        private SnippingTool() { }

        /// <summary>
        /// Starts an interactive snip and returns at once; the result arrives later through
        /// onCropResult. A call made while a snip is running returns without invoking that
        /// callback.
        /// </summary>
        public void StartSnip(Action<BitmapSource, Int32Rect> onCropResult, bool isFrozen = false)
        {
            if (IsSnipping)
                return;

            try
            {
                // The first collect queues finalizers, the wait runs them, and the second collect
                // frees what those finalizers released. Memory from earlier snips is reclaimed
                // before another full-screen bitmap is allocated.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                // Set before anything that can throw, so the Abort in the catch clears it again
                // and a later StartSnip is not blocked.
                IsSnipping = true;


                // Hooks start before the overlay opens, but their handlers do nothing until
                // _loaded is set at the end of this method.
                SetupGlobalHook();
                _isFrozen = isFrozen; //Store freezed screen or some another interface state
                _onCropResult = onCropResult;

                // Runs before any hook event can reach HighlightWindow, which searches
                // NativeHelper.TopLvlWindows.
                NativeHelper.UpdateTopLvlWindows(); //Collect information about the windows

                // Set before the capture and the magnifier update, because both clamp against it
                // and measure from it.
                _workingArea = ScreenHelper.GetScreenBounds(); 
                // Taken before any overlay window is shown, so the image holds only desktop
                // content. raiseSnipped is false, so this preparation step does not fire
                // OnSnipped.
                _frozenBackground = CaptureFullWorkingArea(false, false);

                if (_isFrozen)
                {
                    _selector = new SnippingTool_Overlay();
                    _selector.SetBackGround(_frozenBackground);
                    _selector.Show(); //open in the new instance selector or show the another interface
                }
                else
                {
                    _transparentSelector = new SnippingTool_OverlayTransparent();
                    _transparentSelector.Show(); //open in the new instance selector or show the another interface
                }

                if (Settings.Default.CropProperties.IsShowMagnifier == true)
                {
                    bool isHighPriority = isFrozen;
                    if(isHighPriority)
                    {
                        _magnifier = new SnippingTool_Magnifier();
                        _magnifier.Show();
                    }
                    else
                    {
                        _magnifier = new SnippingTool_Magnifier();
                        _magnifier.Show();
                    }

                    // The position is divided by the current scale to get virtual units. The
                    // magnifier gets content and a position right away instead of waiting for the
                    // first mouse move.
                    var relativeMousePosition = MouseHelper.MousePosition; //in virtual display scale!
                    var mousePointOther = new System.Windows.Point(relativeMousePosition.X / ScreenHelper.GetCurrentScale(), relativeMousePosition.Y / ScreenHelper.GetCurrentScale());
                    UpdateMagnifierContent(mousePointOther);
                    UpdateMagnifierPosition(mousePointOther);
                }
                else
                {
                    // With None the hint never matches the magnifier's quadrant, because
                    // UpdateHintPosition always sets a real quadrant. The hint therefore stays
                    // visible.
                    _currentMagnifierPosition = ControlPositions.None;
                }

                if (Settings.Default.CropProperties.IsShowTooltip == true)
                {
                    bool isHighPriority = isFrozen;
                    if (isHighPriority)
                    {
                        _hint = new SnippingTool_Hint(true);
                        _hint.Show();
                    }
                    else
                    {
                        _hint = new SnippingTool_Hint(false);
                        _hint.Show();
                    }
                    

                    var mousePoint = System.Windows.Forms.Control.MousePosition; //in virtual display scale
                    // Same virtual-unit conversion as for the magnifier. The hint is placed at
                    // once relative to the current cursor.
                    UpdateHintPosition(new Point(mousePoint.X / ScreenHelper.GetCurrentScale(), mousePoint.Y / ScreenHelper.GetCurrentScale()));
                }
                else
                {
                    _currentHintPosition = ControlPositions.None;
                }

                // Marks the snip ready only after all windows exist. From here on the hook
                // handlers act on input.
                _loaded = true;
            }
            catch (Exception a)
            {
                // Abort closes whatever was created before the failure, reports the exception and
                // answers the callback with null.
                Abort(a);
            }
        }

        /// <summary>
        /// Captures a known rectangle at once, without overlay or hooks; area is in absolute
        /// physical pixels. It leaves IsSnipping untouched but still raises OnSnipped.
        /// </summary>
        public static void CaptureArea(Action<BitmapSource, Int32Rect> onCropResult, Int32Rect area)
        {
            var source = CopyFromScreenRect(area);
            onCropResult?.Invoke(source, area);
            OnSnipped?.Invoke();
        }
        /// <summary>
        /// Capture the full screen (or work area)
        /// <para/>
        /// OnSnipped will not be emitted if raiseSnipped is false 
        /// </summary>
        /// <param name="captureCursor"></param>
        /// <param name="raiseSnipped"></param>
        /// <returns></returns>
        public static BitmapSource CaptureFullWorkingArea(bool captureCursor = false, bool raiseSnipped = true)
        {
            // Physical-pixel bounds spanning every monitor, so X and Y may be negative.
            var workingArea = ScreenHelper.GetScreenBounds(); //virtual
            var source = CopyFromScreenRect(new Int32Rect(workingArea.X, workingArea.Y, workingArea.Width, workingArea.Height), captureCursor);
            if(raiseSnipped)
                OnSnipped?.Invoke();

            return source;
        }

        /// <summary>
        /// Called from the left-button-up handler on the main thread, with _isReleasing already
        /// set. It settles the final selection and the mode, then runs exactly one outcome.
        /// </summary>
        private void ProcessSnipping()
        {
            try
            {
                var mode = SnippingMode.None;
                var isWindowCapture = false;

                // Start and end are equal when the mouse did not move between button-down and
                // button-up.
                if (_startPoint == _endPoint)
                {
                    if (_window != IntPtr.Zero)
                    {
                        // Brings the clicked window to the front, so a live capture or recording
                        // shows it above others.
                        NativeHelper.SetForegroundWindow(_window);
                    }

                    // _highLightedWindow holds absolute virtual coordinates, so its corners drop
                    // straight into the selection points.
                    _startPoint.X = _highLightedWindow.X;
                    _startPoint.Y = _highLightedWindow.Y;
                    _endPoint.X = _highLightedWindow.X + _highLightedWindow.Width;
                    _endPoint.Y = _highLightedWindow.Y + _highLightedWindow.Height;

                    // Redraws the overlay around the window, so a countdown or recording frame
                    // that follows lines up with it.
                    UpdateCaptureAreaPosition(CalculateRect());
                    isWindowCapture = true;
                }

                if (_isFrozen == true)
                {
                    mode |= SnippingMode.Freeze;
                }

                // Keyboard.Modifiers reflects the keys held at release time, not at the time of
                // the click.
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Alt) == true)
                {
                    mode |= SnippingMode.Timer;
                }

                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) == true)
                {
                    mode |= SnippingMode.Video;
                }

                // Alt gives a still after a countdown, Alt+Ctrl gives a recording after a
                // countdown, and Ctrl alone opens the recording window at once. Every other
                // combination, including plain frozen and frozen with Alt but no Ctrl, falls to
                // default and takes a still at once.
                switch (mode)
                {
                    case SnippingMode.Timer:
                        // The transparent overlay stays open under the countdown, with its
                        // background set to transparent.
                        _transparentSelector.Background = new SolidColorBrush(Colors.Transparent);
                        // Only the magnifier, the hint and the hooks go away; the overlay remains
                        // as the countdown window's parent. From here the countdown's own Abort
                        // event is the way to cancel.
                        ReleaseMagnifierAndHint();
                        GetImageOnTimer();
                        break;
                    case SnippingMode.Timer | SnippingMode.Video:
                        _transparentSelector.Background = new SolidColorBrush(Colors.Transparent);
                        ReleaseMagnifierAndHint();
                        GetVideoOnTimer();
                        break;
                    case SnippingMode.Timer | SnippingMode.Freeze | SnippingMode.Video:
                        // In frozen mode the frozen overlay is kept as shown, and GetVideoOnTimer
                        // parents the countdown to it.
                        ReleaseMagnifierAndHint();         
                        GetVideoOnTimer();
                        break;
                    case SnippingMode.Video:
                        // The overlays close before the recording window opens. A
                        // click-without-drag capture also passes _window to the recording window.
                        ReleaseInterface();
                        if (isWindowCapture)
                            RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo(), _window);
                        else
                            RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo());
                        // Control now belongs to the recording window. Abort resets this snip and
                        // answers _onCropResult with null, because no still image was produced.
                        Abort();
                        break;
                    case SnippingMode.Freeze | SnippingMode.Video:
                        ReleaseInterface();
                        if (isWindowCapture)
                            RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo(), _window);
                        else
                            RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo());
                        Abort();
                        break;
                    default:
                        // GetImage runs after the overlays are closed; Abort then resets fields
                        // and raises OnSnipped, and finds _onCropResult already cleared.
                        ReleaseInterface();
                        GetImage();
                        Abort();
                        break;
                }
            }
            catch (Exception a)
            {
                Abort(a);
            }
        }

        /// <summary>
        /// A countdown window is placed over the selection. Its Abort event cancels the snip;
        /// Complete takes a live still that includes the cursor.
        /// </summary>
        private void GetImageOnTimer()
        {
            var countdown = new CountdownTimerWindow(_transparentSelector, GetWpfRect()); //timer window at capture area
            countdown.Abort += (s, a) =>
            {
                Abort();
            };
            countdown.Complete += (s, a) =>
            {
                try
                {
                    ReleaseInterface();
                    // The cursor flag only matters on the live path of GetImage.
                    GetImage(true);
                    Abort();
                }
                catch (Exception e)
                {
                    Abort(e);
                }
            };
            countdown.Start();
        }

        /// <summary>
        /// Parents the countdown to whichever overlay is open. When it completes, the recording
        /// window opens on the selection and recording starts at once through StartRecordCommand.
        /// </summary>
        private void GetVideoOnTimer()
        {
            CountdownTimerWindow countdown;
            if (_isFrozen == true)
            {
                countdown = new CountdownTimerWindow(_selector, GetWpfRect()); //timer window at capture area
            }
            else
            {
                countdown = new CountdownTimerWindow(_transparentSelector, GetWpfRect()); //timer window at capture area
            }
            countdown.Abort += (s, a) =>
            {
                Abort();
            };
            countdown.Complete += (s, a) =>
            {
                try
                {
                    ReleaseInterface();
                    // Only the rectangle is passed here, never _window.
                    RecordVideo.RecordVideo.GetInstance().ShowWindow(GetWpfRectForVideo());
                    RecordVideo.RecordVideo.GetInstance().StartRecordCommand.Execute(null);
                    Abort();
                }
                catch (Exception e)
                {
                    Abort(e);
                }
            };
            countdown.Start();
        }

        /// <summary>
        /// Abort runs first, so the overlays and hooks are gone before the pixel is read. Abort
        /// also raises OnSnipped and gives the callback null before the clipboard changes.
        /// </summary>
        private void ProcessColorCopy()
        {
            Abort();
            try
            {
                // One pixel is copied from the live screen at the cursor's physical position into
                // a 1×1 bitmap.
                using (var bmp = new Bitmap(1, 1))
                {
                    using (var grfx = Graphics.FromImage(bmp))
                        grfx.CopyFromScreen(System.Windows.Forms.Cursor.Position, new System.Drawing.Point(0, 0), new Size(1, 1));

                    // MediaHelper's hex string loses its leading '#' before it goes to the
                    // clipboard.
                    var hex = MediaHelper.ToHexString(bmp.GetPixel(0, 0)).TrimStart('#');
                    Clipboard.SetText(hex);
                    
                    if (!Settings.Default.IsHideSuccessNotifications)
                        NotificationManager.ShowSimpleText(string.Format(Strings.Notify_ColorCopied, hex));
                }
            }
            catch (Exception ex)
            {
                // The snip was already ended by the Abort above, so failure handling only logs and
                // notifies.
                LogManager.WriteExceptionToLog(nameof(SnippingTool), nameof(ProcessColorCopy), ex);

                NotificationManager.ShowSimpleText("Failed to copy color");
            }
        }
        
        private void GetImage(bool cursor = false)
        {
            // Frozen: crop the session-start capture with working-area-relative pixels. Live: grab
            // the screen again with absolute pixels. With working area left -1920, scale 1 and a
            // selection starting at -1000, the frozen rect has x 920 and the live rect has x
            // -1000. The callback gets the absolute rect in both modes.
            var onCropResult = _onCropResult;
            // Cleared first, so the Abort that follows does not answer the caller again.
            _onCropResult = null;
            // Computed before any field is cleared, because it reads _startPoint and _endPoint;
            // Abort resets those afterwards.
            var nativeClip = MediaHelper.ToInt32Rect(GetNativeRect());
            if (_isFrozen == true)
            {
                var frozenClip = MediaHelper.ToInt32Rect(CalculateFrozenRect());
                // Frozen mode uses working-area-relative offsets because pixel (0,0) of
                // _frozenBackground is the working area's top-left corner.
                var cropped = new CroppedBitmap(_frozenBackground, frozenClip);
                onCropResult?.Invoke(cropped, nativeClip);
            }
            else
            {
                // Reads the screen again, so content that changed since StartSnip appears in the
                // image.
                var source = CopyFromScreenRect(nativeClip, cursor);
                onCropResult?.Invoke(source, nativeClip);
            }

            //Clear up the field
            _workingArea = System.Drawing.Rectangle.Empty;
            // Abort clears both fields again; clearing them here releases the full-screen bitmap
            // before the notification request goes out.
            _frozenBackground = null; //release the background image

            // The request is not awaited; SafeFireAndForget keeps its exceptions from reaching
            // this method.
            DataHubRequest.Send("screenshot_created")
                .SafeFireAndForget();
        }

        /// <summary>
        /// Ends the interactive part: hooks, cursor clip and all four windows. Each window field is
        /// nulled after Close, so a second call finds nothing left to close.
        /// </summary>
        private void ReleaseInterface()
        {
            DeleteGlobalHook();

            // Если оставить CusorClip срабатывает Exception на WinHandle
            if (_isCursorClipped == true)
            {
                NativeHelper.UnClipCursor();
                _isCursorClipped = false;
            }

            // Only one of the two overlays was created for a snip; the null-conditional call skips
            // the other.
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
        /// Like ReleaseInterface, but the overlay windows stay open so a countdown can sit on top
        /// of them.
        /// </summary>
        private void ReleaseMagnifierAndHint()
        {
            DeleteGlobalHook();

            // Если оставить CusorClip срабатывает Exception на WinHandle
            if (_isCursorClipped == true)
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
        /// Common end of every snip: cancel, failure, video hand-off and finished still.
        /// _isReleasing goes up first, so hook events that arrive during teardown are dropped.
        /// </summary>
        internal void Abort(Exception exception = null)
        {
            _isReleasing = true;

            ReleaseInterface();

            // The type checks are exact, so only ArgumentException and OverflowException
            // themselves end the snip silently. Their subclasses still notify and log.
            if (exception != null && 
                exception.GetType() != typeof(ArgumentException)
                && exception.GetType() != typeof(OverflowException))
            {
                NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
                
                // Frame 1 is the method that called Abort, so the log names where the failure
                // surfaced, not where it was thrown.
                var method = new StackFrame(1).GetMethod().Name;
                LogManager.WriteExceptionToLog(nameof(SnippingTool_Overlay), method, exception);
            }

            _frozenBackground = null;
            _workingArea = Rectangle.Empty;
            _currentMagnifierPosition = ControlPositions.None;
            _currentHintPosition = ControlPositions.None;
            _isClicked = false;
            // Cleared after ReleaseInterface, so the next StartSnip accepts input again.
            _isReleasing = false;
            _isMoveRect = false;
            _loaded = false;
            _highLightedWindow = Rect.Empty;
            _window = IntPtr.Zero;
            _startPoint = new System.Windows.Point(0, 0);
            _endPoint = new System.Windows.Point(0, 0);
            // A snip that ends without an image (cancel, failure) still answers its caller once.
            var onCropResult = _onCropResult;
            _onCropResult = null;
            onCropResult?.Invoke(null, Int32Rect.Empty);
            // Cleared only after the callback. A callback that calls StartSnip from inside itself
            // is ignored, because IsSnipping is still true.
            IsSnipping = false;
            OnSnipped?.Invoke();

            // Reclaims the full-screen bitmaps dropped above, using the same collect–wait–collect
            // sequence as StartSnip.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        /// <summary>
        /// Copies rect from the desktop window DC into a new bitmap. rect.X and rect.Y are passed
        /// unchanged as the source offset, and rect.Width and rect.Height size the bitmap. Each GDI
        /// handle is released as soon as the next stage no longer needs it.
        /// </summary>
        private static BitmapSource CopyFromScreenRect(Int32Rect rect, bool captureCursor = false)
        {
            var windowHandle = NativeHelper.GetDesktopWindow();
            var hdcSrc = NativeHelper.GetWindowDC(windowHandle);
            var hdcDest = NativeHelper.CreateCompatibleDC(hdcSrc);
            var hBitmap = NativeHelper.CreateCompatibleBitmap(hdcSrc, rect.Width, rect.Height);
            // The old object is kept so it can be selected back before the memory DC is deleted.
            var hBitmapOld = NativeHelper.SelectObject(hdcDest, hBitmap);

            NativeHelper.BitBlt(hdcDest, 0, 0, rect.Width, rect.Height, hdcSrc, rect.X, rect.Y, CopyPixelOperation.SourceCopy);

            if (captureCursor == true)
            {
                var cursor = new NativeHelper.CURSORINFO {cbSize = Marshal.SizeOf(typeof(NativeHelper.CURSORINFO))};
                if (NativeHelper.GetCursorInfo(out cursor))
                {
                    // The cursor position is absolute, so subtracting the rect origin makes it
                    // bitmap-relative. Example: cursor at (500,300) with rect at (400,200) draws
                    // at (100,100) before the hotspot shift.
                    int x = cursor.ptScreenPos.X - rect.X;
                    int y = cursor.ptScreenPos.Y - rect.Y;

                    if (NativeHelper.GetIconInfo(cursor.hCursor, out NativeHelper.ICONINFO icInfo))
                    {
                        // Moving back by the hotspot puts the icon's active point on the pointer
                        // position instead of its top-left corner.
                        x -= (short)icInfo.xHotspot; // X coordinate of the cursor hotspot.
                        y -= (short)icInfo.yHotspot; // Y coordinate of the cursor hotspot.
                        // GetIconInfo creates mask and color bitmaps that belong to the caller, so
                        // both are deleted here.
                        if (icInfo.hbmMask != IntPtr.Zero)
                        {
                            NativeHelper.DeleteObject(icInfo.hbmMask);
                        }

                        if (icInfo.hbmColor != IntPtr.Zero)
                        {
                            NativeHelper.DeleteObject(icInfo.hbmColor);
                        }

                        NativeHelper.DestroyIcon(cursor.hCursor);
                    }

                    // Drawn whenever GetCursorInfo succeeded. If GetIconInfo failed, the cursor is
                    // drawn without the hotspot shift.
                    NativeHelper.DrawIconEx(hdcDest, x, y, cursor.hCursor, 0, 0, 0, IntPtr.Zero, 3);
                }
            }

            // The original object is restored before DeleteDC, and the window DC is released with
            // the same handle it was taken from.
            NativeHelper.SelectObject(hdcDest, hBitmapOld);
            NativeHelper.DeleteDC(hdcDest);
            NativeHelper.ReleaseDC(windowHandle, hdcSrc);
            // The GDI bitmap goes through a GDI+ Image and a fresh HBITMAP before WPF wraps it.
            // Each handle is deleted right after the next stage is made from it.
            var temp = Image.FromHbitmap(hBitmap);
            NativeHelper.DeleteObject(hBitmap);
            NativeHelper.DeleteObject(hBitmapOld);
            var hBitmapSource = temp.GetHbitmap();
            temp.Dispose();
            var source = Imaging.CreateBitmapSourceFromHBitmap(hBitmapSource, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            NativeHelper.DeleteObject(hBitmapSource);
            return source;
        }

        /// <summary>
        /// Clamps a raw hook point to the working area in physical pixels, then divides by the
        /// current scale. Example: Right 1920, scale 1.5, x 2000 becomes 1920, then 1280.
        /// </summary>
        private Point CorrectPoint(EventHook.Hooks.Point hookPoint)
        {
            var point = new Point(hookPoint.x, hookPoint.y); //in virtual display scale (convert to DPIaware?)

            if (point.X > _workingArea.Right) point.X = _workingArea.Right;
            if (point.X < _workingArea.Left) point.X = _workingArea.Left;
            if (point.Y > _workingArea.Bottom) point.Y = _workingArea.Bottom;
            if (point.Y < _workingArea.Top) point.Y = _workingArea.Top;

            point.X = point.X / ScreenHelper.GetCurrentScale();
            point.Y = point.Y / ScreenHelper.GetCurrentScale();

            return point;
        }

        /// <summary>
        /// Physical-pixel clamp only, with no scaling. The arrow-key handlers pass its result
        /// straight to SetCursorPos.
        /// </summary>
        private System.Drawing.Point CorrectPoint(int x, int y) //in virtual display scale
        {
            if (x > _workingArea.Right) x = _workingArea.Right;
            if (x < _workingArea.Left) x = _workingArea.Left;
            if (y > _workingArea.Bottom) y = _workingArea.Bottom;
            if (y < _workingArea.Top) y = _workingArea.Top;

            return new System.Drawing.Point(x, y);
        }

        /// <summary>
        /// Trims a window rectangle so no side extends past the virtual screen, before
        /// HighlightWindow converts it.
        /// </summary>
        private NativeHelper.RECT CorrectPosition(NativeHelper.RECT rect)
        {
            if (rect.Left < _workingArea.Left) rect.Left = _workingArea.Left;
            if (rect.Top < _workingArea.Top) rect.Top = _workingArea.Top;
            if (rect.Right > _workingArea.Right) rect.Right = _workingArea.Right;
            if (rect.Bottom > _workingArea.Bottom) rect.Bottom = _workingArea.Bottom;

            return rect;
        }

        /// <summary>
        /// Shifts the whole selection by the cursor's move from _endPoint. Example: start
        /// (100,100), end (300,200), point (310,195) gives width 10 and height 5, so start becomes
        /// (110,95) and end (310,195). If the shifted start would cross an edge, start is pinned
        /// there and end keeps its old value on that axis.
        /// </summary>
        private void CorrectPosition(Point point) //in virtual display scale
        {
            var width = GetDistance(point.X, _endPoint.X);
            var height = GetDistance(point.Y, _endPoint.Y);

            if (point.X > _endPoint.X)
            {
                if ((_startPoint.X + width) * ScreenHelper.GetCurrentScale() > _workingArea.Right)
                {
                    _startPoint.X = _workingArea.Right / ScreenHelper.GetCurrentScale();
                }
                else
                {
                    _startPoint.X = _startPoint.X + width;
                    _endPoint.X = point.X;
                }
            }
            else
            {
                if ((_startPoint.X - width) * ScreenHelper.GetCurrentScale() < _workingArea.Left)
                {
                    _startPoint.X = _workingArea.Left / ScreenHelper.GetCurrentScale();
                }
                else
                {
                    _startPoint.X = _startPoint.X - width;
                    _endPoint.X = point.X;
                }
            }

            if (point.Y > _endPoint.Y)
            {
                if ((_startPoint.Y + height) * ScreenHelper.GetCurrentScale() > _workingArea.Bottom)
                {
                    _startPoint.Y = _workingArea.Bottom / ScreenHelper.GetCurrentScale();
                }
                else
                {
                    _startPoint.Y = _startPoint.Y + height;
                    _endPoint.Y = point.Y;
                }
            }
            else
            {
                if ((_startPoint.Y - height) * ScreenHelper.GetCurrentScale() < _workingArea.Top)
                {
                    _startPoint.Y = _workingArea.Top / ScreenHelper.GetCurrentScale();
                }
                else
                {
                    _startPoint.Y = _startPoint.Y - height;
                    _endPoint.Y = point.Y;
                }
            }

            // Puts the pointer back on _endPoint in physical pixels. The NaN check matters because
            // Convert.ToInt32 throws OverflowException on NaN.
            if (!double.IsNaN(_endPoint.X * ScreenHelper.GetCurrentScale()) && !double.IsNaN(_endPoint.Y * ScreenHelper.GetCurrentScale()))
                NativeHelper.SetCursorPos(Convert.ToInt32(_endPoint.X * ScreenHelper.GetCurrentScale()), Convert.ToInt32(_endPoint.Y * ScreenHelper.GetCurrentScale()));
        }

        /// <summary>
        /// Lengthens the shorter side to match the longer one, working in physical pixels so it can
        /// clamp against _workingArea. Example at scale 1: p1 (0,0) and p2 (200,50) give diff 150,
        /// so p2 becomes (200,200) when the bottom edge allows it.
        /// </summary>
        private Point GetSquarePoint(Point p1, Point p2)
        {
            //need to convert from relative monitors DPI to physical display scale
            p1.X = p1.X * ScreenHelper.GetCurrentScale();
            p1.Y = p1.Y * ScreenHelper.GetCurrentScale();
            p2.X = p2.X * ScreenHelper.GetCurrentScale();
            p2.Y = p2.Y * ScreenHelper.GetCurrentScale();

            var dist1 = GetDistance(p1.X, p2.X);
            var dist2 = GetDistance(p1.Y, p2.Y);
            var diff = Math.Max(dist1, dist2) - Math.Min(dist1, dist2);

            if (dist1 > dist2)
            {
                if (p2.Y > p1.Y)
                {
                    // When the extension would pass the edge, p2 is pinned to that edge and its
                    // other coordinate moves toward p1 by diff.
                    if (p2.Y + diff > _workingArea.Bottom)
                    {
                        p2.Y = _workingArea.Bottom;
                        if (p2.X > p1.X)
                            p2.X = p2.X - diff;
                        else
                            p2.X = p2.X + diff;
                    }
                    else
                        p2.Y = p2.Y + diff; //physical scale
                }
                else
                {
                    if (p2.Y - diff < _workingArea.Top)
                    {
                        p2.Y = _workingArea.Top;

                        if (p2.X > p1.X)
                            p2.X = p2.X - diff;
                        else
                            p2.X = p2.X + diff;
                    }
                    else
                        p2.Y = p2.Y - diff;
                }
            }
            else
            {
                if (p2.X > p1.X)
                {
                    if (p2.X + diff > _workingArea.Right)
                    {
                        p2.X = _workingArea.Right;

                        if (p2.Y > p1.Y)
                            p2.Y = p2.Y - diff;
                        else
                            p2.Y = p2.Y + diff;
                    }
                    else
                        p2.X = p2.X + diff;
                }
                else
                {
                    if (p2.X - diff < _workingArea.Left)
                    {
                        p2.X = _workingArea.Left;

                        if (p2.Y > p1.Y)
                            p2.Y = p2.Y - diff;
                        else
                            p2.Y = p2.Y + diff;
                    }
                    else
                        p2.X = p2.X - diff;
                }
            }

            //convert to virtual display scale
            p2.X = p2.X / ScreenHelper.GetCurrentScale();
            p2.Y = p2.Y / ScreenHelper.GetCurrentScale();

            return p2;
        }

        /// <summary>
        /// rect is in virtual units, relative to the working area's top-left corner. It goes to
        /// whichever overlay is open.
        /// </summary>
        private void UpdateCaptureAreaPosition(Rect rect)
        {
            //virtual display scale...
            if (_isFrozen == true)
            {
                _selector?.SetCaptureArea(rect);
                return;
            }

            _transparentSelector?.SetCaptureArea(rect);
        }

        /// <summary>
        /// Places the magnifier next to the cursor, in virtual units. The quadrant is recorded only
        /// before the button goes down, for the hint's overlap check.
        /// </summary>
        private void UpdateMagnifierPosition(Point mousePoint) //virtual display scale...
        {
            if (_magnifier == null)
                return;

            double controlLeft;
            double controlTop;
            var popupWidth = _magnifier.Width;
            var popupHeight = _magnifier.Height;

            // Screen bounds are divided by that screen's ScaleFactor, so they compare in the same
            // units as mousePoint.
            var currentScreen = WpfScreenHelper.Screen.FromPoint(mousePoint);
            var currentScreenBounds = WpfScreenHelper.Screen.FromPoint(mousePoint).Bounds;


            if (_isClicked)
            {
                // When the selection is wider and taller than the popup plus the offset, the popup
                // goes inside the selection at the cursor's corner. Example: a 100×100 popup fits
                // inside a 150×150 drag.
                if (GetDistance(_startPoint.X, mousePoint.X) > popupWidth + PopupOffset && GetDistance(_startPoint.Y, mousePoint.Y) > popupHeight + PopupOffset)
                {
                    if (mousePoint.X > _startPoint.X)
                        controlLeft = mousePoint.X - popupWidth - PopupOffset;
                    else
                        controlLeft = mousePoint.X + PopupOffset;

                    if (mousePoint.Y > _startPoint.Y)
                        controlTop = mousePoint.Y - popupHeight - PopupOffset;
                    else
                        controlTop = mousePoint.Y + PopupOffset;

                    _magnifier.SetPosition(controlLeft, controlTop);

                    return;
                }
                else
                {
                    // In a small selection the popup goes outside, away from the start point,
                    // unless that would cross the screen edge.
                    if (mousePoint.X > _startPoint.X)
                    {
                        if (mousePoint.X + popupWidth + PopupOffset > currentScreenBounds.Right / currentScreen.ScaleFactor)
                            controlLeft = mousePoint.X - popupWidth - PopupOffset;
                        else
                            controlLeft = mousePoint.X + PopupOffset;
                    }
                    else
                    {
                        if (mousePoint.X - popupWidth - PopupOffset < currentScreenBounds.Left / currentScreen.ScaleFactor)
                            controlLeft = mousePoint.X + PopupOffset;
                        else
                            controlLeft = mousePoint.X - popupWidth - PopupOffset;
                    }

                    if (mousePoint.Y > _startPoint.Y)
                    {
                        if (mousePoint.Y + popupHeight + PopupOffset > currentScreenBounds.Bottom / currentScreen.ScaleFactor)
                            controlTop = mousePoint.Y - popupHeight - PopupOffset;
                        else
                            controlTop = mousePoint.Y + PopupOffset;
                    }
                    else
                    {
                        if (mousePoint.Y - popupHeight - PopupOffset < currentScreenBounds.Top / currentScreen.ScaleFactor)
                            controlTop = mousePoint.Y + PopupOffset;
                        else
                            controlTop = mousePoint.Y - popupHeight - PopupOffset;
                    }
                }
            }
            else
            {
                // Before a click the popup prefers below-right of the cursor and flips left or up
                // near the right or bottom edge.
                if (mousePoint.X + popupWidth + PopupOffset > currentScreenBounds.Right / currentScreen.ScaleFactor) //virtual display scale
                    controlLeft = mousePoint.X - popupWidth - PopupOffset;
                else
                    controlLeft = mousePoint.X + PopupOffset;

                if (mousePoint.Y + popupHeight + PopupOffset > currentScreenBounds.Bottom / currentScreen.ScaleFactor) //virtual display scale
                    controlTop = mousePoint.Y - popupHeight - PopupOffset;
                else
                    controlTop = mousePoint.Y + PopupOffset;

                if (controlLeft > mousePoint.X && controlTop > mousePoint.Y)
                    _currentMagnifierPosition = ControlPositions.BottomRight;

                if (controlLeft < mousePoint.X && controlTop > mousePoint.Y)
                    _currentMagnifierPosition = ControlPositions.BottomLeft;

                if (controlLeft < mousePoint.X && controlTop < mousePoint.Y)
                    _currentMagnifierPosition = ControlPositions.TopLeft;

                if (controlLeft > mousePoint.X && controlTop < mousePoint.Y)
                    _currentMagnifierPosition = ControlPositions.TopRight;
            }

            _magnifier.SetPosition(controlLeft, controlTop);
        }

        /// <summary>
        /// Samples _frozenBackground around the cursor. Pixel coordinates are the cursor's distance
        /// from the working-area origin, scaled back to physical pixels. Example: Left -1920,
        /// factor 1, x -1000 gives currentX 920.
        /// </summary>
        private void UpdateMagnifierContent(Point mousePoint) //in virtual display scale
        {
            if (_magnifier == null)
                return;

            var currentScreen = WpfScreenHelper.Screen.FromPoint(mousePoint);

            var currentX = GetDistance(_workingArea.Left / currentScreen.ScaleFactor, mousePoint.X) * currentScreen.ScaleFactor;
            var currentY = GetDistance(_workingArea.Top / currentScreen.ScaleFactor, mousePoint.Y) * currentScreen.ScaleFactor;

            var width = GetDistance(_startPoint.X, mousePoint.X);
            var height = GetDistance(_startPoint.Y, mousePoint.Y);

            // A NaN coordinate would make Convert.ToInt32 throw, so the update is skipped.
            if (double.IsNaN(currentX) || double.IsNaN(currentY))
                return;

            var pixelColor = MediaHelper.GetPixelColor(_frozenBackground, Convert.ToInt32(currentX), Convert.ToInt32(currentY));

            Rect rect;

            // A 15×15 square centered on the pixel, then trimmed so the crop stays inside the
            // bitmap.
            rect = new Rect(currentX - MagnifierRadius, currentY - MagnifierRadius, MagnifierWidthAndHeight, MagnifierWidthAndHeight);
            if (rect.Right > _frozenBackground.Width)
                rect.Width -= rect.Right - _frozenBackground.Width;

            if (rect.Bottom > _frozenBackground.Height)
                rect.Height -= rect.Bottom - _frozenBackground.Height;

            var offsetH = 0;
            var offsetV = 0;
            // Example: currentX 3 gives X -4, so width becomes 11, offsetH 4 and X 0. The offset
            // tells ToWriteableBitmap how much was cut from the left.
            if (rect.Left < 0)
            {
                rect.Width -= Math.Abs(rect.Left);
                offsetH = (int) Math.Abs(rect.Left);
                rect.X = 0;
            }

            if (rect.Top < 0)
            {
                rect.Height -= Math.Abs(rect.Top);
                offsetV = (int) Math.Abs(rect.Top);
                rect.Y = 0;
            }

            var source = new CroppedBitmap(_frozenBackground, MediaHelper.ToInt32Rect(rect));

            BitmapSource magnifierImg;

            // An edge-trimmed crop is rebuilt at the full 15×15 size with the offsets; a full crop
            // is used as it is.
            if (source.Width < MagnifierWidthAndHeight || source.Height < MagnifierWidthAndHeight)
                magnifierImg = MediaHelper.ToWriteableBitmap(source, MagnifierWidthAndHeight, MagnifierWidthAndHeight, offsetH, offsetV);
            else
                magnifierImg = source;

            // Labels show physical coordinates relative to the working area, the hex color, and
            // the selection size in virtual units with at most one decimal place.
            _magnifier.SetContent(magnifierImg, _isClicked, $"{currentX}, {currentY}", $"#{pixelColor.R:X2}{pixelColor.G:X2}{pixelColor.B:X2}", $"{width:0.#} x {height:0.#}");
        }

        /// <summary>
        /// Hidden during a drag. Otherwise it prefers above-left of the cursor, flips right or down
        /// near the left or top edge, and hides when it would share the magnifier's quadrant.
        /// </summary>
        private void UpdateHintPosition(Point mousePoint) //in virtual display scale...
        {
            if (_hint == null)
                return;

            if (_isClicked)
            {
                _hint.Opacity = 0;
                return;
            }
            
            double controlLeft;
            double controlTop;
            var popupWidth = _hint.Width;
            var popupHeight = _hint.Height;

            var currentScreen = WpfScreenHelper.Screen.FromPoint(mousePoint);
            // ScreenHelper.GetScreenBoundsFromPoint is given a physical point, so the virtual
            // mouse point is multiplied back by the screen's factor.
            var currentScreenBounds = ScreenHelper.GetScreenBoundsFromPoint(new Point(mousePoint.X * currentScreen.ScaleFactor, mousePoint.Y * currentScreen.ScaleFactor));

            if (mousePoint.X - popupWidth - PopupOffset < currentScreenBounds.Left / currentScreen.ScaleFactor)
                controlLeft = mousePoint.X + PopupOffset;
            else
                controlLeft = mousePoint.X - popupWidth - PopupOffset;
            

            if (mousePoint.Y - popupHeight - PopupOffset < currentScreenBounds.Top / currentScreen.ScaleFactor)
                controlTop = mousePoint.Y + PopupOffset;
            else
                controlTop = mousePoint.Y - popupHeight - PopupOffset;

            if (controlLeft > mousePoint.X && controlTop > mousePoint.Y)
                _currentHintPosition = ControlPositions.BottomRight;

            if (controlLeft < mousePoint.X && controlTop > mousePoint.Y)
                _currentHintPosition = ControlPositions.BottomLeft;

            if (controlLeft < mousePoint.X && controlTop < mousePoint.Y)
                _currentHintPosition = ControlPositions.TopLeft;

            if (controlLeft > mousePoint.X && controlTop < mousePoint.Y)
                _currentHintPosition = ControlPositions.TopRight;

            

            if (_currentHintPosition == _currentMagnifierPosition)
            {
                _hint.Opacity = 0;
            }
            else
            {
                _hint.Opacity = 1;
                _hint.SetPosition(controlLeft, controlTop); 
            }
        }

        /// <summary>
        /// The result is relative to the working area's top-left corner, in virtual units. Example:
        /// Left -1920, scale 1, start x -1000, end x -800 give left 920 and width 200.
        /// </summary>
        private Rect CalculateRect() //Calculate size of captured area in virtual display scale
        {
            var width = GetDistance(_startPoint.X, _endPoint.X);
            var height = GetDistance(_startPoint.Y, _endPoint.Y);
            var left = GetDistance(_workingArea.Left / ScreenHelper.GetCurrentScale(), _endPoint.X > _startPoint.X ? _startPoint.X : _endPoint.X);
            var top = GetDistance(_workingArea.Top / ScreenHelper.GetCurrentScale(), _endPoint.Y > _startPoint.Y ? _startPoint.Y : _endPoint.Y);

            return new Rect(left, top, width, height);
        }

        /// <summary>
        /// Zero-size rectangle at the anchor, drawn on button-down before any drag.
        /// </summary>
        private Rect CalculateStartPoint() //Calculate placement of capture area start in virtual display scale
        {
            var left = GetDistance(_workingArea.Left / ScreenHelper.GetCurrentScale(), _startPoint.X); //virtual
            var top = GetDistance(_workingArea.Top / ScreenHelper.GetCurrentScale(), _startPoint.Y); //virtual

            return new Rect(left, top, 0, 0); //virtual
        }

        /// <summary>
        /// Pixel offsets from the working area origin, matching _frozenBackground, whose pixel
        /// (0,0) is the working area's top-left corner. GetNativeRect gives absolute screen pixels
        /// instead.
        /// </summary>
        private Rect CalculateFrozenRect() //Size of captured area in physical display scale
        {
            // Every component is multiplied by the current scale. Example: scale 1.5 turns
            // (100,50,200,100) into (150,75,300,150).
            var rect = CalculateRect(); //virtual display scale

            return new Rect(rect.X * ScreenHelper.GetCurrentScale(), rect.Y * ScreenHelper.GetCurrentScale(), rect.Width * ScreenHelper.GetCurrentScale(), rect.Height * ScreenHelper.GetCurrentScale());
            //physical
        }

        /// <summary>
        /// Absolute position in virtual units, rescaled from the start point's screen factor to the
        /// current scale. Example: current scale 1.5, start-screen factor 1.25, left 800 gives 960.
        /// It is unchanged when both factors are equal.
        /// </summary>
        private Rect GetWpfRect() // Placement of captured area on screen. Measured in WPF in relative monitors DPI.
        {
            var width = GetDistance(_startPoint.X, _endPoint.X); //relative
            var height = GetDistance(_startPoint.Y, _endPoint.Y); //relative
            var left = _endPoint.X > _startPoint.X ? _startPoint.X : _endPoint.X; //relative
            var top = _endPoint.Y > _startPoint.Y ? _startPoint.Y : _endPoint.Y; //relative

            var scale = ScreenHelper.GetCurrentScale();
            var prevScale = WpfScreenHelper.Screen.FromPoint(_startPoint).ScaleFactor;

            return new Rect(left / prevScale * scale, top / prevScale * scale, width / prevScale * scale, height / prevScale * scale); //Location fo captured area measured relative + sizing to physical display scale
        }
        
        private Rect GetWpfRectForVideo() //Placement of captured area on screen. Measured in WPF
        {
            var rect = GetWpfRect();

            // Grows the rectangle by 4 on every side. Example: (100,100,200,100) becomes
            // (96,96,208,108).
            return new Rect(rect.Left - 4, rect.Top - 4, rect.Width + 8, rect.Height + 8);
        }

        /// <summary>
        /// Absolute physical pixels, used for the live capture, the cursor clip and the rect handed
        /// to _onCropResult.
        /// </summary>
        private Rect GetNativeRect() //Size of captured area in physical display scale
        {
            // Uses the smaller coordinate as the corner, so a drag in any direction works.
            // Example: start (300,200), end (100,50), scale 2 give (200,100,400,300).
            var width = GetDistance(_startPoint.X, _endPoint.X);
            var height = GetDistance(_startPoint.Y, _endPoint.Y);
            var left = _endPoint.X > _startPoint.X ? _startPoint.X : _endPoint.X;
            var top = _endPoint.Y > _startPoint.Y ? _startPoint.Y : _endPoint.Y;

            return new Rect(left * ScreenHelper.GetCurrentScale(), top * ScreenHelper.GetCurrentScale(), width * ScreenHelper.GetCurrentScale(), height * ScreenHelper.GetCurrentScale());
        }

        private static double GetDistance(double first, double second)
        {
            return Math.Abs(first - second);
        }

        /// <summary>
        /// Called from the mouse-move handler with the unscaled hook point. Window rects containing
        /// it are filtered, and the topmost one wins; with none, the monitor under the point is
        /// used instead.
        /// </summary>
        private void HighlightWindow(Point point) //start point (mouse position) in virtual display scale...
        {
            try
            {
                var windowsAtPoint = NativeHelper.TopLvlWindows //look foor windows at mouse position
                    .Where(r => r.Value.Contains(point))
                    .Select(r => r.Key)
                    .ToList();

                NativeHelper.RECT rect;

                if (windowsAtPoint.Any())
                {
                    var topmost = NativeHelper.GetTopmostHwnd(windowsAtPoint); //get the topmost window
                    rect = NativeHelper.TopLvlWindows[topmost]; //get its info
                    _window = topmost; //store it
                }
                else
                {
                    // No window matched, so the whole monitor becomes the candidate and _window
                    // keeps its earlier value.
                    rect = (NativeHelper.RECT)ScreenHelper.GetScreenBoundsFromPoint(point); //get info about Active Screen
                }

                rect = CorrectPosition(rect); //correct this info

                // Two results are built: left and top relative to the working area for the
                // overlay, and final in absolute virtual units for ProcessSnipping.
                var left = GetDistance(_workingArea.Left, rect.Left) / ScreenHelper.GetCurrentScale(); //to virtual scale
                var top = GetDistance(_workingArea.Top, rect.Top) / ScreenHelper.GetCurrentScale(); //to virtual scale
                var width = rect.Width / ScreenHelper.GetCurrentScale(); //to virtual scale
                var height = rect.Height / ScreenHelper.GetCurrentScale(); //to virtual scale
                var final = new Rect(rect.Left / ScreenHelper.GetCurrentScale(), rect.Top / ScreenHelper.GetCurrentScale(), width, height);

                // Skips redrawing while the cursor stays over the same window.
                if (_highLightedWindow == final) //if already highlighted - return
                    return;

                // Stored even when highlighting is off, so a click without a drag still captures
                // the window under the cursor.
                _highLightedWindow = final; //remember it

                if (Settings.Default.CropProperties.IsHighlightWindow == true)
                {
                    UpdateCaptureAreaPosition(new Rect(left, top, width, height)); //if highliting enabled - highlight it
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(SnippingTool_Overlay), nameof(HighlightWindow), ex);
            }
        }
        

        /// <summary>
        /// Starts keyboard and mouse watchers from a fresh factory and attaches the handlers. A
        /// failure is only logged, and StartSnip carries on.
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
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(SnippingTool_Overlay), nameof(SetupGlobalHook), ex);
            }
        }

        /// <summary>
        /// Runs on the hook's thread. The _loaded and _isReleasing checks happen here, before each
        /// case marshals its work onto the main thread.
        /// </summary>
        private void OnMouseEvents(object s, EventHook.MouseEventArgs e) //point in virtual display scale...
        {
            if (_loaded == false || _isReleasing == true)
            {
                return;
            }

            switch (e.Message)
            {
                case MouseMessages.WM_MOUSEMOVE:
                {
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // point is clamped and scaled by the current scale and drives the
                        // selection. mousePoint uses the factor of the screen under the cursor and
                        // drives the popups.
                        var point = CorrectPoint(e.Point);
                        var screen = WpfScreenHelper.Screen.FromPoint(new System.Windows.Point(e.Point.x, e.Point.y));
                        var mousePoint = new Point(e.Point.x / screen.ScaleFactor, e.Point.y / screen.ScaleFactor);

                        // Nothing changed since the last update, so the popups and overlay stay as
                        // they are.
                        if (point == _endPoint)
                            return;

                        if (Settings.Default.CropProperties.IsShowMagnifier == true)
                        {
                            UpdateMagnifierPosition(mousePoint);
                            UpdateMagnifierContent(mousePoint);
                        }

                        if(Settings.Default.CropProperties.IsShowTooltip == true)
                        {
                            UpdateHintPosition(mousePoint);
                        }
                        
                       


                        // Before a click, moves only update popups and the window highlight.
                        if (_isClicked == false)
                        {
                                HighlightWindow(new Point(e.Point.x, e.Point.y)); //if mouse is not clicked - highlight window under mouse
                                return;
                        }
                       
                        

                        // Space held moves the whole rectangle; otherwise the moving corner
                        // follows the cursor.
                        if (_isMoveRect == true)
                            CorrectPosition(point);
                        else
                            _endPoint = point; //else get new mouse position

                        // Exact comparison, so Shift combined with other modifiers does not
                        // square. The corner is squared, the pointer is warped onto it and clipped
                        // to the selection.
                        if (Keyboard.Modifiers == ModifierKeys.Shift) //if shift - calculate square in virtual display scale and adjust mouse
                        {
                            _endPoint = GetSquarePoint(_startPoint, point);
                            _isCursorClipped = true;

                            var screenRect = GetNativeRect();
                            if (!double.IsNaN(_endPoint.X * ScreenHelper.GetCurrentScale()) && !double.IsNaN(_endPoint.Y * ScreenHelper.GetCurrentScale()))
                            {
                                NativeHelper.SetCursorPos(Convert.ToInt32(_endPoint.X * ScreenHelper.GetCurrentScale()), Convert.ToInt32(_endPoint.Y * ScreenHelper.GetCurrentScale()));
                                NativeHelper.ClipCursor(screenRect.X, screenRect.Y, screenRect.Width, screenRect.Height);
                            }
                        }
                        else
                        {
                            // Releasing Shift frees the pointer again.
                            if (_isCursorClipped == true)
                            {
                                NativeHelper.UnClipCursor();
                                _isCursorClipped = false;
                            }
                        }

                        UpdateCaptureAreaPosition(CalculateRect()); //if mouse is clicked - highlight capture area

                    });
                    break;
                }

                case MouseMessages.WM_LBUTTONDOWN:
                {
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // _endPoint is not touched here; if the mouse does not move, button-up
                        // sets it equal to the start.
                        _isClicked = true;
                        _startPoint = CorrectPoint(e.Point);
                        UpdateCaptureAreaPosition(CalculateStartPoint());
                    });
                    break;
                }

                case MouseMessages.WM_LBUTTONUP:
                {
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // A button-up without a button-down in this snip, such as a press that
                        // began before StartSnip, is ignored.
                        if (_isClicked == false)
                        {
                            return;
                        }

                        _isClicked = false;
                        // Blocks further hook input until Abort finishes.
                        _isReleasing = true;
                        _endPoint = CorrectPoint(e.Point);

                        if (_isCursorClipped == true)
                        {
                            NativeHelper.UnClipCursor();
                            _isCursorClipped = false;
                        }

                        ProcessSnipping();
                    });
                    break;
                }

                case MouseMessages.WM_RBUTTONUP:
                {
                    // Right button cancels the snip.
                    MainCommand.ExecuteInMainThread(() => { Abort(); });
                    break;
                }
            }
        }

        /// <summary>
        /// During a drag, Space down enters move mode, and arrow key-ups nudge the pointer one
        /// physical pixel and move _endPoint. Without a drag, arrows only nudge the pointer and
        /// popups. Only key-up events reach the final switch.
        /// </summary>
        private void OnKeyboardEvents(object s, KeyInputEventArgs e)
        {
            if (_loaded == false || _isReleasing == true)
            {
                return;
            }

            if (_isClicked == true)
            {
                // Space key-down is handled before the key-up filter; its key-up is handled in the
                // switch below.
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
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            // Control.MousePosition is in physical pixels, so the step is one
                            // physical pixel. Only the X of _endPoint changes.
                            var mousePoint = System.Windows.Forms.Control.MousePosition; 
                            mousePoint = CorrectPoint(mousePoint.X - 1, mousePoint.Y);
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                            _endPoint.X = mousePoint.X / ScreenHelper.GetCurrentScale();
                            UpdateCaptureAreaPosition(CalculateRect());

                            if(Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                // The magnifier gets _endPoint, scaled by the current scale rather
                                // than the per-screen factor the mouse handler uses.
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    }

                    case "Up":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var mousePoint = System.Windows.Forms.Control.MousePosition;
                            mousePoint = CorrectPoint(mousePoint.X, mousePoint.Y - 1);
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                            _endPoint.Y = mousePoint.Y / ScreenHelper.GetCurrentScale();
                            UpdateCaptureAreaPosition(CalculateRect());

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    }

                    case "Right":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var mousePoint = System.Windows.Forms.Control.MousePosition;
                            mousePoint = CorrectPoint(mousePoint.X + 1, mousePoint.Y);
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                            _endPoint.X = mousePoint.X / ScreenHelper.GetCurrentScale();
                            UpdateCaptureAreaPosition(CalculateRect());

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    }

                    case "Down":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var mousePoint = System.Windows.Forms.Control.MousePosition;
                            mousePoint = CorrectPoint(mousePoint.X, mousePoint.Y + 1);
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                            _endPoint.Y = mousePoint.Y / ScreenHelper.GetCurrentScale();
                            UpdateCaptureAreaPosition(CalculateRect());

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(_endPoint);
                                UpdateMagnifierContent(_endPoint);
                            }
                        });
                        break;
                    }

                    case "Space":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            // Space key-up ends move mode; later moves resize the selection again.
                            _isMoveRect = false;
                        });
                        break;
                    }
                }
            }
            else
            {
                if (e.KeyData.EventType != KeyEvent.up)
                {
                    return;
                }

                switch (e.KeyData.Keyname)
                {
                    case "Left":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var mousePoint = System.Windows.Forms.Control.MousePosition;
                            mousePoint = CorrectPoint(mousePoint.X - 1, mousePoint.Y);
                            // Virtual units for the popups; the pointer itself moves in physical
                            // pixels.
                            var point = new Point(mousePoint.X / ScreenHelper.GetCurrentScale(), mousePoint.Y / ScreenHelper.GetCurrentScale());
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                           

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(point);
                                UpdateMagnifierContent(point);
                            }

                            if(Settings.Default.CropProperties.IsShowTooltip)
                            {
                                UpdateHintPosition(point);
                            }
                        });
                        break;
                    }

                    case "Up":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var mousePoint = System.Windows.Forms.Control.MousePosition;
                            mousePoint = CorrectPoint(mousePoint.X, mousePoint.Y - 1);
                            var point = new Point(mousePoint.X / ScreenHelper.GetCurrentScale(), mousePoint.Y / ScreenHelper.GetCurrentScale());
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                           

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(point);
                                UpdateMagnifierContent(point);
                            }

                            if (Settings.Default.CropProperties.IsShowTooltip)
                            {
                                UpdateHintPosition(point);
                            }
                        });
                        break;
                    }

                    case "Right":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var mousePoint = System.Windows.Forms.Control.MousePosition;
                            mousePoint = CorrectPoint(mousePoint.X + 1, mousePoint.Y);
                            var point = new Point(mousePoint.X / ScreenHelper.GetCurrentScale(), mousePoint.Y / ScreenHelper.GetCurrentScale());
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                            

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(point);
                                UpdateMagnifierContent(point);
                            }

                            if (Settings.Default.CropProperties.IsShowTooltip)
                            {
                                UpdateHintPosition(point);
                            }
                        });
                        break;
                    }

                    case "Down":
                    {
                        MainCommand.ExecuteInMainThread(() =>
                        {
                            var mousePoint = System.Windows.Forms.Control.MousePosition;
                            mousePoint = CorrectPoint(mousePoint.X, mousePoint.Y + 1);
                            var point = new Point(mousePoint.X / ScreenHelper.GetCurrentScale(), mousePoint.Y / ScreenHelper.GetCurrentScale());
                            NativeHelper.SetCursorPos(mousePoint.X, mousePoint.Y);
                           

                            if (Settings.Default.CropProperties.IsShowMagnifier)
                            {
                                UpdateMagnifierPosition(point);
                                UpdateMagnifierContent(point);
                            }

                            if (Settings.Default.CropProperties.IsShowTooltip)
                            {
                                UpdateHintPosition(point);
                            }
                        });
                        break;
                    }
                }
            }

            // Runs in both states, and only for key-up, because both branches above return on any
            // other event type.
            switch (e.KeyData.Keyname)
            {
                case "Escape":
                {
                    MainCommand.ExecuteInMainThread(() => { Abort(); });
                    break;
                }

                case "C":
                {
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // Requires Control alone. ProcessColorCopy ends the snip before it copies
                        // the color.
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                            ProcessColorCopy();
                    });
                    break;
                }
                case "F4":
                {
                    MainCommand.ExecuteInMainThread(() =>
                    {
                        // Alt+F4 cancels the snip.
                        if (Keyboard.Modifiers == ModifierKeys.Alt)
                            Abort();
                    });
                    break;
                }
            }
        }

        /// <summary>
        /// Stops both watchers, detaches the handlers and disposes the factory. Abort calls
        /// ReleaseInterface even after ReleaseMagnifierAndHint, so this runs twice on the countdown
        /// paths.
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
    }
}
