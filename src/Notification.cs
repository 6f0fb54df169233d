using System;
using System.Collections.Generic;
using System.Linq;
using Advise.Common;
using Advise.JobNotification;

namespace XsquarePublication
{
    public class Notification
    {
        private readonly Dictionary<string, string> _entries = new Dictionary<string, string>();

        public Notification(long jobId, EState state)
        {
            // Every notification starts with type 3 plus the job state and id, so Status and JobId
            // always resolve.
            _entries.Add("notification_type", "3");
            _entries.Add(Enum.GetName(typeof(EJobKey), EJobKey.JOB_STATE), Enum.GetName(typeof(EState), state));
            _entries.Add(Enum.GetName(typeof(EJobKey), EJobKey.JOB_ID), jobId.ToString());
        }

        public EState Status
        {
            get
            {
                string status;
                _entries.TryGetValue(EJobKey.JOB_STATE.ToString(), out status);
                // Keys are looked up by enum name, matching the constructor's Enum.GetName keys; a
                // missing value would make Parse throw.
                return (EState)Enum.Parse(typeof(EState), status);
            }
        }

        public long JobId
        {
            get
            {
                string jobId;
                _entries.TryGetValue(EJobKey.JOB_ID.ToString(), out jobId);
                // A missing id converts from null to 0 rather than throwing.
                return Convert.ToInt64(jobId);
            }
        }

        /// <summary>
        /// modifies or adds an object (string) to the given key
        /// the actual destination value key for the transfer has to be given.
        /// </summary>
        /// <param name="key">the type of destination key</param>
        public void SetSourceValue(EJobKey key, String value)
        {
            _entries[Enum.GetName(typeof(EJobKey), key)] = value;
        }

        /// <summary>
        /// Returns the string associated to the given key.
        /// the actual destination value key for the transfer has to be given.
        /// </summary>
        public string GetSourceValue(EJobKey key)
        {
            // Indexer access throws when the key is absent, unlike Status and JobId.
            return _entries[Enum.GetName(typeof(EJobKey), key)];
        }

        /// <summary>
        /// modifies or adds a targetXnum_* to the given key.
        /// The XNUM is constratint to 1
        /// </summary>
        /// <param name="key">the type of destination key</param>
        public void SetFirstDestValue(EJobTargetKey key, String value)
        {
            // Only the first destination is handled: XNUM becomes 0, so a key such as
            // targetXNUM_host is stored as target0_host.
            string actualKey = Enum.GetName(typeof(EJobTargetKey), key).Replace("XNUM", "0");
            _entries[actualKey] = value;
        }

        /// <summary>
        /// Returns the targetXnum_* object associated to the given key
        /// the actual destination value key for the destination addresse has to be given.
        /// </summary>
        public string GetFirstDestValue(EJobTargetKey key)
        {
            // Throws KeyNotFoundException when the destination value was never set.
            return _entries[Enum.GetName(typeof(EJobTargetKey), key).Replace("XNUM", "0")];
        }

        public torbetor.services.notification.Entry[] ToEntryArray()
        {
            // Array order follows dictionary enumeration and is not guaranteed to match insertion
            // order.
            torbetor.services.notification.Entry[] entries = new torbetor.services.notification.Entry[_entries.Count];
            int i = 0;
            foreach (var entry in _entries)
            {
                entries[i] = new torbetor.services.notification.Entry { Key = entry.Key, Value = entry.Value };
                i++;
            }
            return entries;
        }

        /// <summary>
        /// Update the notification with the content of the given one.
        /// if an entry exists it does not change it, if it does not exist, then it adds to the
        /// list.
        /// 
        /// This is used in the send list management, mainly.
        /// </summary>
        /// <param name="oldNotification"></param>
        public void ReadFrom(Notification oldNotification)
        {
            // Existing entries win, so newer values in this notification are kept and only missing
            // keys are copied from the old one.
            foreach (var entry in oldNotification._entries)
            {
                if (!_entries.ContainsKey(entry.Key))
                    _entries[entry.Key] = entry.Value;
            }
        }

        public override string ToString()
        {
            // Values are joined unescaped, so a value holding ";" or "=" makes the text ambiguous.
            return "Notification : " + String.Join(";", _entries.Select(x => x.Key + "=" + x.Value));
        }
    }
}
