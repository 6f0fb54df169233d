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
            Open(new Uri(args[0]));
            Console.WriteLine("Notification center listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Open(Uri uri)
        {
            var host = new ServiceHost(typeof(NotificationCenterService), uri);
            host.AddServiceEndpoint(typeof(INotificationCenter), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }
    }
}
