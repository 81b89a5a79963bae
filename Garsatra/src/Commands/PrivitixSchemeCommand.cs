/*
 * Handles a privitix: link whose text is read by number through PrivitixResponseManager. The text
 * is split into an action and a parameter. "resnap" downloads a picture and opens it in the
 * editor, while "download" saves a file on a thread-pool thread and offers to show it in Explorer.
 * Any other action is ignored.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;

using Garsatra.AppDataExchange;
using Garsatra.Files;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Server;

namespace Garsatra.Commands
{
	public class PrivitixSchemeCommand : MainCommand
	{
		private string _action;
		private string _parameters;
		private readonly string _url;

		public PrivitixSchemeCommand(int fileNumber)
		{
			_url = PrivitixResponseManager.ReadResponse(fileNumber);
		}

		protected override void ImplementCommand()
		{
			var data = _url;
			if (_url.StartsWith("privitix:"))
			{
				data = _url.Substring("privitix:".Length);
			}
			var regExp = new Regex(@"^/*(?<action>[^/]*)/(?<parameter>.*)$");

			Match m = regExp.Match(data);
			if (m.Success)
			{
				try
				{
					_action = m.Groups["action"].Value;
				}
				catch { }
				try
				{
					_parameters = m.Groups["parameter"].Value;
				}
				catch { }
				DoWork();
			}
		}

		private void DoWork()
		{
			if (string.IsNullOrEmpty(_action)) return;
			switch (_action)
			{
				case "resnap":
					{
						Resnap();
						break;
					}
				case "download":
					{
						ThreadPool.QueueUserWorkItem(Download);
						break;
					}
			}
		}

		private async void Resnap()
		{
			try
			{
				_parameters = _parameters.Replace("http//", "http://");
				var o = new EditorOpenCommand(await PictureDownloader.LoadPicture(UrlHelper.Decode(_parameters)),
					new FileTitle("From browser",DateTime.UtcNow),Int32Rect.Empty);
				o.Execute();
			}
			catch( Exception e )
			{
				LogManager.WriteExceptionToLog("PrivitixSchemeCommand.Resnap", e);
				
				NotificationManager.ShowSimpleText( LanguageManager.Instance.Notify_FailResnap );
			}
		}

		private void Download(object state)
		{
			try
			{
				if (_parameters.StartsWith("/"))
				{
					// If the name part is empty (the parameter starts with "/"), a random name
					// with its dot removed is put in front, so the name/link split below still
					// matches.
					_parameters = Path.GetRandomFileName().Replace(".", string.Empty) + _parameters;
				}
				var regExpParam = new Regex(@"^(?<name>[^/]*)/(?<link>.*)$");
				Match mParam = regExpParam.Match(_parameters);
				if (mParam.Success)
				{
					string readyPath;
					string fileName = mParam.Groups["name"].Value;
					string linkOnFile = mParam.Groups["link"].Value;
					// Only the last path segment of the decoded name is kept. A name that is empty
					// or made only of dots or spaces becomes "File".
					fileName = Path.GetFileName(UrlHelper.Decode(fileName));
					linkOnFile = UrlHelper.Decode(linkOnFile).Replace("http//", "http://");
					if (string.IsNullOrEmpty(fileName) || fileName.Trim('.', ' ').Length == 0)
					{
						fileName = "File";
					}
					var fileDownloader = new FileDownloader(linkOnFile, fileName);
					fileDownloader.LoadFile(out readyPath);
					// Clicking the notice opens Explorer with the downloaded file selected.
					NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_SucceededDownloadFile,
						() => Process.Start("explorer.exe", string.Format("/Select, \"{0}\"", readyPath)));
				}
			}
			catch (Exception e)
			{
				LogManager.WriteExceptionToLog("PrivitixSchemeCommand.Download", e);
				NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailDownloadFile);
			}
		}
	}
}
