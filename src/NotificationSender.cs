using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Advise.NotificationCenterServiceReference;
using ProjectBase.Logging.LoggerHelper;
using ProjectBase.Tools.Logging.Wrapper;

namespace XsquarePublication
{
    /// <summary>
    /// Class dedicated to sending notification to NotificationCenter
    /// </summary>
    public class NotificationSender : INotificationSender, IDisposable
    {
        /// <summary>
        /// Notification Center Helper
        /// </summary>
        private INotificationCenter _notificationCenter;

        /// <summary>
        /// Object Locker
        /// </summary>
        private readonly object _lockOnMe = new object();

        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(NotificationSender));

        /// <summary>
        /// The list of notifications to send
        /// </summary>
        private readonly BlockingCollection<Notification> _notifs;

        /// <summary>
        /// The task that sends the blocking collection items
        /// </summary>
        private readonly Task _task;

        /// <summary>
        /// The means to manage the task lifecycle
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Count of notifications sent and not yet posted
        /// </summary>
        private int _pending;

        /// <summary>
        /// Ctor By Default
        /// </summary>
        public NotificationSender()
        {
            _notifs = new BlockingCollection<Notification>();
            RecommendedFrequency = 7;
            _cancellationTokenSource = new CancellationTokenSource();
            // The task starts here, so notifications sent before Configure wait in the queue.
            _task = CreateSendingTask();
        }

        /// <summary>
        /// XSquare recommend a send stuff at least every seven seconds
        /// </summary>
        public int RecommendedFrequency { get; set; }

        /// <summary>
        /// Configure the NotificationCenter instance
        /// </summary>
        /// <param name="notificationCenter">NotificationCenter instance</param>
        public void Configure(INotificationCenter notificationCenter)
        {
            lock (_lockOnMe)
                _notificationCenter = notificationCenter;
        }

        /// <summary>
        /// Configure the NotificationCenter Url
        /// </summary>
        /// <param name="notificationCenter">NotficitionCenter URI</param>
        public void Configure(Uri notificationCenter)
        {
            lock (_lockOnMe)
                _notificationCenter = new NotificationCenterClient("notificationCenterEndpoint", new System.ServiceModel.EndpointAddress(notificationCenter));
        }

        /// <summary>
        /// Send Notification To NotificationCenter
        /// </summary>
        /// <param name="notif">Notification</param>
        public void Send(Notification notif)
        {
            Interlocked.Increment(ref _pending);
            _notifs.Add(notif);
        }

        /// <summary>
        /// Wait until all notification were sent before performing final stuffs
        /// </summary>
        public void Flush()
        {
            while (Volatile.Read(ref _pending) != 0)
                Thread.Sleep(100);
        }

        /// <summary>
        /// Create task that sends queued notifications
        /// </summary>
        private Task CreateSendingTask()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Each pass first waits up to 100 ms on the cancellation handle, so at most
                    // about ten notifications are taken per second.
                    while (true)
                    {
                        // First check if should exit the loop
                        if (_cancellationTokenSource.Token.WaitHandle.WaitOne(100))
                        {
                            break;
                        }

                        // Try to send notification
                        Notification notif;
                        // With a cancelled token, TryTake throws OperationCanceledException, which
                        // ends the loop through the catch below.
                        if (_notifs.TryTake(out notif, 100, _cancellationTokenSource.Token))
                        {
                            if (Log.IsDebugEnabled)
                                Log.LogDebug("Sending : " + notif);

                            // Retries the same notification every 500 ms until it is posted or
                            // cancellation is requested; on cancellation it has already been taken
                            // and is not requeued.
                            while (!SendNotification(notif) && !_cancellationTokenSource.Token.IsCancellationRequested)
                            {
                                _cancellationTokenSource.Token.WaitHandle.WaitOne(500);
                            }
                            Interlocked.Decrement(ref _pending);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.LogWarn(ex.Message);
                }
            }, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Send xsquare data to NotificationCenter
        /// </summary>
        /// <param name="notif">Notification</param>
        private bool SendNotification(Notification notif)
        {
            // Without a configured center this returns false, so the loop above keeps retrying the
            // taken notification until Configure is called.
            if (_notificationCenter == null)
            {
                Log.LogError("Missing notification center configuration");
                return false;
            }

            try
            {
                // Holding the lock keeps Configure from replacing the client while a post is in
                // progress.
                lock (_lockOnMe)
                    _notificationCenter.PostNotificationV2("XTA_Jobs_Monitoring", notif.JobId.ToString(), Environment.MachineName, notif.ToEntryArray());

                Log.LogInfoFormat("Notification {0} for job {1} sent", notif.Status, notif.JobId);
            }
            catch (Exception ex)
            {
                Log.LogError(ex.ToString());
                return false;
            }

            return true;
        }

        #region Disposable Support
        /// <summary>
        /// Simple dispose stuff
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposer..
        /// </summary>
        /// <param name="isDisposing"></param>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // Cancelling first makes the sending loop and any retry wait return.
                _cancellationTokenSource.Cancel();
                // The task still uses the token source and the collection, so it must finish
                // before they are disposed.
                _task.Wait();
                _cancellationTokenSource.Dispose();
                _notifs.Dispose();
                _task.Dispose();
            }
        }
        #endregion
    }
}
