// Stand-in for the Microsoft.Samples.AppUpdater component, which no registry serves: a small working
// replacement with only what Scheduler uses. The poller calls CheckForUpdates on a Windows Forms timer (the
// UI thread), first after InitialPollInterval, then every PollInterval seconds; DownloadUpdate fetches
// UpdateUrl into the folder "Update" beside the program, retrying as set, and raises OnUpdateComplete on the
// thread that called it.
namespace Microsoft.Samples.AppUpdater
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Threading;

    public class UpdateCompleteEventArgs : EventArgs
    {
        public UpdateCompleteEventArgs(bool updateSucceeded)
        {
            this.UpdateSucceeded = updateSucceeded;
        }

        public bool UpdateSucceeded { get; private set; }
    }

    public class ServerPoller
    {
        public int InitialPollInterval { get; set; }

        public int PollInterval { get; set; }
    }

    public class AppDownloader
    {
        public int DownloadRetryAttempts { get; set; }

        public int SecondsBetweenDownloadRetry { get; set; }
    }

    public class AppUpdater : Component, ISupportInitialize
    {
        public delegate bool CheckForUpdateEventHandler(object sender, EventArgs e);

        public delegate void UpdateDetectedEventHandler(object sender, EventArgs e);

        public delegate void UpdateCompleteEventHandler(object sender, UpdateCompleteEventArgs e);

        public event CheckForUpdateEventHandler OnCheckForUpdate;

        public event UpdateDetectedEventHandler OnUpdateDetected;

        public event UpdateCompleteEventHandler OnUpdateComplete;

        private readonly System.Windows.Forms.Timer pollTimer = new System.Windows.Forms.Timer();

        public AppUpdater(IContainer container)
        {
            container.Add(this);
            this.Poller = new ServerPoller();
            this.Downloader = new AppDownloader();
            this.pollTimer.Tick += delegate
            {
                this.pollTimer.Interval = Math.Max(1, this.Poller.PollInterval) * 1000;
                this.CheckForUpdates();
            };
        }

        public string UpdateUrl { get; set; }

        public ServerPoller Poller { get; private set; }

        public AppDownloader Downloader { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            this.pollTimer.Interval = Math.Max(1, this.Poller.InitialPollInterval) * 1000;
            this.pollTimer.Start();
        }

        public void CheckForUpdates()
        {
            try
            {
                if (this.OnCheckForUpdate != null && this.OnCheckForUpdate(this, EventArgs.Empty) && this.OnUpdateDetected != null)
                {
                    this.OnUpdateDetected(this, EventArgs.Empty);
                }
            }
            catch
            {
                // A service that can't be reached is asked again at the next poll.
            }
        }

        public void DownloadUpdate()
        {
            SynchronizationContext caller = SynchronizationContext.Current ?? new SynchronizationContext();
            string url = this.UpdateUrl;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update");
            ThreadPool.QueueUserWorkItem(delegate
            {
                bool succeeded = false;
                for (int attempt = 0; !succeeded && attempt <= this.Downloader.DownloadRetryAttempts; attempt++)
                {
                    if (attempt > 0)
                    {
                        Thread.Sleep(this.Downloader.SecondsBetweenDownloadRetry * 1000);
                    }
                    try
                    {
                        Directory.CreateDirectory(folder);
                        using (WebClient client = new WebClient())
                        {
                            client.DownloadFile(url, Path.Combine(folder, Path.GetFileName(new Uri(url).LocalPath)));
                        }
                        succeeded = true;
                    }
                    catch
                    {
                    }
                }
                caller.Post(delegate
                {
                    if (this.OnUpdateComplete != null)
                    {
                        this.OnUpdateComplete(this, new UpdateCompleteEventArgs(succeeded));
                    }
                }, null);
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.pollTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
