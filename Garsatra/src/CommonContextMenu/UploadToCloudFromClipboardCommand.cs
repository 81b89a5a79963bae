/*
 * Runs the action assigned to the static UploadToCloudFromClipboardCommandAction; when it is null,
 * Execute does nothing, and one assignment serves every instance.
 */
using System;
using Garsatra.Infrastructure.Commands.ContextMenu;
using System.Windows;

namespace Garsatra.CommonContextMenu
{
    public class UploadToCloudFromClipboardCommand : MenuCommand
    {
        public static Action UploadToCloudFromClipboardCommandAction;

        public override void Execute(object parameter)
        {
            UploadToCloudFromClipboardCommandAction?.Invoke();
        }
    }
}
