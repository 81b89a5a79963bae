/*
 * View model for a promo-code panel: the user types a code and applies it through a request, and
 * the panel shows a result state and any error text for five seconds. It also offers the user's
 * own code for copying and shows a referral count. PromoToCopy and RefersCount have no backing
 * fields and read LicenseManager on every get. The constructor's subscription re-raises their
 * notifications whenever LicenseManager signals new settings. ApplyingState moves from Idle to
 * Complete or Error during an apply, and a delayed continuation sets it back to Idle.
 */
using System;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Entities;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra.Transport;
using Garsatra.ViewModels.Base;
using AsyncAwaitBestPractices.MVVM;
using System.Windows;
using System.Windows.Controls;

namespace Garsatra.ViewModels.UserControls.Settings.Accounts
{
    public class PromoControlViewModel : DefaultPropertyChanged
    {
        private string _promoToApply;
        private ApplyingStateOption _applyingState = ApplyingStateOption.Idle;
        private string _errorMessage;
        private bool _doneTextVisible;
        private AsyncCommand _applyPromoCommand;
        private AsyncCommand _copyPromoCommand;

        public PromoControlViewModel()
        {
            // Needed because the LicenseManager-backed properties have no setter that could raise
            // PropertyChanged.
            LicenseManager.UpdateSettings += LicenseManagerOnUpdateSettings;
        }

        public string PromoToApply
        {
            get => _promoToApply;
            set
            {
                _promoToApply = value;
                OnPropertyChanged(nameof(PromoToApply));
                // IsApplyActive is derived from PromoToApply, so it is re-announced on every set;
                // otherwise the apply button's enabled state would go stale.
                OnPropertyChanged(nameof(IsApplyActive));
            }
        }

        /// <summary>
        /// False for null, empty or whitespace-only input. For example, "  " gives false and " AB "
        /// gives true.
        /// </summary>
        public bool IsApplyActive => !String.IsNullOrWhiteSpace(PromoToApply);

        public ApplyingStateOption ApplyingState
        {
            get => _applyingState;
            set
            {
                _applyingState = value;
                OnPropertyChanged(nameof(ApplyingState));
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        public string PromoToCopy => LicenseManager.Promo;

        public bool DoneTextVisible
        {
            get => _doneTextVisible;
            set
            {
                _doneTextVisible = value;
                OnPropertyChanged(nameof(DoneTextVisible));
            }
        }

        public int RefersCount => LicenseManager.ReferralCount;

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        public AsyncCommand ApplyPromoCommand =>
            _applyPromoCommand ?? (_applyPromoCommand = new AsyncCommand(ApplyPromoCode));

        public AsyncCommand CopyPromoCommand =>
            _copyPromoCommand ?? (_copyPromoCommand = new AsyncCommand(CopyPromo));

        private async Task ApplyPromoCode()
        {
            try
            {
                // The returned result reports failure through its Error flag and ErrorText rather
                // than by throwing.
                var result = await ApplyPromoRequest.Send(PromoToApply);

                if (result.Error)
                {
                    ApplyingState = ApplyingStateOption.Error;
                    ErrorMessage = result.ErrorText;
                }
                else
                {
                    ApplyingState = ApplyingStateOption.Complete;

                    // After a successful apply, LicenseManager is asked to check again, with true
                    // as its argument, before the reset timer starts.
                    await LicenseManager.StartCheck(true);
                }

                // Five seconds after either outcome, the state returns to Idle. An exception jumps
                // past this line, so in that case the Error state stays until the next attempt.
                await Task.Delay(5000).ContinueWith(_ => ApplyingState = ApplyingStateOption.Idle);
            }
            catch (Exception ex)
            {
                ApplyingState = ApplyingStateOption.Error;
                ErrorMessage = ex.Message;
                // The message is shown through ErrorMessage and is also written to the log.
                LogManager.WriteExceptionToLog(ex);
            }
        }

        private async Task CopyPromo()
        {
            Clipboard.SetText(PromoToCopy);

            // Shows the confirmation text, and the delayed continuation below hides it again after
            // 5000 ms.
            DoneTextVisible = true;

            await Task.Delay(5000).ContinueWith(_ => DoneTextVisible = false);
        }

        private void LicenseManagerOnUpdateSettings()
        {
            OnPropertyChanged(nameof(RefersCount));
            OnPropertyChanged(nameof(PromoToCopy));
        }
    }
}
