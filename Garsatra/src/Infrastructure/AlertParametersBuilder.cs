/*
 * Collects dialog settings into one AlertParameters object through chained calls and hands it to
 * an IAlertProvider to display. Every With method writes into the same _parameters instance and
 * returns the builder, so a later call overwrites earlier values for the same button or element.
 * ShowDialog and Show pass that instance to the provider, and ShowDialog then hands back the
 * DialogResult object held inside it.
 */
using System;

namespace Garsatra.Infrastructure
{
    public class AlertParametersBuilder
    {
        private readonly IAlertProvider _alertProvider;
        /// <summary>
        /// Created once per builder; every With method mutates this instance, and it is the object
        /// passed to the provider and whose DialogResult is returned.
        /// </summary>
        private readonly AlertParameters _parameters = new AlertParameters();

        /// <summary>
        /// Leaves the provider unset; only the other constructor supplies the IAlertProvider that
        /// Show and ShowDialog call.
        /// </summary>
        public AlertParametersBuilder()
        {

        }
        /// <summary>
        /// params lets callers pass any number of text lines, which are stored as the array given.
        /// </summary>
        public AlertParametersBuilder(string title, IAlertProvider alertProvider, params string[] text)
        {
            _alertProvider = alertProvider;
            _parameters.Title = title;
            _parameters.Text = text;
        }
        /// <summary>
        /// Omitted arguments still overwrite: calling WithAcceptButton("OK") after a width and
        /// action were set resets the width to NaN and the action to null.
        /// </summary>
        public AlertParametersBuilder WithAcceptButton(string buttonText, double width = double.NaN, Action clickAction = null)
        {
            _parameters.AcceptButtonAction = clickAction;
            _parameters.AcceptButtonText = buttonText;
            _parameters.AcceptButtonWidth = width;

            return this;
        }
        /// <summary>
        /// Keeps whatever width was set earlier, unlike the overload above, which resets it to NaN
        /// when omitted.
        /// </summary>
        public AlertParametersBuilder WithAcceptButton(string buttonText, Action clickAction)
        {
            _parameters.AcceptButtonAction = clickAction;
            _parameters.AcceptButtonText = buttonText;

            return this;
        }
        /// <summary>
        /// Changes only the action, so it can follow WithAcceptButton without touching its text or
        /// width.
        /// </summary>
        public AlertParametersBuilder WithAcceptAction(Action clickAction)
        {
            _parameters.AcceptButtonAction = clickAction;

            return this;
        }
        public AlertParametersBuilder WithCancelButton(string buttonText, double width = double.NaN, Action clickAction = null)
        {
            _parameters.CancelButtonAction = clickAction;
            _parameters.CancelButtonText = buttonText;
            _parameters.CancelButtonWidth = width;

            return this;
        }
        public AlertParametersBuilder WithCancelButton(string buttonText, Action clickAction)
        {
            _parameters.CancelButtonAction = clickAction;
            _parameters.CancelButtonText = buttonText;

            return this;
        }
        public AlertParametersBuilder WithCancelAction(Action clickAction)
        {
            _parameters.CancelButtonAction = clickAction;

            return this;
        }
        /// <summary>
        /// Also switches AdditionalElement to Button; WithCheckbox writes the same field, so
        /// whichever of the two is called last decides the extra element.
        /// </summary>
        public AlertParametersBuilder WithExtraButton(string buttonText, double width = double.NaN, Action clickAction = null)
        {
            _parameters.AdditionalElement = ExtraElement.Button;
            _parameters.ExtraButtonAction = clickAction;
            _parameters.ExtraButtonText = buttonText;
            _parameters.ExtraButtonWidth = width;

            return this;
        }
        public AlertParametersBuilder WithExtraButton(string buttonText, Action clickAction)
        {
            _parameters.AdditionalElement = ExtraElement.Button;
            _parameters.ExtraButtonAction = clickAction;
            _parameters.ExtraButtonText = buttonText;

            return this;
        }
        public AlertParametersBuilder WithTextbox(string defaultValue, Action<string> onAcceptAction = null)
        {
            _parameters.ShowTextbox = true;
            _parameters.TextboxDefaultValue = defaultValue;
            // Seeds the result with the default so the object returned by ShowDialog carries that
            // text until something replaces it.
            _parameters.DialogResult.TextboxText = defaultValue;
            _parameters.TextboxOnAcceptAction = onAcceptAction;

            return this;
        }
        public AlertParametersBuilder WithCheckbox(string text, object target = null, string propertyName = null)
        {
            _parameters.CheckboxText = text;
            _parameters.AdditionalElement = ExtraElement.Checkbox;
            _parameters.CheckboxTarget = target;
            _parameters.CheckboxTargetPropname = propertyName;

            return this;
        }
        /// <summary>
        /// Same as the overload above but leaves CheckboxText as previously set.
        /// </summary>
        public AlertParametersBuilder WithCheckbox(object target = null, string propertyName = null)
        {
            _parameters.AdditionalElement = ExtraElement.Checkbox;
            _parameters.CheckboxTarget = target;
            _parameters.CheckboxTargetPropname = propertyName;

            return this;
        }
        /// <summary>
        /// Returns the same DialogResult object that lives in _parameters, read after the
        /// provider's ShowDialog call returns.
        /// </summary>
        public AlertResponse ShowDialog()
        {
            _alertProvider.ShowDialog(_parameters);

            return _parameters.DialogResult;
        }
        /// <summary>
        /// Unlike ShowDialog, gives no result back to the caller.
        /// </summary>
        public void Show()
        {
            _alertProvider.Show(_parameters);
        }
    }
}
