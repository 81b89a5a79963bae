namespace Garsatra.Views.UserControls.SnippingTool
{
    /// <summary>
    /// The snipping overlay's hint; shows the view model's HintText.
    /// </summary>
    public partial class HintControl
    {
        public HintControl()
        {
            InitializeComponent();
        }
    }
}
