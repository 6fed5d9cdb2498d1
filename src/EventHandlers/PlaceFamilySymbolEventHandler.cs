/*
 * External event handler that places a library family in the active model. Execute takes the
 * pending FamilyInstancePlacingData from the family task service and resolves a FamilySymbol from
 * it. It stamps a last-use time on the family, activates the type and hands it to Revit's
 * interactive placement. Then it invokes the EventParameter callback with the same data. Types
 * loaded from a file also get the user id and source content id in extensible storage. Failures
 * are logged, and an exception with a specific no-placement-command message also shows a dialog.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Entities;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Revit.Plugin.Mixins;
using Braletor.Goujianwu.Revit.Plugin.Schemas;
using Braletor.Goujianwu.Tools.IoC;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Revit.Plugin.EventHandlers
{
    public class PlaceFamilySymbolEventHandler : ParameterizedExternalEventHandler<Action<FamilyInstancePlacingData>>
    {
        [Inject] private IFamilyTaskService FamilyTaskService { get; set; }

        [Inject] private IUserService UserService { get; set; }

        [Inject] private IViewService ViewService { get; set; }

        public override void Execute(UIApplication app)
        {
            // With no pending task the handler returns without calling the callback.
            var data = this.FamilyTaskService.GetFamilyToPlace();

            if (data == null)
            {
                return;
            }

            this.Debug($"Revit is placing family : [{data.FamilyFilePath}]-[{data.FamilyTypeName}]");

            this.PlaceFamily(data, app);

            // The callback also runs when no symbol was loaded or placement was cancelled, because
            // those cases are only logged.
            this.EventParameter?.Invoke(data);

            this.Debug($"Placing task complete : {data.FamilyFilePath}");
        }

        public override string GetName()
        {
            return "PlaceFamily";
        }

        /// <summary>
        /// 加载族类型<see cref="Autodesk.Revit.DB.FamilySymbol"/>
        /// <para>首先会加载族类型</para>
        /// <para>如果族类型不存在,会加载族,并获取族中的第一个族类型</para>
        /// </summary>
        private FamilySymbol LoadFamilySymbol(FamilyInstancePlacingData data, Document document)
        {
            if (document == null)
            {
                return null;
            }

            try
            {
                this.Debug("The family maybe existed in the target document,try to find the family manually");

                FamilySymbol symbol;
                // Resolution order: an explicit type id wins, then a family id with an optional
                // type name, and the family file is loaded only when neither id is set.
                if (ElementId.InvalidElementId == data.FamilySymbolId)
                {
                    #region 没有指定具体类型

                    if (ElementId.InvalidElementId == data.FamilyId)
                    {
                        #region 既没有指定族类型,也没有指定族,从族文件加载族类型

                        // A blank type name takes the file's first type; otherwise the named type
                        // is loaded.
                        symbol = string.IsNullOrWhiteSpace(data.FamilyTypeName)
                            ? document.LoadFirstFamilySymbol(data.FamilyFilePath, this.LoadOptions)
                            : document.LoadFamilySymbol(data.FamilyFilePath, data.FamilyTypeName, this.LoadOptions);

                        // User and source ids are written only on this file-loading path, not on
                        // the two id-based paths.
                        WriteInfo(symbol, data, document);

                        #endregion
                    }
                    else
                    {
                        #region 仅仅指定了族,会先按族类型名字查找对应族,如果未指定族类型,或族中没有对应名字的类型,就返回族下的第一个族类型

                        // For example, types "A" and "B" with the name "B" give "B"; a blank name
                        // or one matching nothing gives the first type the collector yields.
                        symbol = document.LoadFamilySymbol(data.FamilyId, data.FamilyTypeName);

                        #endregion
                    }

                    #endregion
                }
                else
                {
                    #region 直接按照具体类型查找

                    symbol = document.LoadFamilySymbol(data.FamilySymbolId);

                    #endregion
                }

                // Null covers an unknown id, an element of the wrong kind, or a file that yielded
                // no type.
                if (symbol == null)
                {
                    this.Error("Fail to load the family symbol");
                    return null;
                }

                this.Info("Succeed in loading family symbol");
                this.Debug($"Family path : [{data.FamilyFilePath}]-[{data.FamilyTypeName}]");
                
                // A failed timestamp is logged, and the symbol is still returned for placement.
                try
                {
                    symbol.Family.WriteTimeStamp();
                }
                catch (Exception e)
                {
                    this.Error("Fail to record the family symbol");
                    this.Error(e.ToString());
                }
             
                return symbol;
            }
            catch (Exception e)
            {
                this.Error($"Fail to load the family symbol\n{e}");
            }

            // Reached only after an exception that has already been logged.
            return null;
        }

        protected void PlaceFamily(FamilyInstancePlacingData data, UIApplication uiApp)
        {
            var symbol = LoadFamilySymbol(data, uiApp.ActiveUIDocument.Document);

            if (symbol == null)
            {
                return;
            }

            try
            {
                PlaceFamily(symbol, uiApp);
            }
            catch (Exception e)
            {
                // The dialog appears only when the message equals this exact text; any other
                // exception is only logged.
                if (e.Message.Equals("This family symbol has no command to create an instance."))
                {
                    this.ViewService.ShowMessageDialog(new Core.Entities.Misc.MessageDialogData()
                    {
                        Message = "您选择的族无法布置，这可能是族本身的原因，例如这个族是幕墙嵌板",
                        Header = "无法完成布置"
                    });
                }

                this.Error(e.ToString());
              
            }
        }

        /// <summary>
        /// One load-options object is shared by every file load made through this handler.
        /// </summary>
        private IFamilyLoadOptions LoadOptions { get; } = new FamilyLoadOptions();

        private void PlaceFamily(FamilySymbol familySymbol, UIApplication uiApp)
        {
            if (familySymbol == null)
            {
                this.Error("The family symbol object is null");
                return;
            }

            if (uiApp?.ActiveUIDocument == null)
            {
                this.Error("There are no active document");
                return;
            }

            try
            {
                // The type is activated first, in its own transaction if needed, and then Revit's
                // interactive placement prompt runs until the user finishes or cancels.
                uiApp.ActiveUIDocument.PromptForFamilyInstancePlacement(familySymbol.EnsureAvailability());
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // User cancellation arrives as this exception and is logged rather than rethrown.
                this.Error("The user cancelled the placing operation");
            }
            catch (System.InvalidOperationException e)
            {
                this.Error($"Cannot place the FamilySymbol\n{e}");
            }
        }

        /// <summary>
        /// Fetches the current user off this thread and waits for it, so that the writes stay in the
        /// external event's API context. Then it writes the user id and source id onto the family
        /// and the source id onto the type, all in one transaction. Each write is guarded
        /// separately so one failure does not skip the rest. Nothing is written when the user
        /// lookup does not succeed.
        /// </summary>
        private void WriteInfo(FamilySymbol familySymbol, FamilyInstancePlacingData data, Document document)
        {
            var userResult = Task.Run(() => this.UserService.GetUser()).Result;
            if (userResult.Result == Core.Entities.Misc.Result.Success)
            {
                document.Transaction("Write Data", () =>
                {
                    try
                    {
                        // withTransaction is false because the surrounding Transaction call
                        // already holds one open.
                        familySymbol?.Family?.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.UserIdFieldName, $"{userResult.Data?.Id}", false);
                    }
                    catch (Exception e)
                    {
                        this.Error(e.ToString());
                    }

                    try
                    {
                        // A missing content or source id passes null as the field value.
                        familySymbol?.Family?.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName, data.Content?.ContentSourceId?.ToString(), false);
                    }
                    catch (Exception e)
                    {
                        this.Error(e.ToString());
                    }

                    try
                    {
                        familySymbol?.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName, data.Content?.ContentSourceId?.ToString(), false);
                    }
                    catch (Exception e)
                    {
                        this.Error(e.ToString());
                    }
                });
              
            }
        }
    }
}
