using System.Net.Http;
using System.Text.RegularExpressions;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.AppDataExchange;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Core.Transport;

namespace Garsatra.Infrastructure.Commands;

/// <summary>
/// Command handles privitix:resnap/&lt;path&gt; and other incoming URIs
/// </summary>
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
        string path = _url;

        if (path.StartsWith("privitix:"))
        {
            path = _url.Substring("privitix:".Length);
        }

        var uri = new Regex("^/*(?<action>[^/]*)/(?<parameter>.*)$");

        var match = uri.Match(path);

        if (match.Success)
        {
            try
            {
                _action = match.Groups["action"].Value;
            }
            catch
            {
            }

            try
            {
                _parameters = match.Groups["parameter"].Value;
            }
            catch
            {
            }

            DoWork();
        }
    }

    private void DoWork()
    {
        if (string.IsNullOrEmpty(_action))
        {
            return;
        }

        switch (_action)
        {
            case "resnap":
                Resnap();
                break;
            case "login":
                Login();
                break;
            case "boxcom":
                FinishBoxLogin();
                break;
            case "dropbox":
                FinishDropBoxLogin();
                break;
            case "okta":
                FinishOktaLogin();
                break;
            case "pcloud":
                FinishpCloudLogin();
                break;
        }
    }

    private async void Resnap()
    {
        try
        {
            _parameters = _parameters.Replace("http//", "http://");
            new EditorOpenCommand(await HttpRequests.GetImageRequest(UrlHelper.Decode(_parameters)), "From browser").Execute();
        }
        catch (System.Exception ex)
        {
            LogManager.WriteExceptionToLog(nameof(Resnap), ex);
            NotificationManager.ShowSimpleText(Properties.Strings.Notify_FailResnap);
        }
    }

    private void Login()
    {
        new LoginCommand(_parameters).Execute();
    }

    private void FinishBoxLogin()
    {
        new FinishBoxLoginCommand(_parameters).Execute();
    }

    private void FinishDropBoxLogin()
    {
        new FinishDropBoxLoginCommand(_parameters).Execute();
    }

    private void FinishOktaLogin()
    {
        new FinishOktaLoginCommand(_parameters).Execute();
    }

    private void FinishpCloudLogin()
    {
        new FinishpCloudLoginCommand(_parameters).Execute();
    }
}
