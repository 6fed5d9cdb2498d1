/*
 * Tags a dynamic command class with a type string, such as "Navigate".
 */
using System;

namespace Braletor.Goujianwu.Revit.Plugin.Commands.Dynamic
{
    class GoujianwuCommandAttribute : Attribute
    {
        internal GoujianwuCommandAttribute(string type)
        {
            CommandType = type;
        }
        internal string CommandType { get;}
    }
}
