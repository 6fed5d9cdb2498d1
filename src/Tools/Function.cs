/*
 * Runs a named piece of work with the checks its caller asks for: Monitor logs its start, end and
 * time, Try (or QuickInitialize, which also sets the logger) logs a failing body instead of
 * throwing, and NotNull skips the body when an object it needs is null.
 */
using System;
using System.Diagnostics;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Tools.Function
{
    public class Function
    {
        private Function(string name)
        {
            Name = name;
            Logger = new Log(name);
        }

        private string Name { get; }
        private Log Logger { get; set; }
        private bool Monitored { get; set; }
        private bool Caught { get; set; }
        private bool Skipped { get; set; }

        public static Function Create(string name) => new Function(name);

        public Function Monitor()
        {
            Monitored = true;
            return this;
        }

        public Function Try()
        {
            Caught = true;
            return this;
        }

        public Function NotNull(object obj)
        {
            if (obj == null)
            {
                Skipped = true;
                Logger.Error($"{Name} skipped: a required object is null");
            }
            return this;
        }

        public Function QuickInitialize(Log logger)
        {
            Logger = logger ?? Logger;
            return Try();
        }

        public void Run(Action action) => Run(() =>
        {
            action?.Invoke();
            return true;
        });

        /// <summary>The body's value, or default when it was skipped or failed.</summary>
        public T Run<T>(Func<T> func)
        {
            if (Skipped)
                return default(T);
            var watch = Stopwatch.StartNew();
            if (Monitored)
                Logger.Debug($"{Name} started");
            try
            {
                return func();
            }
            catch (Exception e) when (Caught)
            {
                Logger.Error($"{Name} failed\n{e}");
                return default(T);
            }
            finally
            {
                if (Monitored)
                    Logger.Debug($"{Name} ended in {watch.ElapsedMilliseconds} ms");
            }
        }
    }
}
