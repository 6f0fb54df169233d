// Stand-in for the Zeroconf library and the Bonjour daemon it talks to: nothing goes on the network;
// Publish and Unpublish write the announcement and its withdrawal to standard output.
using System;
using System.Collections;
using System.Linq;
using System.Text;

namespace Zeroconf
{
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }

    public class Publisher : IDisposable
    {
        /// <summary>
        /// DNS-SD limit on the length of one TXT string.
        /// </summary>
        private const int MaxTxtStringBytes = 255;

        private string _service;

        public event Action<Publisher, ServiceException> DidNotPublished;

        public bool Published { get; private set; }

        public void Publish(string domain, string type, string name, int port, Hashtable txt)
        {
            var strings = txt.Cast<DictionaryEntry>().Select(e => e.Key + "=" + e.Value).ToList();
            var tooLong = strings.FirstOrDefault(s => Encoding.UTF8.GetByteCount(s) > MaxTxtStringBytes);
            if (tooLong != null)
            {
                DidNotPublished?.Invoke(this, new ServiceException("TXT string over " + MaxTxtStringBytes + " bytes: " + tooLong));
                return;
            }
            _service = name + "." + type + (domain == "" ? "local." : domain);
            Console.WriteLine("Published " + _service + " on port " + port);
            foreach (var s in strings)
                Console.WriteLine("  " + s);
            Published = true;
        }

        public void Unpublish()
        {
            if (!Published)
                throw new ServiceException("Service is not published");
            Console.WriteLine("Unpublished " + _service);
            Published = false;
        }

        public void Dispose()
        {
        }
    }
}
