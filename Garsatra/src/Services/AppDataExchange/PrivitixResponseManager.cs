/*
 * Response manager whose files end in .privitix and which posts CommandReceiveAppResponse to the
 * main window.
 */
namespace Garsatra.Services.AppDataExchange
{
    internal sealed class PrivitixResponseManager : ResponseManagerBase<PrivitixResponseManager>
    {
        protected override string ProcessName => "privitix";

        protected override AppDataExchangeCommand Command => AppDataExchangeCommand.CommandReceiveAppResponse;
    }
}
