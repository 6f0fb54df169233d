// Stand-in notification center: hosts NotificationCenterService at the localhost URL given as the
// first argument until the process is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using Advise.NotificationCenterServiceReference;

namespace NotificationCenter
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = new ServiceHost(typeof(NotificationCenterService), new Uri(args[0]));
            host.AddServiceEndpoint(typeof(INotificationCenter), new BasicHttpBinding(), "");
            host.Open();
            Console.WriteLine("Notification center listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
