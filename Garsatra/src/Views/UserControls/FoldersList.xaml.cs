/*
 * A folder picker control that exposes its folder list and bottom offset as dependency properties
 * and binds its own XAML to itself. It turns list selections into events. Picking an entry in the
 * special box raises SpecialShare with a social target, and picking a folder raises Share with
 * that folder's identity.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Garsatra.Services.Dropzone;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra.API.Folder;

namespace Garsatra.Views.UserControls
{
    /// <summary>
    /// Carries the identity of the folder chosen for sharing.
    /// </summary>
    public class ShareEventArgs : EventArgs
    {
        public ShareEventArgs(string folderId)
        {
            FolderId = folderId;
        }

        public string FolderId { get; }
    }

    public partial class FoldersList : UserControl
    {
        #region Dependency properties
        public static readonly DependencyProperty BottomOffsetProperty =
            DependencyProperty.Register("BottomOffset", typeof (double), typeof (FoldersList),
                new FrameworkPropertyMetadata(
                    default(double),
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The default list is a single instance created at registration, so it is shared by every
        /// FoldersList whose Folders has not been set.
        /// </summary>
        public static readonly DependencyProperty FoldersProperty =
            DependencyProperty.Register("Folders", typeof (List<FolderItem>), typeof (FoldersList),
                new PropertyMetadata {DefaultValue = new List<FolderItem>()});

        public double BottomOffset
        {
            get { return (double) GetValue(BottomOffsetProperty); }
            set { SetValue(BottomOffsetProperty, value); }
        }

        public List<FolderItem> Folders
        {
            get { return (List<FolderItem>) GetValue(FoldersProperty); }
            set { SetValue(FoldersProperty, value); }
        }
        #endregion

        public FoldersList()
        {
            InitializeComponent();

            // Using the control itself as the DataContext lets its XAML bind directly to Folders
            // and BottomOffset.
            this.DataContext = this;
        }

        #region Events and proceedings

        public event EventHandler<SpecialShareEventArgs> SpecialShare;
        public event EventHandler<ShareEventArgs> Share;

        protected void OnSpecialShare(SpecialShareTarget target)
        {
            SpecialShare?.Invoke(this, new SpecialShareEventArgs(target));
        }

        protected void OnShare(string folderId)
        {
            Share?.Invoke(this, new ShareEventArgs(folderId));
        }
        #endregion

        #region Handles of controls

        private void specialBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 maps to Facebook and 1 to Twitter. Any other index, including -1 when the
            // selection is cleared, raises nothing.
            switch (specialBox.SelectedIndex)
            {
                case 0:
                    OnSpecialShare(SpecialShareTarget.Facebook);
                    break;
                case 1:
                    OnSpecialShare(SpecialShareTarget.Twitter);
                    break;
            }
        }

        private void foldersListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The list box index is used to index Folders, so both must list folders in the
                // same order. A cleared selection (-1) throws ArgumentOutOfRangeException, which
                // is logged instead of raising Share.
                OnShare(Folders[foldersListBox.SelectedIndex].Identity);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("FoldersList.FoldersListBox_Selected", ex, "");
            }
        }
        #endregion
    }
}
