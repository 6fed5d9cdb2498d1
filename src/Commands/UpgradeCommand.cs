/*
 * Starts the external upgrade program. It copies the updater from the program folder into the
 * runtime folder, then runs that copy, passing the current app version as the -v argument. Any
 * failure goes to Error.
 */
using Braletor.Goujianwu.Core;
using System;
using System.Diagnostics;
namespace Braletor.Goujianwu.Revit.Plugin.Commands
{
    internal class UpgradeCommand : GoujianwuButtonCommand
    {
        protected override void RunCommand(object parameter)
        {
            try
            {
                Info("User clicked the button to upgrade GJW");
                var upgradeProcess = Folders.ProgramFolder.Default.Upgrade;
                var path = Runtime.CopyFileToRuntimeFolder(upgradeProcess, false);
                Process.Start(path, $"-v {Runtime.GetAppVersion()}");
            }
            catch (Exception e)
            {
                this.Error(e);
            }
        }
    }
}
