using System;
using System.Windows;

namespace Garsatra.Views.Windows
{
    /// <summary>
    /// Lets the user pick the Garsatra folder, or a network to share to, for the dropped files.
    /// </summary>
    public partial class ShareWindow : Window
    {
        private bool _isShared;

        public ShareWindow()
        {
            InitializeComponent();

            flist.Share += (sender, args) => _isShared = true;
            flist.SpecialShare += (sender, args) => _isShared = true;
            // Closed without a choice: the pending upload is given up.
            Closed += (sender, args) =>
            {
                if (!_isShared)
                    ForceClose?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler ForceClose;

        public string FileName
        {
            get => FileNameText.Text;
            set => FileNameText.Text = value;
        }
    }
}
