/*
 * Declares the WCF contract and client for the notification center. INotificationCenter has one
 * operation, PostNotificationV2, which takes a topic, job id, host name and key/value Entry array.
 * NotificationCenterClient forwards each call through the channel that ClientBase builds, and the
 * notification center service implements the same interface.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Advise.NotificationCenterServiceReference
{
    [ServiceContract(Namespace = "http://torbetor/services/notification")]
    public interface INotificationCenter
    {
        [OperationContract]
        void PostNotificationV2(string topic, string jobId, string hostName, torbetor.services.notification.Entry[] entries);
    }

    public class NotificationCenterClient : ClientBase<INotificationCenter>, INotificationCenter
    {
        /// <summary>
        /// endpointConfigurationName names a client endpoint in the application configuration, and
        /// remoteAddress replaces the address given there.
        /// </summary>
        public NotificationCenterClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        public void PostNotificationV2(string topic, string jobId, string hostName, torbetor.services.notification.Entry[] entries)
        {
            Channel.PostNotificationV2(topic, jobId, hostName, entries);
        }
    }
}

namespace torbetor.services.notification
{
    [DataContract(Namespace = "http://torbetor/services/notification")]
    public class Entry
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
