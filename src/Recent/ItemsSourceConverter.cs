/*
 * Turns the gallery's bound list of family entries into ribbon buttons, reusing the buttons made
 * on the previous call so each refresh rebuilds only what is missing. Convert keeps the first
 * buttons from the cached list, rebinds them to the entries at the same positions, appends newly
 * made buttons for the remaining entries, and stores the result as the new cache. A click places
 * the entry's family through PlaceRecentFamilyCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Autodesk.Windows;
using Braletor.Goujianwu.Revit.Plugin.Commands;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Mixins;

namespace Braletor.Goujianwu.Revit.Plugin.Recent
{
    internal class ItemsSourceConverter : LogObject, IValueConverter
    {
        [Inject]
        private IRibbonFactory RibbonFactory { get; set; }

        /// <summary>
        /// Any value that is not a List&lt;FamilyData&gt; yields null, and any exception is logged
        /// and also yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (!(value is List<FamilyData> items))
                    return null;

                // Only entries with a FamilyId get buttons, and they alone count toward how many
                // cached buttons are kept. For example, with 5 cached buttons and 3 such entries, 3
                // are reused and the other 2 are dropped from the cache.
                items = items.Where(model => model.FamilyId != null).ToList();
                var dataCount = items.Count;
                var buttons = new List<RibbonButton>();
                buttons.AddRange(Buttons.Take(dataCount < Buttons.Count ? dataCount : Buttons.Count));

                for (var i = 0; i < buttons.Count; i++)
                {
                    // Buttons are rebound by list position, so a reused button shows whichever
                    // entry now sits at its index.
                    var data = items[i];
                    SetButton(buttons[i], data);
                }

                // For example, with 8 entries and 5 cached buttons, entries from index 5 onward
                // get new buttons made through the ribbon factory.
                if (buttons.Count < dataCount)
                    buttons.AddRange(items.Skip(buttons.Count)
                        .Select(CreateButton));

                // Assigning the result to Buttons makes this list the reuse source for the next
                // conversion.
                return Buttons = buttons;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                return null;
            }

        }

        /// <summary>
        /// The binding is used in one direction only, so nothing is converted back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        private RibbonButton CreateButton(FamilyData data)
        {
            return RibbonFactory.CreateItem<RibbonButton>(data.FamilyName,
                        button =>
                        {
                            SetButton(button, data);
                        });
        }
        /// <summary>
        /// Image, label, tooltip and the command's parameter all come from the entry, so a reused
        /// button fully takes on its new entry's look and places its family.
        /// </summary>
        private void SetButton(RibbonButton button, FamilyData data)
        {
            button.CommandHandler = PlaceCommand;
            button.CommandParameter = data;
            button.LargeImage = data.Thumbnail;
            button.ShowImage = true;
            button.Text = data.FamilyName;
            button.ToolTip = data.FamilyName;
        }
        List<RibbonButton> Buttons { get; set; } = new List<RibbonButton>();

        /// <summary>The gallery buttons' command, which places the clicked entry's family.</summary>
        private ICommand PlaceCommand => _placeCommand ?? (_placeCommand = Container.Default.Create<PlaceRecentFamilyCommand>());

        private ICommand _placeCommand;
    }
}
