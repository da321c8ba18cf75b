using System;
using System.ComponentModel;
using System.Threading;

namespace GalriVan
{
    /// <summary>A BackgroundWorker that remembers its start time, its thread while working, and when it has finished.</summary>
    public class BackgroundJob : BackgroundWorker
    {
        public object Tag { get; set; }
        public DateTime StartedUtc { get; private set; }
        /// <summary>The thread that ran DoWork; null before the start.</summary>
        public Thread WorkerThread { get; private set; }
        public bool IsDone { get; private set; }

        public void Start()
        {
            StartedUtc = DateTime.UtcNow;
            IsDone = false;
            RunWorkerAsync();
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            WorkerThread = Thread.CurrentThread;
            try { base.OnDoWork(e); }
            finally { IsDone = true; }
        }
    }
}
