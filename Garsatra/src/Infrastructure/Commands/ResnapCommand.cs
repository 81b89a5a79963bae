using System;
using System.Text.RegularExpressions;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.AppDataExchange;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra.API.File;

namespace Garsatra.Infrastructure.Commands
{
    public class ResnapCommand : MainCommand
    {
        private static readonly Regex Pattern = new Regex(@"(^garsatra:\/\/https:\/\/garsatra\.com\/(image|direct|file)\/|^garsatraaction:\/\/resnap\/|^)([a-zA-Z0-9]+)(\.png|)");
        private readonly string _imageId;

        public ResnapCommand(int fileNumber)
        {
            var path = ResnapResponseManager.ReadResponse(fileNumber);
            _imageId = TryReduceToImageId(path);
        }

        protected override async void ImplementCommand()
        {
            if (CheckDelayedImplementation())
            {
                return;
            }

            var key = Guid.NewGuid();
            try
            {
                ProgressBarManager.SetProgress(key, null, null);
                var image = await FileDownloadRequest.Send(_imageId);
                new EditorOpenCommand(image, "From browser").Execute();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                NotificationManager.ShowSimpleText(Properties.Strings.Notify_FailResnap);
            }
            finally
            {
                ProgressBarManager.HideProgress(key);
            }
        }

        private static string TryReduceToImageId(string url)
        {
            try
            {
                var match = Pattern.Match(url);
                return match.Success ? match.Groups[3].Value : url;
            }
            catch
            {
                return url;
            }
        }
    }
}
