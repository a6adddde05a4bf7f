using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Tests.TalriTia
{
    /// <summary>
    /// Takes the place of the default trace listener while a test runs, so a failing debug assertion is recorded
    /// instead of ending the process.
    /// </summary>
    public sealed class FailureRecorder : TraceListener
    {
        private readonly TraceListener[] saved;

        public FailureRecorder()
        {
            this.saved = new TraceListener[Trace.Listeners.Count];
            Trace.Listeners.CopyTo(this.saved, 0);
            Trace.Listeners.Clear();
            Trace.Listeners.Add(this);
        }

        public List<string> Failures { get; } = new List<string>();

        public override void Fail(string message, string detailMessage)
        {
            this.Failures.Add(string.IsNullOrEmpty(detailMessage) ? message : message + " " + detailMessage);
        }

        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Clear();
            Trace.Listeners.AddRange(this.saved);
            base.Dispose(disposing);
        }
    }
}
