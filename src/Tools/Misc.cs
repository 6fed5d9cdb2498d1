/*
 * Small shared helpers: MVVM bases, sequence and logging mixins, the system folders and file
 * names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.Tools.MVVM
{
    public interface IRaiseCanExecuteChanged
    {
        void RaiseCanExecuteChanged();
    }

    public class ObservableObject : LogObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace Braletor.Goujianwu.Tools.Mixins
{
    public static class ToolsMixin
    {
        /// <summary>Both sequences one after the other; a null one counts as empty.</summary>
        public static IEnumerable<T> Merge<T>(this IEnumerable<T> first, IEnumerable<T> second) =>
            (first ?? Enumerable.Empty<T>()).Concat(second ?? Enumerable.Empty<T>());

        public static void Error(this object source, Exception e) => new Log(source?.GetType().Name).Error(e);
    }
}

namespace Braletor.Goujianwu.Tools.OS
{
    public static class SystemFolders
    {
        /// <summary>The user's writable folder for logs and files copied at run time.</summary>
        public static string RuntimeFolder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Goujianwu", "Runtime");
    }
}

namespace Braletor.Goujianwu.Tools.Basic
{
    public class FileName
    {
        public FileName(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string NameWithoutExtension => Path.GetFileNameWithoutExtension(Name);

        public string Extension => Path.GetExtension(Name);
    }
}
