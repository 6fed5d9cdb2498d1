/*
 * Places a recently used family. Execute takes a FamilyData, finds the Family it names in the
 * active document, picks one of its types, queues that type for placement, then raises an external
 * event. It implements ICommand directly instead of using the button base, so it checks its own
 * parameter and catches its own errors. CanExecute holds only while the stored id still resolves
 * to a Family whose name equals the recorded name, so an id now pointing at another element
 * disables the command.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.EventHandlers;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Tools.IoC;
using System.Windows.Input;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Recent;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.MVVM;
using System.Linq;

namespace Braletor.Goujianwu.Revit.Plugin.Commands
{
    internal class PlaceRecentFamilyCommand : LogObject, ICommand, IRaiseCanExecuteChanged, IAnalyzeSource
    {
        [Inject]
        IExternalEventService ExternalEventService { get; set; }

        [Inject]
        IFamilyTaskService FamilyTaskService { get; set; }

        [Inject]
        UIApplication UIApp { get; set; }

        [Inject]
        IViewService ViewService { get; set; }

        [Inject]
        IAnalyzeService AnalyzeService { get; set; }

        public bool CanExecute(object parameter)
        {
            if(!(parameter is FamilyData familyData)
               || !(UIApp.ActiveUIDocument?.Document?.GetElement(familyData.FamilyId) is Family family))
                return false;
            // Both the id and the name must match. A family that was renamed counts as not
            // available.
            return family.Name.Equals(familyData.FamilyName);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            try
            {
                if (!(parameter is FamilyData familyData))
                    return;
                // Sent before the family lookup, so the click is reported even if the family has
                // since been deleted.
                this.SendUIEvent(AnalyzeService, familyData.FamilyName);
                if (!(UIApp.ActiveUIDocument?.Document?.GetElement(familyData.FamilyId) is Family family))
                    return;
                var familySymbols = family.GetFamilySymbols().ToArray();
                FamilySymbol familySymbol = null;
                // A family with exactly one type is placed directly without asking.
                if (familySymbols.Length == 1)
                    familySymbol = familySymbols[0];
                else
                    ViewService.SelectFamilyType(family.Name, familySymbols.Select(symbol => symbol.Name).ToArray(), familyTypeNameResult =>
                    {
                        if(familyTypeNameResult.Result == Braletor.Goujianwu.Core.Entities.Misc.Result.Success)
                            familySymbol = familySymbols.FirstOrDefault(symbol => symbol.Name == familyTypeNameResult.Data);
                    });
                // A cancelled or failed pick, or a name with no matching symbol, leaves this null
                // and nothing is queued.
                if (familySymbol == null)
                    return;
                // The request is queued before the external event is raised, so it already exists
                // when the event fires.
                FamilyTaskService.AddFamilyToPlace(new FamilyInstancePlacingData
                {
                    FamilyId = family.Id,
                    FamilySymbolId = familySymbol.Id
                });
                // The action ignores its FamilyInstancePlacingData argument and only calls
                // RaiseFamilyPlaced on the original FamilyData.
                ExternalEventService.Raise<PlaceFamilySymbolEventHandler, Action<FamilyInstancePlacingData>>(d =>
                                                                                                             {
                                                                                                                 familyData.RaiseFamilyPlaced();
                                                                                                             });
            }
            catch(Exception e){
                Error(e);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public string UIEvent { get; set; } = "ClickRecentFamily";
        public string Path { get; set; }
    }
}
