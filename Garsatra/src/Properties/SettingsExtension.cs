/*
 * Replaces an empty output folder path, or one that points to a folder that does not exist, with a
 * "Game Screenshots" folder on the desktop. This method neither creates that folder nor saves the
 * settings.
 */
using System;
using System.IO;

namespace Garsatra.Properties
{
	/// <summary>
	/// Класс-дополнение для частичного класса Settings
	/// </summary>
	internal static class SettingsExtension
	{
		private const string GAME_SCREENSHOTS_DESTOP_FOLDER_NAME = @"Game Screenshots";

		public static void Init(this Settings instance)
		{
			var path = Properties.Settings.Default.MFG_OutputFolderPath;
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				Properties.Settings.Default.MFG_OutputFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), GAME_SCREENSHOTS_DESTOP_FOLDER_NAME);
			}
		}
	}
}
