/*
 * Marks a property with a field name and data type, both freely settable.
 */
using System;

namespace Braletor.Goujianwu.Revit.Plugin.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    class GoujianwuEntityAttribute : Attribute
    {
        public Type DataType { get; set; }
        public string FieldName { get; set; }
    }
}
