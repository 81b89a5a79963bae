/*
 * Runs whatever action is assigned to the static UploadToTeamCommandAction; when none is assigned,
 * Execute does nothing.
 */
using System;
using Garsatra.Infrastructure.Commands.ContextMenu;

namespace Garsatra.CommonContextMenu
{
    public class UploadToCloudCommand : MenuCommand
    {
        /// <summary>
        /// Being static, one assignment serves every instance and replaces any earlier one.
        /// </summary>
        public static Action UploadToTeamCommandAction;

        public override void Execute(object parameter)
        {
            UploadToTeamCommandAction?.Invoke();
        }
    }
}
