/*
 * Opens the personal space through the injected view service with no search text, and passes any
 * failure to Error.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using System;
namespace Braletor.Goujianwu.Revit.Plugin.Commands
{
	class MyLibraryCommand : GoujianwuButtonCommand
    {
        [Inject]
        IViewService ViewService { get; set; }

        protected override void RunCommand(object parameter)
        {
            try
            {
                ViewService.ShowSpace(SpaceType.PersonalSpace, null);
            }
            catch (Exception e)
            {
                this.Error(e);
            }
        }
    }
}
