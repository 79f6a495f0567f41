/*
 * Checks the line format of SimpleFileLogger by writing through a provider and reading back the
 * day's file under Log in the base directory. Each test first deletes its own file so that line
 * indexes start at its writes, then splits lines on '|' and asserts the fields one by one. The
 * tests cover level lines, data lines, Start/Stop pairs and loggers shared per name.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

#endregion

namespace VallaLio.Seed.Logging.SimpleFile.Tests
{
    public class SimpleFileLoggerTests
    {
        #region Methods

        [Fact]
        public void EntryAtALevel()
        {
            DeleteLog("Level");
            ILogger logger = new SimpleFileLoggerProvider().Create("Level");
            logger.Info("Hello");
            logger.Error(new InvalidOperationException("Broken"));

            string[] lines = ReadLog("Level");
            string[] info = lines[0].Split('|');
            Assert.True(DateTime.TryParse(info[0], out _));
            Assert.Equal("Information ", info[1]);
            // The third field is expected to be exactly three characters wide.
            Assert.Equal(3, info[2].Length);
            Assert.Equal("Hello".PadRight(256), info[3]);
            // With no data, the fifth field is still present but empty.
            Assert.Equal("", info[4]);
            // An exception is logged as its message followed by its type name in parentheses,
            // padded to the same 256 columns.
            Assert.Equal("Broken (InvalidOperationException)".PadRight(256), lines[1].Split('|')[3]);
        }

        [Fact]
        public void DataStandsOnTheNextLine()
        {
            DeleteLog("Data");
            ILogger logger = new SimpleFileLoggerProvider().Create("Data");
            logger.Warning("With data", new Dictionary<string, string> { ["order"] = "42" });

            string[] lines = ReadLog("Data");
            Assert.StartsWith("Warning", lines[0].Split('|')[1]);
            // Data goes on its own line as a JSON object, with no '|' fields.
            Assert.Equal("{\"order\":\"42\"}", lines[1]);
        }

        [Fact]
        public void Process()
        {
            DeleteLog("Process");
            ILogger logger = new SimpleFileLoggerProvider().Create("Process");
            LogProcess process = logger.BeginProcess("Import");
            // A local zone other than UTC must not leak into the Stop line's E:.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            // TimeZoneInfo caches the local zone, so the cache is cleared for the new TZ to take
            // effect; the finally block restores it for later tests.
            TimeZoneInfo.ClearCachedData();
            try
            {
                logger.EndProcess(process);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }

            // The MethodBase overload names the process after the declaring type and method:
            // "SimpleFileLoggerTests.Process" is 29 characters, so three '>' pad it to 32.
            logger.EndProcess(logger.BeginProcess(MethodBase.GetCurrentMethod()));

            string[] lines = ReadLog("Process");
            string[] start = lines[0].Split('|');
            string[] stop = lines[1].Split('|');
            Assert.Equal("Start       ", start[1]);
            // Start pads the name on the right with '>' and Stop pads it on the left with '<'; for
            // example, "Import" gets 26 of each.
            Assert.Equal("Import".PadRight(32, '>'), start[3]);
            Assert.Equal(process.Id.ToString(), start[4]);
            Assert.Equal("Stop        ", stop[1]);
            Assert.Equal("Import".PadLeft(32, '<'), stop[3]);
            Assert.Equal(process.Id.ToString(), stop[4]);
            Assert.StartsWith("B:", stop[5]);
            Assert.StartsWith("E:", stop[6]);
            // This check fails if E: is shifted by the Tokyo offset while the line's stamp is not.
            TimeSpan endToStamp = DateTime.Parse(stop[6].Substring(2)) - DateTime.Parse(stop[0]);
            Assert.True(Math.Abs(endToStamp.TotalSeconds) <= 1, stop[6] + " is not the line's stamp " + stop[0]);
            // The lap is in seconds with two integer digits and three decimals, after one or more
            // spaces.
            Assert.Matches(@"^L: +\d\d\.\d{3}s$", stop[7]);
            Assert.Equal("SimpleFileLoggerTests.Process".PadRight(32, '>'), lines[2].Split('|')[3]);
        }

        [Fact]
        public void ProviderSharesALoggerPerName()
        {
            DeleteLog("Orders");
            var provider = new SimpleFileLoggerProvider();
            ILogger upper = provider.Create("Orders");
            // This comes from a second provider and uses a different case, yet the same instance
            // is returned.
            ILogger lower = new SimpleFileLoggerProvider().Create("orders");
            Assert.Same(upper, lower);
            // Blank names are not shared: each call gives a new logger.
            Assert.NotSame(provider.Create(" "), provider.Create(" "));

            upper.Info("First");
            lower.Info("Second");
            // Both loggers append to one file.
            Assert.Equal(2, ReadLog("Orders").Length);

            // Disposing a blank-named logger lets go of its file, so nothing else holds it open.
            var blank = (SimpleFileLogger)provider.Create(" ");
            blank.Info("Once");
            blank.Dispose();
            // FileShare.None throws if any handle on the file is still open, so this open is the
            // assertion.
            new FileStream(LogPath(blank.GetName()), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(LogPath(blank.GetName()));
        }

        private static void DeleteLog(string name)
        {
            if (File.Exists(LogPath(name)))
            {
                File.Delete(LogPath(name));
            }
        }

        private static string LogPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "Log-" + DateTime.UtcNow.ToString("yyyy-MM-dd") + "-" + name + ".txt");
        }

        private static string[] ReadLog(string name)
        {
            // FileShare.ReadWrite lets the test read while a logger may still hold the file open
            // for writing.
            using (var stream = new FileStream(LogPath(name), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                // Trimming the final newline keeps Split from returning an empty last entry.
                return reader.ReadToEnd().TrimEnd('\n').Split('\n');
            }
        }

        #endregion Methods
    }
}
