/*
 * Opens a configured URL with the system's default handler, inside a Function wrapper named after
 * that URL. Without Authentication the URL opens directly. With it, UserService.EnsureLoggedIn
 * receives two callbacks: the first requests a single-sign-on link and opens it, and the second
 * opens the plain URL.
 */
using System;
using System.Diagnostics;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Function;
using Braletor.Goujianwu.Tools.IoC;


namespace Braletor.Goujianwu.Revit.Plugin.Commands.Dynamic
{
    internal class NavigateCommand : GoujianwuButtonCommand
    {
        protected string NavigatingUrl { get; } = "";
        public NavigateCommand(string url, bool auth = false)
        {
            NavigatingUrl = url;
            Authentication = auth;
        }

        protected bool Authentication { get; }

        /// <summary>
        /// This is set by injection rather than by the constructor, and it is only read on the
        /// authenticated path.
        /// </summary>
        [Inject]
        IUserService UserService { get; set; }
        protected override void RunCommand(object parameter)
        {
            Function.Create("Navigate to " + NavigatingUrl).Monitor().Try().Run(() =>
            {
                if (Authentication)
                {
                    UserService.EnsureLoggedIn(async () => 
                    {
                        var ssoResult = await UserService.SingleSignOn(NavigatingUrl);
                        // Falls back to the plain URL whenever sign-on does not report Success.
                        var ssoUrl = ssoResult.Result == Result.Success ? ssoResult.Data : NavigatingUrl;
                        Process.Start(ssoUrl);
                    }, () => 
                    {
                        Process.Start(NavigatingUrl);
                    });
                }
                else
                {
                    Process.Start(NavigatingUrl);
                }
            });
        }
    }
}
