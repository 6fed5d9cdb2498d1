/*
 * Abstract subclass of GoujianwuUICommand that adds no members of its own.
 */
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Revit.Plugin.Commands.Dynamic
{
    abstract class GoujianwuInputCommand : GoujianwuUICommand
    {
    }
}
