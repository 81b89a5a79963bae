namespace Garsatra.Infrastructure
{
    /// <summary>
    /// Result of an alert dialog, stored in AlertParameters.DialogResult.
    /// </summary>
    public class AlertResponse
    {
        //if checkbox with IsChecked property was used, it'll be stored here
        public bool CheckboxState { get; set; }
        //same as above, but for single line textbox control
        public string TextboxText { get; set; }
        //which button was clicked
        public ButtonType ClickedButton { get; set; }
    }
}
