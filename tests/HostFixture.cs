/*
 * Starts the add-in once on the host over a new temporary folder whose content subfolder the host
 * serves, and opens a first document. It also gives tests helpers: the log added since start,
 * shell scripts that record how they were run, a type's display name and a wait for a file.
 */
using System;
using System.IO;
using Braletor.Goujianwu.Stubs;
using Xunit;

namespace Braletor.Goujianwu.Revit.Plugin.Tests
{
    /// <summary>The add-in started once on the stand-in host, with a document open.</summary>
    public class HostFixture
    {
        public HostFixture()
        {
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "goujianwu-tests-" + Guid.NewGuid())).FullName;
            Directory.CreateDirectory(Path.Combine(Folder, "content"));
            // This is the log's length before start, so Log reads only what this run appended; it
            // is 0 when no log exists yet.
            LogStart = File.Exists(Tools.Logger.Log.FilePath) ? new FileInfo(Tools.Logger.Log.FilePath).Length : 0;
            Host = Host.Start(Path.Combine(Folder, "content"));
            Host.UIApp.OpenAndActivateDocument("Project1.rvt");
        }

        public Host Host { get; }
        public string Folder { get; }
        public long LogStart { get; }

        /// <summary>What the add-in logged since the host started.</summary>
        public string Log()
        {
            // ReadWrite sharing lets the file be read while the logger still holds it open for
            // writing.
            using (var stream = new FileStream(Tools.Logger.Log.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                stream.Seek(LogStart, SeekOrigin.Begin);
                return reader.ReadToEnd();
            }
        }

        /// <summary>Writes a script that records its path and arguments to the returned file.</summary>
        public string Script(string path, string record = null)
        {
            record = record ?? path + ".args";
            // The old record is deleted first, so WaitFor only sees calls made after this one.
            File.Delete(record);
            File.WriteAllText(path, $"#!/bin/sh\necho \"$0 $@\" >> '{record}'\n");
            System.Diagnostics.Process.Start("chmod", $"+x '{path}'").WaitForExit();
            return record;
        }

        /// <summary>A family type as "Family Type", null for none.</summary>
        public static string Name(Autodesk.Revit.DB.FamilySymbol symbol) => symbol == null ? null : $"{symbol.Family.Name} {symbol.Name}";

        public static string WaitFor(string file)
        {
            // Polls up to 100 times at 50 ms, about five seconds, then waits another 50 ms so that
            // a writer can finish. Gives null if the file never appears.
            for (var i = 0; i < 100 && !File.Exists(file); i++)
                System.Threading.Thread.Sleep(50);
            System.Threading.Thread.Sleep(50);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
