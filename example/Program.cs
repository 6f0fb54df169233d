// The library's example caller: announces the agent, sends the notifications of one job to the
// notification center whose URI is the first argument, then withdraws the announcement.
using System;
using System.Reflection;
using Advise.JobNotification;
using log4net;
using log4net.Config;
using XsquarePublication;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Sets up log4net's console output for the entry assembly's repository, so the
            // library's log messages, such as the fatal one the tests expect for an over-long TXT
            // string, show up.
            BasicConfigurator.Configure(LogManager.GetRepository(Assembly.GetEntryAssembly()));

            // At the end both are disposed in reverse order: the sender first, then the manager,
            // which the tests show withdraws a published announcement.
            using (var bonjour = new BonjourManager())
            using (var sender = new NotificationSender())
            {
                bonjour.SetApplicationIds("4f2a.91c0", "7d13.e5b8");
                bonjour.SetEndPoints("http://localhost:8080/jobs", "http://localhost:8080/config", 8080);
                bonjour.SetXsquareHost("localhost");
                // The tests expect a future date to be published as xsecure_license_validity in
                // yyyy-MM-dd form, null to give an empty value, and a past date to drop the key.
                bonjour.Publish(DateTime.Today.AddYears(1));

                // args[0] must be present and an absolute URI, or this throws before anything is
                // sent.
                sender.Configure(new Uri(args[0]));
                var notification = new Notification(1001, EState.PENDING);
                notification.SetSourceValue(EJobKey.JOB_NAME, "nightly-transfer");
                notification.SetFirstDestValue(EJobTargetKey.targetXNUM_host, "archive-host");
                sender.Send(notification);
                foreach (var state in new[] { EState.RUNNING, EState.COMPLETED })
                {
                    var next = new Notification(1001, state);
                    // ReadFrom keeps the RUNNING or COMPLETED state and adds what the previous
                    // notification held (JOB_NAME, target host), so all three carry them.
                    next.ReadFrom(notification);
                    sender.Send(next);
                    notification = next;
                }
                sender.Flush();
            }
        }
    }
}
