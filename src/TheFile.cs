/*
 * Keeps a static list of open log files keyed by name, ignoring case, with every access guarded by
 * one lock. Write finds the file or opens it, appends a line and flushes. Files live in a "Log"
 * folder under the application's base directory and are named by the UTC date and the logger name.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#endregion

namespace VallaLio.Seed.Logging.SimpleFile
{
    internal class TheFile : IDisposable
    {
        #region Fields

        private static readonly object LockObject = new object();

        private static readonly IList<TheFile> Files = new List<TheFile>();

        private StreamWriter logWriter = null;

        private FileStream logStream = null;
        #endregion Fields

        #region Constructors

        private TheFile(string name)
        {
            this.Name = name;
            this.OpenFile(name);
        }

        #endregion Constructors

        #region Properties

        public string Name { get; }

        #endregion Properties

        #region Methods

        public static void Write(string name, string text)
        {
            lock (LockObject)
            {
                var file = Files.FirstOrDefault(r => r.Name.Equals(name, System.StringComparison.InvariantCultureIgnoreCase));
                if (file == null)
                {
                    // The constructor opens the stream and adds the file to Files, so the next
                    // write with this name finds it.
                    file = new TheFile(name);
                }

                file.logWriter.WriteLine(text ?? "");
                // Flushing after each line puts entries on disk without waiting for Dispose.
                file.logWriter.Flush();
            }
        }

        public static void Close(string name)
        {
            lock (LockObject)
            {
                // The next write with this name opens the file again.
                Files.FirstOrDefault(r => r.Name.Equals(name, System.StringComparison.InvariantCultureIgnoreCase))?.Dispose();
            }
        }

        public void Dispose()
        {
            lock (LockObject)
            {
                // Removing the file first means a later Write cannot find this closed writer; it
                // opens a new one instead.
                Files.Remove(this);
                logWriter?.Close();
                logStream?.Close();

                logWriter = null;
                logStream = null;
            }
        }

        private void OpenFile(string name)
        {
            // The lock is re-entrant, so taking it again while Write already holds it does not
            // block.
            lock (LockObject)
            {
                try
                {
                    var dir = AppDomain.CurrentDomain.BaseDirectory + "Log";
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    // Открытие существующего или создание нового файла
                    this.logStream = new FileStream(Path.Combine(dir, "Log-" + DateTime.UtcNow.ToString("yyyy-MM-dd") + "-" + name + ".txt"), FileMode.Append, FileAccess.Write);
                    // The date is taken when the file opens, so a file kept open past UTC midnight
                    // keeps the earlier day's name.
                    logWriter = new StreamWriter(logStream);
                }
                catch
                {
                    logWriter = null;
                    logStream = null;
                    // A failed open is not added to Files, so the next write with this name tries
                    // to open the file again.
                    throw;
                }

                Files.Add(this);
            }
        }

        #endregion Methods
    }
}
