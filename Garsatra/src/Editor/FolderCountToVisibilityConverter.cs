/*
 * Maps a folder list to a WPF Visibility for bindings. Anything that is not a non-empty
 * List<FolderItem> collapses the target, so a null value or a list of another type hides it just
 * as an empty list does. The conversion is one-way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Garsatra.Services.Garsatra.API.Folder;

namespace Garsatra.Editor
{
    [ValueConversion(typeof (List<FolderItem>), typeof (Visibility))]
    public class FolderCountToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = value as List<FolderItem>;
            return list == null || list.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
