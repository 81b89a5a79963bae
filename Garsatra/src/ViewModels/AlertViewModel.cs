/*
 * Backs an alert dialog by wrapping an AlertParameters and exposing OK, Cancel and extra-button
 * commands, plus flags that show the optional checkbox or extra button. Each command's parameter
 * action writes the clicked button into the shared DialogResult, while its plain action runs the
 * caller's callback. The checkbox setter copies its value into DialogResult and onto a property
 * the caller names.
 */
using System.Windows.Input;
using Garsatra.Infrastructure;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels
{
    public class AlertViewModel : DefaultPropertyChanged
    {
        public AlertViewModel(AlertParameters parameters)
        {
            Parameters = parameters;
            // A window closed without one of its buttons counts as cancelled.
            Parameters.DialogResult.ClickedButton = ButtonType.Cancel;

            OKClickCommand = new DelegateCommand
            {
                CommandAction = () =>
                {
                    // The accept callback runs first; the textbox callback follows only when a
                    // textbox is shown, and it receives whatever text DialogResult holds.
                    Parameters.AcceptButtonAction?.Invoke();
                    if (Parameters.ShowTextbox)
                    {
                        Parameters.TextboxOnAcceptAction?.Invoke(Parameters.DialogResult.TextboxText);
                    }
                },
                CommandActionWithParameter = _ => Parameters.DialogResult.ClickedButton = ButtonType.Accept
            };

            CancelClickCommand = new DelegateCommand
            {
                CommandAction = Parameters.CancelButtonAction,
                CommandActionWithParameter = _ => Parameters.DialogResult.ClickedButton = ButtonType.Cancel
            };

            ExtraButtonClickCommand = new DelegateCommand
            {
                CommandAction = Parameters.ExtraButtonAction,
                CommandActionWithParameter = _ => Parameters.DialogResult.ClickedButton = ButtonType.Extra
            };
        }

        public AlertParameters Parameters { get; set; }

        public bool CheckBoxValue
        {
            set
            {
                Parameters.DialogResult.CheckboxState = value;
                var target = Parameters.CheckboxTarget;
                // Reflection writes the value to the property named by CheckboxTargetPropname; a
                // null target or an unmatched name skips this write, but CheckboxState is still
                // set.
                target?.GetType().GetProperty(Parameters.CheckboxTargetPropname)?.SetValue(Parameters.CheckboxTarget, value);
            }
        }

        /// <summary>
        /// ShowCheckBox and ShowExtraButton both test the same AdditionalElement, so at most one of
        /// them is true.
        /// </summary>
        public bool ShowCheckBox => Parameters.AdditionalElement == ExtraElement.Checkbox;

        public bool ShowExtraButton => Parameters.AdditionalElement == ExtraElement.Button;

        public ICommand OKClickCommand { get; set; }

        public ICommand CancelClickCommand { get; set; }

        public ICommand ExtraButtonClickCommand { get; set; }
    }
}
