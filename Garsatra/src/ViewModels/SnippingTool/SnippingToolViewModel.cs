/*
 * Exposes the state of the snipping overlay to the view. The frozen state selects the hint text,
 * and the open state of the hint and the magnifier starts from the saved crop settings.
 */
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels.SnippingTool
{
	public class SnippingToolViewModel : DefaultPropertyChanged
	{
		private bool _isFrozen;

		public bool IsFrozen
		{
			get => _isFrozen;
			set
			{
				_isFrozen = value;
				OnPropertyChanged(nameof(IsFrozen));
				// HintText is derived from IsFrozen, so both changes are announced together.
				OnPropertyChanged(nameof(HintText));
			}
		}

		private bool _isHintOpen;

		public bool IsHintOpen
		{
			get => _isHintOpen;
			set
			{
				_isHintOpen = value;
				OnPropertyChanged(nameof(IsHintOpen));
			}
		}

		private bool _isMagnifierOpen;

		public bool IsMagnifierOpen
		{
			get => _isMagnifierOpen;
			set
			{
				_isMagnifierOpen = value;
				OnPropertyChanged(nameof(IsMagnifierOpen));
			}
		}

		public string HintText => IsFrozen ? Properties.Strings.Crop_MagnifierHintFrozenNew : Properties.Strings.Crop_MagnifierHintNew;

		public SnippingToolViewModel(bool isFrozen)
		{
			IsFrozen       = isFrozen;
			// The settings are read only here, so later changes to them do not reach an existing
			// instance.
			IsHintOpen     = Properties.Settings.Default.CropProperties.IsShowTooltip;
			IsMagnifierOpen = Properties.Settings.Default.CropProperties.IsShowMagnifier;
		}
	}
}
