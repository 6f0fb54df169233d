using System;
using Advise.JobNotification;

namespace XsquarePublication
{
    /// <summary>
    /// Sends job notifications to a notification center configured by uri.
    /// </summary>
    public interface INotificationSender
    {
        /// <summary>
        /// Tells the library what is the cycle of send
        /// usually the cycle is a smooth divider to retry attempt cycles
        /// 
        /// Example : cycle 1 minute, every 3 times NotificationSender is called, it
        /// resend old notifications still in the buffer.
        /// </summary>
        int RecommendedFrequency { get; set; }

        /// <summary>
        /// Must be called before Send to set the notification center address.
        /// </summary>
        void Configure(Uri notificationCenter);

        void Send(Notification notif);
    }
}
