/*
 * Declares the logging calls: one method per severity, each taking an optional string map of extra
 * data, plus an exception overload of Error and a Begin/End pair for timed work. BeginProcess
 * returns the LogProcess that EndProcess later takes back, and parent links it to an enclosing
 * process.
 */
#region

using System;
using System.Collections.Generic;
using System.Reflection;

#endregion

namespace VallaLio.Seed.Logging
{
    public interface ILogger
    {
        #region Methods

        void Critical(string message, IDictionary<string, string> data = null);

        LogProcess BeginProcess(string name, IDictionary<string, string> args = null, LogProcess parent = null);

        LogProcess BeginProcess(MethodBase method, IDictionary<string, string> args = null, LogProcess parent = null);

        void EndProcess(LogProcess process, IDictionary<string, string> data = null);

        void Error(Exception ex, IDictionary<string, string> data = null);

        void Error(string message, IDictionary<string, string> data = null);

        void Info(string message, IDictionary<string, string> data = null);

        void Warning(string message, IDictionary<string, string> data = null);

        void Verbose(string message, IDictionary<string, string> data = null);

        #endregion Methods
    }
}
