// Stand-in for the notification center server: a WCF service that writes each notification it
// receives to standard output.
using System;
using Advise.NotificationCenterServiceReference;
using torbetor.services.notification;

namespace NotificationCenter
{
    public class NotificationCenterService : INotificationCenter
    {
        public void PostNotificationV2(string topic, string jobId, string hostName, Entry[] entries)
        {
            Console.WriteLine("Notification " + topic + " job " + jobId + " from " + hostName);
            foreach (var entry in entries)
                Console.WriteLine("  " + entry.Key + "=" + entry.Value);
        }
    }
}
