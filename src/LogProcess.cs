#region

using System;
using System.Collections.Generic;
using System.Reflection;

#endregion

namespace VallaLio.Seed.Logging
{
    /// <summary>
    /// A timed piece of work: its Id ties the Start line to the Stop line.
    /// </summary>
    public class LogProcess
    {
        #region Constructors

        public LogProcess(string name, IDictionary<string, string> args = null, LogProcess parent = null)
        {
            this.Name = name;
            this.Args = args;
            this.Parent = parent;
            this.Id = Guid.NewGuid();
            // UTC, like the stamp of each line.
            this.BeginOn = DateTimeOffset.UtcNow;
        }

        public LogProcess(MethodBase method, IDictionary<string, string> args = null, LogProcess parent = null)
            : this(method.DeclaringType.Name + "." + method.Name, args, parent)
        {
        }

        #endregion Constructors

        #region Properties

        public IDictionary<string, string> Args { get; }

        public DateTimeOffset BeginOn { get; }

        public DateTimeOffset? EndOn { get; set; }

        public Guid Id { get; }

        /// <summary>
        /// Milliseconds from BeginOn to EndOn, or to now while the process runs.
        /// </summary>
        public double Lap => ((this.EndOn ?? DateTimeOffset.UtcNow) - this.BeginOn).TotalMilliseconds;

        public string Name { get; }

        public LogProcess Parent { get; }

        #endregion Properties
    }
}
