/*
 * Creates a logger named Example through the file provider and writes one entry per level, one
 * with extra data and one from an exception. It then times a 250 ms process and prints the folder
 * the entries went to.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using VallaLio.Seed.Logging;
using VallaLio.Seed.Logging.SimpleFile;

#endregion

ILoggerProvider provider = new SimpleFileLoggerProvider();
ILogger logger = provider.Create("Example");

logger.Verbose("Verbose entry");
logger.Info("Info entry");
logger.Warning("Warning entry");
logger.Error("Error entry");
logger.Critical("Critical entry");
logger.Info("Order placed", new Dictionary<string, string> { ["order"] = "42" });
logger.Error(new InvalidOperationException("Something went wrong"));

LogProcess process = logger.BeginProcess("Import");
Thread.Sleep(250);
logger.EndProcess(process);

Console.WriteLine("Entries written to " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"));
