/*
 * Announces this file transfer agent as a Zeroconf service whose TXT record carries its ids, SOAP
 * endpoints, host, version, serial number and license validity. Callers store ids, endpoints and
 * host through the setters before calling Publish, because BuildHashTable reads those fields and
 * calls Replace on both ids, so a null id throws there. Publish failures arrive through the
 * publisher's DidNotPublished event and are logged as fatal. Dispose unpublishes only when
 * published, then disposes the publisher.
 */
using System;
using System.Collections;
using System.Reflection;
using Advise.Common;
using ProjectBase.Tools.Logging.Wrapper;
using Zeroconf;

namespace XsquarePublication
{
    public class BonjourManager : IDisposable
    {
        private static readonly ILogger Log = ProjectBase.Logging.LoggerHelper.LoggerFactory.GetLogger(typeof(BonjourManager));
        private string _uuid;
        private string _sessionUuid;
        private string _jobEndPoint;
        private string _configEndPoint;
        private int _port;
        private string _host;
        private readonly Publisher _publisher = new Publisher();

        public BonjourManager()
        {
            // Subscribed once here so that failures from every later Publish call are logged.
            _publisher.DidNotPublished += publisher_NotPublished;
        }

        public void SetApplicationIds(string ap, string session)
        {
            _sessionUuid = session;
            _uuid = ap;
        }

        public void SetEndPoints(string job, string config, int port)
        {
            _jobEndPoint = job;
            _configEndPoint = config;
            _port = port;
        }

        public void Publish(DateTime? licenseValidity)
        {
            Hashtable d = BuildHashTable(licenseValidity);
            // The instance name appends the id as given, dots kept, while the TXT record strips
            // them.
            _publisher.Publish("", "_torbetor-fta._tcp.", "FileTransferAgent" + _uuid, _port, d);
        }

        public void SetXsquareHost(string host)
        {
            _host = host;
        }

        private Hashtable BuildHashTable(DateTime? licenseValidity)
        {
           var d = new Hashtable()
           {
               { "processor_uuid", _uuid .Replace(".","")},
               {"processor_session_uuid", _sessionUuid.Replace(".","")},
               {"processor_name", "FileTransferAgent"},
               {"processor_hostname", Environment.MachineName},
               {"processor_version", Assembly.GetExecutingAssembly().GetName().Version.ToString()},
               {"processor_serialnumber", Registry.SerialNumber},
               {"jobs_soap_endpoint", _jobEndPoint},
               {"config_soap_endpoint", _configEndPoint},
               {"xsquare_hostname", _host}
           } ;
            // A null validity publishes an empty value; a validity later than now publishes it as
            // yyyy-MM-dd; a past or current validity omits the key entirely.
            if (licenseValidity == null)
                d.Add("xsecure_license_validity", "");
            else if (licenseValidity.Value > DateTime.Now)
                d.Add("xsecure_license_validity", licenseValidity.Value.ToString("yyyy-MM-dd"));
            return d;
        }

        private void publisher_NotPublished(Publisher publisher, ServiceException exception)
        {
            Log.LogFatal("Failed to publis to bonjour " + exception.Message);
        }

        public void Dispose()
        {
            // Unpublish is skipped when nothing was published.
            if(_publisher.Published)
            _publisher.Unpublish();
            _publisher.Dispose();
        }

        public void Unpublish()
        {
            _publisher.Unpublish();
        }
    }
}
