using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.AppDataExchange;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Services.Managers
{
	/// <summary>
	/// Registers the Hotkey_ settings as system-wide hotkeys on the main window; WM_HOTKEY reaches the command
	/// through MessageServer.
	/// </summary>
	public static class KeyManager
	{
		private const uint ModNoRepeat = 0x4000;

		/// <summary>
		/// Each hotkey id with its setting and the command it starts.
		/// </summary>
		private static readonly Dictionary<HotKey, (string Setting, Action Command)> Keys = new Dictionary<HotKey, (string, Action)>
		{
			{ HotKey.KeyCropArea, (nameof(Settings.Hotkey_CropArea), () => CropCommand.CropCommandExecute()) },
			{ HotKey.KeyCropFrozenArea, (nameof(Settings.Hotkey_CropFrozenArea), () => CropCommand.CropCommandExecute(true)) },
			{ HotKey.KeyCropAreaAndUpload, (nameof(Settings.Hotkey_CropAreaAndUpload), () => new ImmediateUploadDecorator(new CroppedShotCommand(false)).Execute()) },
			{ HotKey.KeyCropFullscreen, (nameof(Settings.Hotkey_CropFullscreen), () => new ProcessBitmapDecorator(new FullShotCommand()).Execute()) },
			{ HotKey.KeyCropFullscreen10sec, (nameof(Settings.Hotkey_CropFullscreen10sec), () => new ProcessBitmapDecorator(new FullShot10Command()).Execute()) },
			{ HotKey.KeyCropLastArea, (nameof(Settings.Hotkey_CropLastArea), () => new ProcessBitmapDecorator(new CaptureLastAreaCommand()).Execute()) },
			{ HotKey.KeyOpenEditor, (nameof(Settings.Hotkey_OpenEditor), () => new OpenLastImageEditorCommand().Execute()) },
			{ HotKey.KeyOpenFromClipboard, (nameof(Settings.Hotkey_OpenFromClipboard), () => new ShowEditorFromClipboardCommand().Execute()) },
			{ HotKey.KeyShowHideDropZone, (nameof(Settings.Hotkey_ShowHideDropZone), () => ApplicationManager.Instance.ActionShowHideDropZone()) }
		};

		/// <summary>
		/// A hotkey changed in the settings window is registered at once.
		/// </summary>
		static KeyManager()
		{
			Settings.Default.PropertyChanged += (sender, e) =>
			{
				foreach (var key in Keys.Where(pair => pair.Value.Setting == e.PropertyName))
					RegisterKey(key.Key, (HotKeyGesture)Settings.Default[key.Value.Setting], key.Value.Command);
			};
		}

		[DllImport("user32.dll")]
		private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

		[DllImport("user32.dll")]
		private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		public static void RegisterKeys()
		{
			foreach (var key in Keys)
			{
				RegisterKey(key.Key, (HotKeyGesture)Settings.Default[key.Value.Setting], key.Value.Command);
			}
		}

		public static void ReRegisterKeys()
		{
			foreach (var key in Keys.Keys)
			{
				UnregisterKey(key);
			}

			RegisterKeys();
		}

		/// <summary>
		/// A gesture with no key only frees the id. ModifierKeys has the values of RegisterHotKey's MOD_ flags.
		/// </summary>
		public static void RegisterKey(HotKey hotKey, HotKeyGesture gesture, Action action)
		{
			UnregisterKey(hotKey);
			if (gesture == null || !gesture.IsSigned())
				return;

			MessageServer.RegisterCallback(hotKey, () => action());
			if (!RegisterHotKey(MainWindowManager.GetMainWindowHandle(), (int)hotKey, (uint)gesture.Modifiers | ModNoRepeat, (uint)KeyInterop.VirtualKeyFromKey(gesture.Key)))
				LogManager.WriteMessageToLog(nameof(KeyManager), nameof(RegisterKey), "Hotkey " + gesture.GetDisplayName() + " is taken");
		}

		public static void UnregisterKey(HotKey hotKey)
		{
			UnregisterHotKey(MainWindowManager.GetMainWindowHandle(), (int)hotKey);
			MessageServer.UnregisterCallback(hotKey);
		}

		/// <summary>
		/// Each Hotkey_ setting gets its default gesture back, then the keys are registered anew.
		/// </summary>
		public static void ResetHotkeysToDefault()
		{
			foreach (var key in Keys.Values)
			{
				Settings.Default[key.Setting] = SerializationHelper.XmlToObject<HotKeyGesture>((string)Settings.Default.Properties[key.Setting].DefaultValue);
			}

			Settings.Default.Save();
			ReRegisterKeys();
		}
	}
}
