/*
 * Attached string property that, whenever its value changes, sets the target's
 * FrameworkElement.Language to the XmlLanguage for that language tag.
 */
using System.Windows;
using System.Windows.Markup;

namespace Garsatra.Infrastructure.Behaviors
{
	public class LanguageBehavior
	{
		public static DependencyProperty LanguageProperty =
			DependencyProperty.RegisterAttached("Language", typeof(string),
				typeof(LanguageBehavior), new UIPropertyMetadata(OnLanguageChanged));

		public static void SetLanguage(FrameworkElement target, string value)
			=> target.SetValue(LanguageProperty, value);

		public static string GetLanguage(FrameworkElement target) =>
			(string)target.GetValue(LanguageProperty);

		/// <summary>
		/// The target is cast to FrameworkElement, so the property is meant only for
		/// FrameworkElements; the new value is turned into a tag with ToString.
		/// </summary>
		private static void OnLanguageChanged(DependencyObject target,
			DependencyPropertyChangedEventArgs e)
		{
			((FrameworkElement)target).Language =
				XmlLanguage.GetLanguage(e.NewValue.ToString());
		}
	}
}
