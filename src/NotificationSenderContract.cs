/*
 * Abstract INotificationSender base that stores RecommendedFrequency; both Configure and Send
 * throw NotImplementedException whenever called.
 */
using System;

namespace XsquarePublication
{
    abstract class NotificationSenderContract : INotificationSender
    {
        #region INotificationSender Members

        public int RecommendedFrequency { get; set; }

        public void Configure(Uri notificationCenter)
        {
            throw new NotImplementedException();
        }

        public void Send(Notification notif)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
