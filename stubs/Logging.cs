// Stand-in for the ProjectBase logging wrapper: it hands each call on to log4net.
using System;
using log4net;

namespace ProjectBase.Tools.Logging.Wrapper
{
    public interface ILogger
    {
        bool IsDebugEnabled { get; }
        void LogDebug(string message);
        void LogInfoFormat(string format, params object[] args);
        void LogWarn(string message);
        void LogError(string message);
        void LogFatal(string message);
    }
}

namespace ProjectBase.Logging.LoggerHelper
{
    using ProjectBase.Tools.Logging.Wrapper;

    public static class LoggerFactory
    {
        public static ILogger GetLogger(Type type)
        {
            return new Log4NetLogger(LogManager.GetLogger(type));
        }

        private class Log4NetLogger : ILogger
        {
            private readonly ILog _log;

            public Log4NetLogger(ILog log)
            {
                _log = log;
            }

            public bool IsDebugEnabled { get { return _log.IsDebugEnabled; } }
            public void LogDebug(string message) { _log.Debug(message); }
            public void LogInfoFormat(string format, params object[] args) { _log.InfoFormat(format, args); }
            public void LogWarn(string message) { _log.Warn(message); }
            public void LogError(string message) { _log.Error(message); }
            public void LogFatal(string message) { _log.Fatal(message); }
        }
    }
}
