/*
 * An attribute holding one Type, fixed by its internal constructor and exposed read-only.
 */
using System;

namespace Braletor.Goujianwu.Revit.Plugin.Attributes
{
    class ValidTypeAttribute : Attribute
    {
        internal ValidTypeAttribute(Type type)
        {
            ValidType = type;
        }

        internal Type ValidType { get; }
    }
    
}
