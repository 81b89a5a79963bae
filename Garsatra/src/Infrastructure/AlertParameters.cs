/*
 * Holds the settings for one alert dialog. These cover the title and text lines, and the caption,
 * width and callback of an accept, a cancel and an extra button. They also cover an optional
 * checkbox tied to a target object and property name, an optional single-line textbox with a
 * default value and an accept callback, and an extra element. The constructor fills the accept,
 * cancel and checkbox captions from localized resources. DialogResult starts as a new
 * AlertResponse.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;

namespace Garsatra.Infrastructure
{
   
    public class AlertParameters
    {
        #region Ctor

        public AlertParameters()
        {
            this.AcceptButtonText = Strings.Button_Ok;
            this.CancelButtonText = Strings.Button_Cancel;
            this.CheckboxText = Strings.Settings_DoNotShowAgain;
        }

        #endregion

        #region Public properties

        public AlertResponse DialogResult { get; set; } = new AlertResponse();

        public Action AcceptButtonAction { get; set; }

        public Action CancelButtonAction { get; set; }

        public Action ExtraButtonAction { get; set; }

        public string Title { get; set; }

        public IEnumerable<string> Text { get; set; }

        public string AcceptButtonText { get; set; }

        /// <summary>
        /// All three button widths start as NaN rather than 0, so a width stays unset until a
        /// caller assigns a number.
        /// </summary>
        public double AcceptButtonWidth { get; set; } = double.NaN;

        public string ExtraButtonText { get; set; }

        public double ExtraButtonWidth { get; set; } = double.NaN;

        public bool ShowTextbox { get; set; }

        public string CheckboxText { get; set; }

        public object CheckboxTarget { get; set; }

        public string CheckboxTargetPropname { get; set; }

        public Action<string> TextboxOnAcceptAction { get; set; }

        public ExtraElement AdditionalElement { get; set; }

        public string CancelButtonText { get; set; }

        public double CancelButtonWidth { get; set; } = double.NaN;

        public string TextboxDefaultValue { get; set; }

        #endregion
    }
}
