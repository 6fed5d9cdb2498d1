/*
 * Opens the social space using the text typed into the ribbon text box as the search term.
 */
using Autodesk.Windows;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using System;
namespace Braletor.Goujianwu.Revit.Plugin.Commands
{
    public class SearchCommand : GoujianwuButtonCommand
    {
        [Inject]
        private IViewService ViewService { get; set; }
        
        protected override void RunCommand(object parameter)
        {
            try
            {
                // If the parameter is not a RibbonTextBox, txBox is null. The log then reads just
                // "Searching " and the search term is null.
                var txBox = parameter as RibbonTextBox;
                Info("Searching "+ txBox?.TextValue);
                ViewService.ShowSpace(SpaceType.SocialSpace, txBox?.TextValue);
            }
            catch (Exception e)
            {
                this.Error(e);
            }
        }
    }
}
