/*
 * Modal message box with a chosen icon, button set and an optional remembered answer. Show builds
 * the window. If propertyName names a property on the settings instance (Default when none is
 * given) and that property holds a result other than None, Show returns that stored result without
 * displaying anything. Otherwise the dialog runs and each button records its result. OK, Yes and
 * No also store the result in the property and save the settings when "do not show again" is
 * ticked; Cancel never stores anything.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Reflection;
using System.Windows;
using Garsatra.Infrastructure.Helpers;
using NativeHelpers;

namespace Garsatra.UI.Controls {
  /// <summary>
  /// Interaction logic for MessageBoxEx.xaml
  /// </summary>
  public partial class MessageBoxEx : PerMonitorDPIWindow {
    /// <summary>
    /// The constructor always assigns Image, even when the value is null, so this default applies
    /// only to instances built some other way.
    /// </summary>
    public static readonly DependencyProperty ImageProperty =
        DependencyProperty.Register("Image", typeof (Icon), typeof (MessageBoxEx), new PropertyMetadata(SystemIcons.Information));

    public Icon Image {
      get { return (Icon) GetValue(ImageProperty); }
      set { SetValue(ImageProperty, value); }
    }

    public static readonly DependencyProperty MessageProperty =
        DependencyProperty.Register("Message", typeof (string), typeof (MessageBoxEx));

    public string Message {
      get { return (string) GetValue(MessageProperty); }
      set { SetValue(MessageProperty, value); }
    }

    public static readonly DependencyProperty PropertyInfoProperty =
        DependencyProperty.Register("PropertyInfo", typeof (PropertyInfo), typeof (MessageBoxEx));

    public PropertyInfo PropertyInfo {
      get { return (PropertyInfo) GetValue(PropertyInfoProperty); }
      set { SetValue(PropertyInfoProperty, value); }
    }

    /// <summary>
    /// The default matches the default of Show's buttons parameter.
    /// </summary>
    public static readonly DependencyProperty MessageBoxButtonProperty =
        DependencyProperty.Register("MessageBoxButton", typeof (MessageBoxButton), typeof (MessageBoxEx),
                                    new PropertyMetadata(MessageBoxButton.OKCancel));

    public MessageBoxButton MessageBoxButton {
      get { return (MessageBoxButton) GetValue(MessageBoxButtonProperty); }
      set { SetValue(MessageBoxButtonProperty, value); }
    }

    /// <summary>
    /// Starts as None, so closing the window without pressing a button makes Show return None.
    /// </summary>
    private MessageBoxResult Result { get; set; }

    private ApplicationSettingsBase Instance { get; }

    private MessageBoxEx(string message, Icon image, MessageBoxButton buttons, string propertyName,
                         ApplicationSettingsBase instance) {
      MessageBoxButton = buttons;
      Image = image;
      // With no property name, both Instance and PropertyInfo stay null, so the stored-answer
      // check and the saving are both skipped.
      if (!string.IsNullOrEmpty(propertyName)) {
        Instance = instance ?? Properties.Settings.Default;
        // The property is looked up by name on the instance's runtime type. An unknown name leaves
        // PropertyInfo null, so the box always shows and never stores an answer.
        var prop = Instance.GetType().GetProperty(propertyName);
        if (prop != null) {
          PropertyInfo = prop;
        }
      }
      InitializeComponent();
      Title = AssemblyHelper.GetAppName;
      var ritem = new Uri("/Garsatra.Library;component/Resources/LargeIcon.ico", UriKind.Relative);
      Icon = new System.Windows.Media.Imaging.BitmapImage(ritem);
      Message = message;
    }

    public static MessageBoxResult Show(string message,
                                        Icon image = null,
                                        MessageBoxButton buttons = MessageBoxButton.OKCancel,
                                        string propertyName = null,
                                        ApplicationSettingsBase instance = null) {
      var messageBox = new MessageBoxEx(message, image, buttons, propertyName, instance);
      // The stored value is read as a nullable MessageBoxResult. For example, a stored Yes returns
      // Yes at once, while None means the box is shown.
      var visibility = (MessageBoxResult?)messageBox.PropertyInfo?.GetValue(messageBox.Instance);
      if (visibility != null && visibility != MessageBoxResult.None) {
        return visibility.Value;
      }
      // Blocks until a button handler calls Close or the user closes the window.
      messageBox.ShowDialog();
      return messageBox.Result;
    }

    private void BtnOk_OnClick(object sender, RoutedEventArgs e) {
      Result = MessageBoxResult.OK;
      SavePropertyInfo();
      Close();
    }

    private void BtnYes_OnClick(object sender, RoutedEventArgs e) {
      Result = MessageBoxResult.Yes;
      SavePropertyInfo();
      Close();
    }

    private void BtnNo_OnClick(object sender, RoutedEventArgs e) {
      Result = MessageBoxResult.No;
      SavePropertyInfo();
      Close();
    }

    private void BtnCancel_OnClick(object sender, RoutedEventArgs e) {
      Result = MessageBoxResult.Cancel;
      Close();
    }

    private void SavePropertyInfo() {
      // An answer is stored only when a property was found and the box is ticked; an indeterminate
      // (null) checkbox counts as unticked.
      if (PropertyInfo == null || cbIsDoNotShowAgain.IsChecked != true) {
        return;
      }
      // Storing the clicked result makes the next Show with this property return it without
      // asking; Save persists it.
      PropertyInfo.SetValue(Instance, Result);
      Instance.Save();
    }
  }
}
