/*
 * One row of Common/RibbonConfig.csv: a ribbon item of the add-in's tab, with its text, images and
 * shortcut, and its command: the name of a command class, or a JSON dynamic command such as
 * {"type":"Navigate","command":{"url":...}}. Fields with commas or quotes are quoted as in CSV.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Braletor.Goujianwu.Revit.Plugin.Commands.Dynamic;
using Braletor.Goujianwu.Revit.Plugin.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Revit.Plugin.Ribbon
{
    public class RibbonConfig
    {
        public string Type { get; private set; }
        public string Name { get; private set; }
        public string Text { get; private set; }
        public string ToolTip { get; private set; }
        public string Image { get; private set; }
        public string LargeImage { get; private set; }
        public string Command { get; private set; }
        public string UIEvent { get; private set; }
        public string Path { get; private set; }
        public string ShortCut { get; private set; }

        /// <summary>The rows of the file shipped beside the assembly.</summary>
        public static IList<RibbonConfig> Read() => Parse(File.ReadAllLines(System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(typeof(RibbonConfig).Assembly.Location),
            Properties.Resources.RibbonConfigPath.TrimStart('/'))));

        /// <summary>The first line names the columns.</summary>
        public static IList<RibbonConfig> Parse(IEnumerable<string> lines)
        {
            var rows = lines.Where(line => !string.IsNullOrWhiteSpace(line)).Select(Split).ToList();
            var columns = rows.First();
            return rows.Skip(1).Select(row =>
            {
                string Column(string name) => columns.IndexOf(name) is int i && i >= 0 && i < row.Count ? row[i] : "";
                return new RibbonConfig
                {
                    Type = Column("Type"), Name = Column("Name"), Text = Column("Text"), ToolTip = Column("ToolTip"),
                    Image = Column("Image"), LargeImage = Column("LargeImage"), Command = Column("Command"),
                    UIEvent = Column("UIEvent"), Path = Column("Path"), ShortCut = Column("ShortCut")
                };
            }).ToList();
        }

        /// <summary>
        /// The item's command, made through the container; a JSON command also sets the item's text
        /// and tooltip. Null for an unknown command.
        /// </summary>
        public ICommand CreateCommand()
        {
            ICommand command;
            if (Command.TrimStart().StartsWith("{"))
            {
                var uiCommand = GoujianwuUICommandFactory.Factory.CreateCommand(Command);
                command = uiCommand?.CreateCommand();
                Text = uiCommand?.Title ?? Text;
                ToolTip = uiCommand?.ToolTip ?? ToolTip;
            }
            else
            {
                var type = typeof(RibbonConfig).Assembly.GetType($"{typeof(Commands.GoujianwuButtonCommand).Namespace}.{Command}");
                command = type == null ? null : Container.Default.Create(type) as ICommand;
            }
            if (command is IAnalyzeSource source)
            {
                source.UIEvent = UIEvent;
                source.Path = Path;
            }
            return command;
        }

        private static List<string> Split(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < line.Length; i++)
            {
                var c = line[i];
                if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    field.Append(line[++i]);
                else if (c == '"')
                    quoted = !quoted;
                else if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString().Trim());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString().Trim());
            return fields;
        }
    }
}
