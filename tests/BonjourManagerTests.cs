/*
 * Checks BonjourManager through what the Zeroconf Publisher it uses writes to the console. The
 * Publish helper configures a manager with fixed ids, endpoints and host, publishes, disposes it
 * and returns the captured text. The tests search that text for the service name, the TXT strings,
 * the licence validity and the withdrawal. One test puts a serial number in the registry, and
 * another keeps log4net events in memory.
 */
using System;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace XsquarePublication.Tests
{
    public class BonjourManagerTests
    {
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE, the key Registry.SerialNumber reads; creating and
        /// deleting it needs write access there.
        /// </summary>
        private const string AdviseKey = @"SOFTWARE\Advise";

        /// <summary>
        /// The manager is disposed inside the capture, so the returned text holds both the
        /// Published and the Unpublished lines.
        /// </summary>
        private static string Publish(DateTime? licenseValidity, string jobEndPoint = "http://agent:8080/jobs")
        {
            using (var output = new ConsoleOutput())
            {
                using (var manager = new BonjourManager())
                {
                    manager.SetApplicationIds("1.2.3", "4.5.6");
                    manager.SetEndPoints(jobEndPoint, "http://agent:8080/config", 8080);
                    manager.SetXsquareHost("xsquare-host");
                    manager.Publish(licenseValidity);
                }
                return output.Text;
            }
        }

        [Fact]
        public void PublishAnnouncesTheTxtRecord()
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(AdviseKey))
                key.SetValue("SerialNumber", "SN-0042");
            string text;
            try
            {
                text = Publish(null);
            }
            finally
            {
                // Runs even when Publish throws, so the serial number does not stay behind for the
                // other tests.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(AdviseKey);
            }

            // The Publisher joins name, a dot, the type and, for an empty domain, local.; the name
            // is FileTransferAgent followed by the first application id.
            Assert.Contains("Published FileTransferAgent1.2.3._torbetor-fta._tcp.local. on port 8080", text);
            // The dots of the ids are expected to be dropped: "1.2.3" becomes 123. Ending on
            // NewLine proves the value stops there and is not a prefix like 1234.
            Assert.Contains("  processor_uuid=123" + Environment.NewLine, text);
            Assert.Contains("  processor_session_uuid=456" + Environment.NewLine, text);
            Assert.Contains("  processor_serialnumber=SN-0042" + Environment.NewLine, text);
            Assert.Contains("  processor_name=FileTransferAgent" + Environment.NewLine, text);
            Assert.Contains("  jobs_soap_endpoint=http://agent:8080/jobs" + Environment.NewLine, text);
            Assert.Contains("  config_soap_endpoint=http://agent:8080/config" + Environment.NewLine, text);
            Assert.Contains("  xsquare_hostname=xsquare-host" + Environment.NewLine, text);
        }

        [Fact]
        public void LicenceValidityIsEmptyWhenUnknownDatedWhenValidAndAbsentWhenExpired()
        {
            // Three cases: null gives the key with an empty value, thirty days ahead gives that
            // date, and yesterday leaves the key out.
            Assert.Contains("  xsecure_license_validity=" + Environment.NewLine, Publish(null));
            var valid = DateTime.Now.AddDays(30);
            Assert.Contains("  xsecure_license_validity=" + valid.ToString("yyyy-MM-dd") + Environment.NewLine, Publish(valid));
            Assert.DoesNotContain("xsecure_license_validity", Publish(DateTime.Now.AddDays(-1)));
        }

        [Fact]
        public void AnOverLongTxtValueIsNotPublishedAndIsLoggedAsFatal()
        {
            var appender = new MemoryAppender();
            // Routes the log events of BonjourManager's assembly repository into memory so the
            // fatal message can be checked.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(BonjourManager).Assembly), appender);

            var text = Publish(null, "http://agent/" + new string('j', 300));

            Assert.DoesNotContain("Published", text);
            Assert.Contains(appender.GetEvents(), e => e.Level == Level.Fatal && e.RenderedMessage.Contains("TXT string over 255 bytes"));
        }

        [Fact]
        public void DisposeUnpublishesOnlyAPublishedManager()
        {
            Assert.Contains("Unpublished FileTransferAgent1.2.3._torbetor-fta._tcp.local.", Publish(null));

            using (var output = new ConsoleOutput())
            {
                // Never published, so disposing must write nothing.
                new BonjourManager().Dispose();
                Assert.Equal("", output.Text);
            }
        }
    }
}
