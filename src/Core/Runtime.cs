/*
 * The product's runtime: objects that the container fills when they are made, the app version,
 * the folders it is installed in and the runtime folder that files are copied to.
 */
using System.IO;
using System.Reflection;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.OS;

namespace Braletor.Goujianwu.Core
{
    public class RuntimeObject : LogObject
    {
        protected RuntimeObject()
        {
            Container.Default.Inject(this);
        }
    }

    public static class Runtime
    {
        public static string GetAppVersion() => typeof(Runtime).Assembly.GetName().Version.ToString();

        /// <summary>Copies the file into the runtime folder and returns the copy's path.</summary>
        public static string CopyFileToRuntimeFolder(string path, bool overwrite)
        {
            Directory.CreateDirectory(SystemFolders.RuntimeFolder);
            var target = Path.Combine(SystemFolders.RuntimeFolder, Path.GetFileName(path));
            if (overwrite || !File.Exists(target) || File.GetLastWriteTimeUtc(path) > File.GetLastWriteTimeUtc(target))
                File.Copy(path, target, true);
            return target;
        }
    }

    public static class Folders
    {
        public class ProgramFolder
        {
            public static ProgramFolder Default { get; } =
                new ProgramFolder(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            private ProgramFolder(string path)
            {
                Path = path;
            }

            public string Path { get; }

            /// <summary>The updater that the upgrade command starts.</summary>
            public string Upgrade => System.IO.Path.Combine(Path, "Upgrade.exe");
        }
    }
}
