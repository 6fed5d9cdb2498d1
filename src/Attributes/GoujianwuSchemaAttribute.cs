/*
 * Marks a class with a schema identifier, kept as the unparsed GUID string in SchemaId.
 */
using System;

namespace Braletor.Goujianwu.Revit.Plugin.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GoujianwuSchemaAttribute : Attribute
    {
        public GoujianwuSchemaAttribute(string guid)
        {
            SchemaId = guid;
        }
        public string SchemaId { get; }
    }
}
