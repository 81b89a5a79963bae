/*
 * Uploads each finished shot at once as a file written from its image and title; null arguments
 * are ignored.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Infrastructure.Commands;

public class ImmediateUploadDecorator : ScreenshotDecorator
{
	public ImmediateUploadDecorator(ShotCommand command)
		: base(command)
	{
	}

	protected override void HandleShotFinished(object sender, ScreenshotFinishedEventArgs e)
	{
		if (e != null)
		{
			UploadManager.Upload(MediaHelper.ImageToFile(e.Picture, e.Title, null, false));
		}
	}
}
