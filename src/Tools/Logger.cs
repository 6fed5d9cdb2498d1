/*
 * Logging: each LogObject writes Debug, Info and Error lines, tagged with its class, to the log
 * file in the runtime folder. The Error extension lets any object log an exception the same way.
 */
using System;
using System.IO;
using Braletor.Goujianwu.Tools.OS;

namespace Braletor.Goujianwu.Tools.Logger
{
    public class Log
    {
        private static readonly object FileLock = new object();

        public Log(string source)
        {
            Source = source;
        }

        public static string FilePath => Path.Combine(SystemFolders.RuntimeFolder, "Goujianwu.log");

        public string Source { get; }

        public void Debug(string message) => Write("DEBUG", message);

        public void Info(string message) => Write("INFO", message);

        public void Error(string message) => Write("ERROR", message);

        public void Error(Exception e) => Write("ERROR", e?.ToString());

        private void Write(string level, string message)
        {
            try
            {
                lock (FileLock)
                {
                    Directory.CreateDirectory(SystemFolders.RuntimeFolder);
                    File.AppendAllText(FilePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {Source}: {message}{Environment.NewLine}");
                }
            }
            catch (IOException)
            {
                // A log that cannot be written must not break the caller.
            }
        }
    }

    public class LogObject
    {
        private Log _logger;

        protected Log Logger => _logger ?? (_logger = new Log(GetType().Name));

        protected void Debug(string message) => Logger.Debug(message);

        protected void Info(string message) => Logger.Info(message);

        protected void Error(string message) => Logger.Error(message);

        protected void Error(Exception e) => Logger.Error(e);
    }
}
