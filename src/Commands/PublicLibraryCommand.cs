/*
 * Opens the social space with an empty search string instead of ribbon text, and passes any
 * failure to Error.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using System;
namespace Braletor.Goujianwu.Revit.Plugin.Commands
{
	class PublicLibraryCommand : GoujianwuButtonCommand
	{
	    [Inject]
	    IViewService ViewService { get; set; }

	    protected override void RunCommand(object parameter)
	    {
	        try
	        {
	            ViewService.ShowSpace(SpaceType.SocialSpace, "");
	        }
	        catch (Exception e)
	        {
	            this.Error(e);
	        }
	    }
	}
}
