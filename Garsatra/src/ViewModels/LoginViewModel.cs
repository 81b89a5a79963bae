/*
 * Exposes the commands behind the initial sign-in window. Each provider command awaits the
 * matching LoginManager call, and two further commands open a link or quit.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using AsyncAwaitBestPractices.MVVM;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.ViewModels
{
    /// <summary>
    /// ViewModel окна начального входа.
    /// </summary>
    class LoginViewModel
    {
        public IAsyncCommand GarsatraLoginCommand {
            // Every get builds a new command instance rather than caching one.
            get { return new AsyncCommand(async () => { await LoginManager.GarsatraLogin(); }); }
        }

        public IAsyncCommand FacebookLoginCommand {
            get { return new AsyncCommand(async () => { await LoginManager.FacebookLogin(); }); }
        }

        public IAsyncCommand ZoomLoginCommand {
            get { return new AsyncCommand(async () => { await LoginManager.ZoomLogin(); }); }
        }

        public IAsyncCommand OneLoginCommand {
            get { return new AsyncCommand(async () => { await LoginManager.OneLoginLogin(); }); }
        }

        public IAsyncCommand GoogleLoginCommand {
            get { return new AsyncCommand(async () => { await LoginManager.GoogleLogin(); }); }
        }
        
        public ICommand RunLinkCommand {
            get { return new DelegateCommand() {
                CommandActionWithParameter = obj => {
                    try {
                        // Shell execution hands the string to the system's default handler, so a
                        // URL opens in the browser; a null or non-string argument becomes an empty
                        // file name.
                        Process.Start(new ProcessStartInfo(obj as string ?? string.Empty) { UseShellExecute = true });
                    } catch (Exception exc) {
                        // Any failure to start is written to the log with an empty message and is
                        // not rethrown.
                        LogManager.WriteExceptionToLog(exc, "");
                    }
                }
            }; }
        }

        public ICommand QuitCommand {
            get { return new DelegateCommand() {
                CommandAction = () => {
                    new QuitCommand().Execute(null);
                }
            }; }
        }
    }
}
