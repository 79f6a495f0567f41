/*
 * Hands out one SimpleFileLogger per name, matched ignoring case. The loggers are cached in a
 * static bag that all provider instances share.
 */
#region

using System.Collections.Concurrent;
using System.Linq;

#endregion

namespace VallaLio.Seed.Logging.SimpleFile
{
    public class SimpleFileLoggerProvider : ILoggerProvider
    {
        #region Fields

        private static readonly object SyncRoot = new object();
        private static ConcurrentBag<SimpleFileLogger> loggers = new ConcurrentBag<SimpleFileLogger>();

        #endregion Fields

        #region Methods

        public ILogger Create(string loggerName)
        {
            return GetOrAdd(loggerName);
        }

        private static ILogger GetOrAdd(string loggerName)
        {
            // The lock makes the look-up and the add one step, so two threads asking for the same
            // new name get the same logger.
            lock (SyncRoot)
            {
                var result = loggers.FirstOrDefault(r => r.GetName().Equals(loggerName, System.StringComparison.InvariantCultureIgnoreCase));
                if (result == null)
                {
                    // A null or blank name produces a GUID-named logger that later look-ups do not
                    // match, so each such call adds another logger.
                    result = new SimpleFileLogger(loggerName);
                    loggers.Add(result);
                }

                return result;
            }
        }
        #endregion Methods
    }
}
