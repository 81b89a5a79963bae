/*
 * Shows a small hint window with a localized magnifier hint, which differs when the capture is
 * frozen. Bold text is marked with <b>…</b> tags in the resource string and turned into WPF
 * inlines. When DPI changes, the window moves so it sits just above and left of the mouse cursor.
 */
using System;
using System.Windows;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using static System.Windows.Forms.Control;

namespace Garsatra.Views.Windows.SnippingTool;

/// <summary>
///     Interaction logic for SnippingTool_Hint.xaml
/// </summary>
public partial class SnippingTool_Hint
{
    public SnippingTool_Hint(bool isFrozen = false)
    {
        InitializeComponent();

        MagnifierHint.Text = isFrozen ? Strings.Crop_MagnifierHintFrozenNew : Strings.Crop_MagnifierHintNew;
        ChangeText(MagnifierHint.Text);
    }

    private void SnippingTool_Hint_OnDPIChanged(object sender, EventArgs e)
    {
        var currentMousePos = MousePosition;

        // The Forms mouse position is in physical pixels, so it is divided by the scale to get WPF
        // units: at scale 1.5, pixel (1500, 900) becomes (1000, 600).
        var position = new Point(currentMousePos.X / ScreenHelper.GetCurrentScale(),
            currentMousePos.Y / ScreenHelper.GetCurrentScale());

        // Puts the window's bottom-right corner 10 units above and left of the cursor.
        SetPosition(position.X - Width - 10, position.Y - Height - 10);
    }

    public void SetPosition(double left, double top)
    {
        NativeHelper.MoveWindow(this, left, top, Width, Height);
    }

    private void ChangeText(string text)
    {
        // Splitting on both tags makes the parts alternate plain and bold: "Press <b>Esc</b> now"
        // gives ["Press ", "Esc", " now"], so the odd-indexed parts are bold.
        var parts = text.Split(new[] { "<b>", "</b>" }, StringSplitOptions.None);
        var isBold = false;
        // Clears the plain text set in the constructor so the inlines below are not added after
        // it.
        MagnifierHint.Text = null;

        foreach (var part in parts)
        {
            if (isBold)
            {
                MagnifierHint.Inlines.Add(new System.Windows.Documents.Bold(new System.Windows.Documents.Run(part)));
            }
            else
            {
                MagnifierHint.Inlines.Add(new System.Windows.Documents.Run(part));
            }

            isBold = !isBold;
        }
    }
}
