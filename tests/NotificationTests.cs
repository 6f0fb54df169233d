/*
 * Tests Notification on its own, without a network. They check the entry array it builds for
 * sending, how ReadFrom merges an older notification, and what a lookup of an unset key does.
 */
using System.Collections.Generic;
using System.Linq;
using Advise.JobNotification;
using Xunit;

namespace XsquarePublication.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void ComposesTheJobNotification()
        {
            var notification = new Notification(42, EState.RUNNING);
            notification.SetSourceValue(EJobKey.JOB_NAME, "daily");
            notification.SetFirstDestValue(EJobTargetKey.targetXNUM_host, "dest-host");

            Assert.Equal(EState.RUNNING, notification.Status);
            Assert.Equal(42, notification.JobId);
            Assert.Equal("dest-host", notification.GetFirstDestValue(EJobTargetKey.targetXNUM_host));
            // Expected: JOB_STATE is the enum name, JOB_ID is the id as text, and targetXNUM_host
            // becomes target0_host. ToDictionary throws on a repeated key, so each key must appear
            // once, while entry order does not matter.
            Assert.Equal(new Dictionary<string, string>
            {
                { "notification_type", "3" },
                { "JOB_STATE", "RUNNING" },
                { "JOB_ID", "42" },
                { "JOB_NAME", "daily" },
                { "target0_host", "dest-host" }
            }, notification.ToEntryArray().ToDictionary(e => e.Key, e => e.Value));
        }

        [Fact]
        public void ReadFromKeepsExistingEntriesAndAddsMissingOnes()
        {
            var old = new Notification(42, EState.PENDING);
            old.SetSourceValue(EJobKey.JOB_NAME, "daily");
            var notification = new Notification(42, EState.COMPLETED);

            // The new notification's COMPLETED state is kept over the old PENDING, and JOB_NAME,
            // absent here, is copied.
            notification.ReadFrom(old);

            Assert.Equal(EState.COMPLETED, notification.Status);
            Assert.Equal("daily", notification.GetSourceValue(EJobKey.JOB_NAME));
        }

        [Fact]
        public void GetSourceValueOfAMissingKeyThrows()
        {
            // An unset key throws rather than giving null.
            Assert.Throws<KeyNotFoundException>(() => new Notification(42, EState.PENDING).GetSourceValue(EJobKey.JOB_NAME));
        }
    }
}
