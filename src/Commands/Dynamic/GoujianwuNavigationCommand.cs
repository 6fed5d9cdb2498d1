/*
 * Dynamic command tagged "Navigate". It reads a URL and an auth flag from a parsed JSON dictionary
 * and turns them into a NavigateCommand.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Input;

namespace Braletor.Goujianwu.Revit.Plugin.Commands.Dynamic
{
    [GoujianwuCommand("Navigate")]
    internal class GoujianwuNavigationCommand : GoujianwuUICommand
    {
        [DataMember(Name = "auth")]
        protected bool Authenticate { get; set; }

        [DataMember(Name = "url")]
        protected string Url { get; set; }

        /// <summary>
        /// Uses the values present at call time, so Initialize must run first.
        /// </summary>
        internal override ICommand CreateCommand()
        {
            return new NavigateCommand(Url, Authenticate);
        }

        internal override void Initialize(dynamic jsonObj)
        {
            // The cast makes this base call statically bound. C# rejects a dynamically dispatched
            // call made through base.
            base.Initialize((IDictionary<string, object>)jsonObj);
            Url = GetValue(jsonObj, "url");
            // An absent "auth" key means no sign-on.
            Authenticate = GetValue(jsonObj, "auth") ?? false;
        }
    }
}
