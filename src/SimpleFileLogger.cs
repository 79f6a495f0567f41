/*
 * Turns each log call into one line of pipe-separated fields: the UTC time, the level padded to
 * 12, the managed thread id padded to 3, and a body that depends on the level. When a data
 * dictionary is given, a second line holds it as JSON. The finished text goes to TheFile under the
 * logger's name. BeginProcess and EndProcess write Start and Stop entries around a LogProcess.
 * EndProcess stamps EndOn before writing, so the Stop line shows that time.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Newtonsoft.Json;

#endregion

namespace VallaLio.Seed.Logging.SimpleFile
{
    public class SimpleFileLogger : ILogger, IDisposable
    {
        #region Fields

        private readonly string name;

        #endregion Fields

        #region Constructors

        public SimpleFileLogger()
        {
            // The default name is the entry assembly's name plus a 32-hex-digit GUID with no
            // dashes ("N" format), so each such instance writes to a file of its own.
            this.name = Assembly.GetEntryAssembly().GetName().Name + "-" + Guid.NewGuid().ToString("N");
        }

        public SimpleFileLogger(string loggerName)
        {
            // A null or blank name is replaced by a new GUID in its dashed form, so two unnamed
            // loggers do not share a file.
            this.name = string.IsNullOrWhiteSpace(loggerName) ? Guid.NewGuid().ToString() : loggerName;
        }

        #endregion Constructors

        #region Methods

        public void Critical(string message, IDictionary<string, string> data = null)
        {
            LogWrite(TraceEventType.Critical, text: message, data: data);
        }

        public LogProcess BeginProcess(string name, IDictionary<string, string> args = null, LogProcess parent = null)
        {
            LogProcess result = new LogProcess(name, args, parent);
            // The args are passed as data, so they appear as a JSON line under the Start entry.
            LogWrite(TraceEventType.Start, text: null, process: result, data: args);
            return result;
        }

        public LogProcess BeginProcess(MethodBase method, IDictionary<string, string> args = null, LogProcess parent = null)
        {
            LogProcess result = new LogProcess(method, args, parent);
            LogWrite(TraceEventType.Start, text: null, process: result, data: args);
            return result;
        }

        /// <summary>
        /// Closes this name's file; a later entry with the name opens it again.
        /// </summary>
        public void Dispose()
        {
            TheFile.Close(name);
        }

        public void EndProcess(LogProcess process, IDictionary<string, string> data = null)
        {
            // EndOn is set before the write, so the Stop entry's E field shows this time rather
            // than the fallback to the current time.
            process.EndOn = DateTimeOffset.UtcNow;
            LogWrite(TraceEventType.Stop, text: null, process: process, data: data);
        }

        public void Error(Exception ex, IDictionary<string, string> data = null)
        {
            // Only the message and the short type name are written, e.g. "Value cannot be null
            // (ArgumentNullException)"; the stack trace and inner exceptions are not.
            LogWrite(TraceEventType.Error, text: ex.Message + " (" + ex.GetType().Name + ")", data: data);
        }

        public void Error(string message, IDictionary<string, string> data = null)
        {
            LogWrite(TraceEventType.Error, text: message, data: data);
        }

        /// <summary>
        /// Просто добавление информации в лог.
        /// </summary>
        /// <param name="message">Текст информации</param>
        public void Info(string message, IDictionary<string, string> data = null)
        {
            LogWrite(TraceEventType.Information, text: message, data: data);
        }

        public void Warning(string message, IDictionary<string, string> data = null)
        {
            LogWrite(TraceEventType.Warning, text: message, data: data);
        }

        public string GetName()
        {
            return name;
        }

        public void Verbose(string message, IDictionary<string, string> data = null)
        {
            LogWrite(TraceEventType.Verbose, text: message, data: data);
        }

        private void LogWrite(TraceEventType level, string text, LogProcess process = null, IDictionary<string, string> data = null)
        {
            // UTC, like a process's BeginOn and EndOn; all are printed with the "s" format, which
            // drops the offset.
            DateTimeOffset now = DateTimeOffset.UtcNow;
            string body;
            switch (level)
            {
                case TraceEventType.Start:
                    // With a process, the name is right-padded with '>' to 32 characters and
                    // followed by the process Id; names longer than 32 are not cut.
                    body = process != null ? string.Format("{0}|{1}|", process.Name.PadRight(32, '>'), process.Id) : text.PadRight(256) + "|";
                    break;
                case TraceEventType.Stop:
                    // With a process, the name is left-padded with '<' to 32 characters. The begin
                    // and end times follow in "s" format, then Lap divided by 1000 with an "s"
                    // suffix, padded to 8. In a culture that uses '.', Lap 1234 gives " 01.234s",
                    // because "0,0" keeps at least two integer digits.
                    body = process != null ? string.Format("{0}|{1}|B:{2}|E:{3}|L:{4}|", process.Name.PadLeft(32, '<'), process.Id, process.BeginOn.ToString("s"), (process.EndOn ?? now).ToString("s"), (process.Lap / 1000.0d).ToString("0,0.000s").PadLeft(8)) : text.PadRight(256) + "|";
                    break;
                default:
                    // Text is padded to 256 chars so the trailing "|" lines up; a null message
                    // is written as empty text.
                    body = (text ?? "").PadRight(256) + "|";
                    break;
            }
            // The thread id is padded to 3, so ids below 1000 keep the columns lined up.
            var logMsg = now.ToString("s") + "|" + level.ToString().PadRight(12) + "|" + Environment.CurrentManagedThreadId.ToString().PadLeft(3) + "|" + body;
            if (data != null)
            {
                // A data dictionary makes the entry span two lines.
                logMsg += "\n" + JsonConvert.SerializeObject(data);
            }
            // Loggers whose names match ignoring case write to the same file.
            TheFile.Write(name, logMsg);
        }
        #endregion Methods
    }
}
