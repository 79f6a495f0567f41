/*
 * Contract for a factory that hands out an ILogger per name.
 */
namespace VallaLio.Seed.Logging
{
    public interface ILoggerProvider
    {
        #region Methods

        ILogger Create(string loggerName);

        #endregion Methods
    }
}
