/* ToplessMenu.cs */

using System.Windows;
using System.Windows.Controls.Primitives;

namespace Garsatra.Views.Windows
{
    public static class PopupFeature
    {
        /// <summary>
        /// Returns four placements relative to the target, which WPF tries in order until one fits
        /// on screen. The first two put the popup just right or just left of the target, raised by
        /// twice offset.Y. The last two do the same but line up the popup's bottom with the
        /// target's bottom.
        /// </summary>
        static CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            var placeLeft = new CustomPopupPlacement(
                new Point(targetSize.Width, -offset.Y * 2),
                PopupPrimaryAxis.Vertical);
            
            var placeRight = new CustomPopupPlacement(
                new Point(-popupSize.Width, -offset.Y * 2),
                PopupPrimaryAxis.Vertical);

            var placeTop = new CustomPopupPlacement(
                new Point(targetSize.Width, -popupSize.Height + targetSize.Height),
                PopupPrimaryAxis.Horizontal);

            var placeBottom = new CustomPopupPlacement(
                new Point(-popupSize.Width, -popupSize.Height + targetSize.Height),
                PopupPrimaryAxis.Horizontal);

            return new[] { placeLeft, placeRight, placeTop, placeBottom };
        }

		/// <summary>
		/// Meant to be set as a Popup's CustomPopupPlacementCallback when its Placement is Custom.
		/// </summary>
		public static readonly CustomPopupPlacementCallback MarginAwarePlacementCallback = PlacePopup;

	}

    /// <summary>
    /// Adds no members to MenuBase.
    /// </summary>
    public class ToplessMenu : MenuBase
    {
        public ToplessMenu()
        {
        }
    }
}
