/*
 * Extension helpers on a Revit Document. They identify the document and resolve a FamilySymbol in
 * three ways: by element id, by family id plus type name, or by loading a family file. They also
 * run work inside a named transaction. The file-loading variants wrap their work in the
 * Transaction helper, which commits on success and otherwise rolls back and rethrows. Callers
 * therefore must not already have a transaction open on the same document.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;

namespace Braletor.Goujianwu.Revit.Plugin.Mixins
{
    internal static class DocumentMixin
    {
        /// <summary>
        /// 用以定位Document的唯一ID
        /// <para>目前使用途径是将文档数据绑定至文档的ID上面</para>
        /// <para>如果文档尚未保存,会生成临时id</para>
        /// </summary>
        internal static string DocumentId(this Document document)
        {
            var docPath = document.PathName;

            // An unsaved document has an empty PathName, so a project-level GUID from the IFC
            // exporter utilities is used instead; the enum's default value chooses the kind of
            // GUID.
            return string.IsNullOrWhiteSpace(docPath)
                ? ExporterIFCUtils.CreateProjectLevelGUID(document, default(IFCProjectLevelGUIDType))
                : docPath;
        }

        /// <summary>
        /// 通过ElementId在文档中获取族类型
        /// </summary>
        internal static FamilySymbol LoadFamilySymbol(this Document document, ElementId familySymbolId)
        {
            // Null both when the id is not in the document and when it names an element that is
            // not a FamilySymbol.
            return document.GetElement(familySymbolId) as FamilySymbol;
        }

        internal static FamilySymbol LoadFamilySymbol(this Document document, string familyPath,
            string familySymbolName, IFamilyLoadOptions loadOptions)
        {
            // A blank type name takes the first type of the family file instead of a named one, in
            // that helper's own transaction, so no transaction is nested.
            if (string.IsNullOrWhiteSpace(familySymbolName))
            {
                return LoadFirstFamilySymbol(document, familyPath, loadOptions);
            }

            return Transaction(document, "Load Family symbol",
                () =>
                {
                    document.LoadFamilySymbol(familyPath, familySymbolName, loadOptions, out var symbol);
                    return symbol;
                });
        }

        internal static FamilySymbol LoadFamilySymbol(this Document document, ElementId familyId,
            string familySymbolName)
        {
            var family = document.GetElement(familyId) as Family;
            var symbols = family?.GetFamilySymbols().ToList();
            // Matching is exact and case-sensitive, and a null type name matches nothing, so it
            // falls through to the first type.
            var result = symbols?.FirstOrDefault(symbol => symbol.Name.Equals(familySymbolName));

            if (result == null)
            {
                // symbols is null only when the id does not resolve to a Family; a family with no
                // types gives an empty list, and FirstOrDefault then returns null.
                if (symbols == null)
                {
                    return null;
                }

                // For example, types "A" and "B" with the name "C" give whichever of them the
                // collector yields first.
                result = symbols.FirstOrDefault();
            }

            return result;
        }

        internal static FamilySymbol LoadFirstFamilySymbol(this Document document, string familyPath,
            IFamilyLoadOptions loadOptions)
        {
            return Transaction(document, "Load First Family Symbol", () =>
            {
                document.LoadFamily(familyPath, loadOptions, out var family);
                // When loading produced no family, the result is null.
                return family?.GetFamilySymbols().FirstOrDefault();
            });
        }

        /// <summary>
        /// Runs the handler inside a named transaction and returns its value; on any exception the
        /// transaction is rolled back and the exception rethrown, so nothing partial is committed.
        /// </summary>
        internal static T Transaction<T>(this Document document, string transactionName, Func<T> handler)
        {
            using (var tr = new Transaction(document, transactionName))
            {
                try
                {
                    tr.Start();
                    var result = handler.Invoke();
                    tr.Commit();
                    return result;
                }
                catch (Exception)
                {
                    // A Start that failed leaves nothing to roll back, and its exception is rethrown.
                    if (tr.GetStatus() == TransactionStatus.Started)
                        tr.RollBack();
                    throw;
                }
            }
        }

        /// <summary>
        /// Same contract as the generic overload, for handlers that return nothing.
        /// </summary>
        internal static void Transaction(this Document document, string transactionName, Action handler)
        {
            using (var tr = new Transaction(document, transactionName))
            {
                try
                {
                    tr.Start();
                    handler.Invoke();
                    tr.Commit();
                }
                catch (Exception)
                {
                    // A Start that failed leaves nothing to roll back, and its exception is rethrown.
                    if (tr.GetStatus() == TransactionStatus.Started)
                        tr.RollBack();
                    throw;
                }
            }
        }
    }
}
