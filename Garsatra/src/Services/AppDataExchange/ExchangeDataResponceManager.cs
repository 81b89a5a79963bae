/*
 * Concrete response managers for the data exchange. Each binds a file extension, used to name its
 * response files, to the AppDataExchangeCommand posted to the main window. All saving, reading and
 * posting is inherited from ResponseManagerBase<T>.
 */
using System;

namespace Garsatra.Services.AppDataExchange
{
    using System.Windows;

    using Garsatra.Infrastructure.Helpers;

    public sealed class ResnapResponseManager : ResponseManagerBase<ResnapResponseManager>
    {   
        protected override string ProcessName => "resnap";

        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandReceiveResnapResponse;
    }

    public sealed class OpenWithResponseManager : ResponseManagerBase<OpenWithResponseManager>
    {
        
        protected override string ProcessName => "openwith";

        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandReceiveOpenWithResponse;
    }

    internal sealed class CopyToClipboardResponseManager : ResponseManagerBase<CopyToClipboardResponseManager>
    {
        
        protected override string ProcessName => "copy_to_clipboard";
        
        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandCopyToClipboard;
    }

    internal sealed class OpenInExternalEditorResponseManager : ResponseManagerBase<OpenInExternalEditorResponseManager>
    {
        protected override string ProcessName => "open_in_external_editor";

        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandOpenInExternalEditor;
    }

    /// <summary>
    /// Marked obsolete, with the replacement type named in the attribute; it posts the same command
    /// as that type but names its files with a different extension.
    /// </summary>
    [Obsolete("OpenInExternalEditorResponseManager")]
    internal sealed class OpenExternalEditorResponseManager : ResponseManagerBase<OpenExternalEditorResponseManager>
    {
        protected override string ProcessName => "open_external_editor";
        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandOpenInExternalEditor;
    }
}
