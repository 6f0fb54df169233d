/*
 * Runs NotificationSender against the notification center host that NotificationCenter.Program
 * opens, which prints each posted notification. Send does not wait for delivery, so the tests poll
 * the captured console with WaitFor.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Advise.JobNotification;
using NotificationCenter;
using Xunit;

namespace XsquarePublication.Tests
{
    public class NotificationSenderTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free loopback port. The listener stops at once so the
        /// service host can bind that port.
        /// </summary>
        private static Uri FreeLocalUri()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new Uri("http://localhost:" + port + "/NotificationCenter");
        }

        private static Notification RunningJob()
        {
            var notification = new Notification(42, EState.RUNNING);
            notification.SetFirstDestValue(EJobTargetKey.targetXNUM_host, "dest-host");
            return notification;
        }

        [Fact]
        public void PostsTheNotificationToTheCenter()
        {
            var uri = FreeLocalUri();
            using (var output = new ConsoleOutput())
            using (var host = Program.Open(uri))
            using (var sender = new NotificationSender())
            {
                sender.Configure(uri);
                sender.Send(RunningJob());

                // XNUM becomes the destination index, 0 for the first. The captured text is the
                // failure message, so a failure shows what did arrive.
                Assert.True(output.WaitFor("  target0_host=dest-host"), output.Text);
                // The topic is fixed, and the host name is this machine's name.
                Assert.Contains("Notification XTA_Jobs_Monitoring job 42 from " + Environment.MachineName, output.Text);
                Assert.Contains("  notification_type=3", output.Text);
                Assert.Contains("  JOB_STATE=RUNNING", output.Text);
                Assert.Contains("  JOB_ID=42", output.Text);
            }
        }

        [Fact]
        public void RetriesUntilTheCenterIsConfiguredAndReachable()
        {
            var uri = FreeLocalUri();
            using (var output = new ConsoleOutput())
            using (var sender = new NotificationSender())
            {
                // Sent before any URI is set, then configured to a port where nothing listens yet.
                // A second later nothing has arrived, and delivery happens only once the host
                // opens.
                sender.Send(RunningJob());
                Thread.Sleep(1000);
                sender.Configure(uri);
                Thread.Sleep(1000);
                Assert.DoesNotContain("Notification XTA_Jobs_Monitoring", output.Text);

                using (Program.Open(uri))
                    Assert.True(output.WaitFor("Notification XTA_Jobs_Monitoring job 42"), output.Text);
            }
        }
    }
}
