/*
 * Abstract base for ribbon commands described by parsed JSON. Initialize copies the thumbnail,
 * title and tooltip from a dictionary-backed dynamic object. Subclasses read their own keys and
 * turn the stored values into an ICommand through CreateCommand.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Input;
using Braletor.Goujianwu.Tools.IoC;
namespace Braletor.Goujianwu.Revit.Plugin.Commands.Dynamic
{
    [DataContract]
    abstract class GoujianwuUICommand
    {
        internal abstract ICommand CreateCommand();
        /// <summary>
        /// Returns null for an absent key instead of throwing. A JSON object with no "title"
        /// therefore replaces the "" default with null.
        /// </summary>
        protected object GetValue(dynamic jsonObj, string key)
        {
            var obj = (IDictionary<string, object>)jsonObj;
            if (!obj.ContainsKey(key))
                return null;
            return obj[key];
        }
        internal virtual void Initialize(dynamic jsonObj)
        {
            Thumbnail = GetValue(jsonObj, "thumbnail");
            Title = GetValue(jsonObj, "title");
            ToolTip = GetValue(jsonObj, "tooltip");
        }
        internal string Thumbnail { get; set; } = "";
        internal string Title { get; set; } = "";
        internal string ToolTip { get; set; } = "";
    }
}
