/*
 * Shows a hint text window that stays out of the task switcher. The constructor picks a frozen or
 * normal text from the language manager and renders its <b>…</b> sections in bold. When the DPI
 * changes, the window moves so it sits above and to the left of the cursor.
 */
using System.Windows;
using Hardcodet.Wpf.TaskbarNotification;
using Garsatra.Helpers;
using Garsatra.Managers.Language;
using NativeHelpers;

namespace Garsatra.UI.SnippingTool
{
    /// <summary>
    /// Interaction logic for SnippingTool_Hint.xaml
    /// </summary>
    public partial class SnippingTool_Hint : PerMonitorDPIWindow
    {
        public SnippingTool_Hint(bool isFrozen = false)
        {
            InitializeComponent();

            MagnifierHint.Text = isFrozen
                ? LanguageManager.Instance.Crop_MagnifierHintFrozenNew
                : LanguageManager.Instance.Crop_MagnifierHintNew;

            ChangeText(MagnifierHint.Text);
        }

        private void SnippingTool_Hint_OnLoaded(object sender, RoutedEventArgs e)
        {
            NativeHelper.RemoveWindowFromTaskSwitcher(this);
        }

        private void SnippingTool_Hint_OnDPIChanged(object sender, System.EventArgs e)
        {
            Dispatcher?.Invoke(() =>
            {
                var mousePos = System.Windows.Forms.Control.MousePosition;
                // The Forms cursor position is in physical pixels; dividing by the DPI scale gives
                // WPF units, e.g. (1500, 900) at scale 1.5 becomes (1000, 600). The window's
                // bottom-right corner then lands 10 units left of and above the cursor.
                var mouse = new Point(mousePos.X / DpiHelper.CurrentScale.Width,
                    mousePos.Y / DpiHelper.CurrentScale.Height);

                SetPosition(mouse.X - Width - 10, mouse.Y - Height - 10);
            }, System.Windows.Threading.DispatcherPriority.Render);
        }

        public void SetPosition(double left, double top)
        {
            NativeHelper.MoveWindow(this, left, top, Width, Height);
        }

        private void ChangeText(string text)
        {
            // Splitting on both tags makes every odd-indexed piece bold: "Press <b>Esc</b> now"
            // gives "Press ", "Esc", " now", and only "Esc" is bold. The plain Text is cleared
            // first so only the added inlines show.
            var ss = text.Split(new[] { "<b>", "</b>" }, System.StringSplitOptions.None);
            var boldText = false;

            MagnifierHint.Text = null;
            foreach (var s in ss) {
                if (boldText) {
                    MagnifierHint.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(s)));
                }
                else {
                    MagnifierHint.Inlines.Add(new System.Windows.Documents.Run(s));
                }

                boldText = !boldText;
            }
        }
    }
}
