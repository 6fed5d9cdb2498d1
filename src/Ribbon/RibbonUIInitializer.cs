/*
 * Puts the rows of Common/RibbonConfig.csv on the add-in's tab, in its public panel: each item
 * with its text, tooltip, images from the resources, command and shortcut.
 */
using System.Windows.Media;
using Autodesk.Windows;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Revit.Plugin.Properties;
using Braletor.Goujianwu.Tools.Function;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Revit.Plugin.Ribbon
{
    internal class RibbonUIInitializer : LogObject, IRibbonUIInitializer
    {
        [Inject]
        private IRibbonFactory RibbonFactory { get; set; }

        public void Init()
        {
            foreach (var row in RibbonConfig.Read())
                Function.Create("Ribbon item " + row.Name).QuickInitialize(Logger).Run(() => AddItem(row));
        }

        private void AddItem(RibbonConfig row)
        {
            var command = row.CreateCommand();
            RibbonCommandItem item = row.Type == "TextBox"
                ? RibbonFactory.FindItem<RibbonTextBox>(Constants.TabName, Constants.PublicPanelName, row.Name, box =>
                {
                    box.InvokesCommand = true;
                    box.Prompt = row.ToolTip;
                }, true)
                : (RibbonCommandItem)RibbonFactory.FindItem<RibbonButton>(Constants.TabName, Constants.PublicPanelName, row.Name, null, true);
            item.Text = row.Text;
            item.ToolTip = row.ToolTip;
            item.ShowText = true;
            item.ShowImage = true;
            item.Size = RibbonItemSize.Large;
            item.Image = ImageOf(row.Image);
            item.LargeImage = ImageOf(row.LargeImage);
            item.CommandHandler = command;
            if (item.CommandParameter == null)
                item.CommandParameter = item;
            item.SetShortCut(row.ShortCut);
        }

        private static ImageSource ImageOf(string resourceName) =>
            (Resources.ResourceManager.GetObject(resourceName, Resources.Culture) as System.Drawing.Bitmap)?.ToImageSource();
    }
}
