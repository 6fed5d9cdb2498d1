/*
 * Turns a JSON settings string into a ready command object. The constructor scans this assembly
 * once for GoujianwuUICommand types that carry GoujianwuCommandAttribute and keys them by the
 * attribute's lowercased CommandType. CreateCommand parses the JSON and reads its type and command
 * members. ParseCommand then looks the type up, creates it with its parameterless constructor and
 * passes the command payload to Initialize. An unknown type yields null instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace Braletor.Goujianwu.Revit.Plugin.Commands.Dynamic
{
    internal class GoujianwuUICommandFactory
    {
        internal static GoujianwuUICommandFactory Factory { get; } = new GoujianwuUICommandFactory();

        JavaScriptSerializer Serializer { get; } = new JavaScriptSerializer();

        private GoujianwuUICommandFactory()
        {
            // Two attributed classes whose CommandType values differ only in case map to the same
            // key, and ToDictionary throws.
            ValidTypes = LoadableTypes()
                .Where(type => typeof(GoujianwuUICommand).IsAssignableFrom(type))
                .Select(type => new Tuple<Type, GoujianwuCommandAttribute>(type, type.GetCustomAttributes(typeof (GoujianwuCommandAttribute), false).Cast<GoujianwuCommandAttribute>().FirstOrDefault()))
                .Where(tuple => tuple.Item2 != null)
                .ToDictionary(tuple => tuple.Item2.CommandType.ToLower(), tuple => tuple.Item1);
        }

        private IDictionary<string, Type> ValidTypes { get; }

        /// <summary>
        /// The assembly's types. Where WPF is absent (Mono) the WPF-bound types cannot load, and the
        /// scan keeps to the dynamic commands' own namespace.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes()
        {
            try
            {
                return Assembly.GetExecutingAssembly().GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null && type.Namespace == typeof(GoujianwuUICommand).Namespace);
            }
        }

        public object GetObject(string json)
        {
            dynamic dObject = new ExpandoObject();
            // The cast needs a top-level JSON object; copying it into an ExpandoObject lets
            // CreateCommand read its keys as dynamic members.
            var dicObject = (IDictionary<string, object>)Serializer.DeserializeObject(json);
            var d = (IDictionary<string, object>)dObject;
            foreach (var item in dicObject)
                d.Add(item.Key, item.Value);
            return dObject;
        }

        internal GoujianwuUICommand CreateCommand(string jsonConfig)
        {
            dynamic configObject = GetObject(jsonConfig);

            // A missing type or command key throws when the dynamic member is bound; for
            // {"type":"Navigate",...} the lookup key becomes navigate.
            return ParseCommand(configObject.type, configObject.command);
        }

        private GoujianwuUICommand ParseCommand(string type, object commandObject)
        {
            var name = type.ToLower();
            if (ValidTypes.ContainsKey(name))
            {
                GoujianwuUICommand command = Activator.CreateInstance(ValidTypes[name]) as GoujianwuUICommand;
                if (command == null)
                {
                    return null;
                }
                command.Initialize(commandObject);
                return command;
            }

            return null;
        }
    }
}
