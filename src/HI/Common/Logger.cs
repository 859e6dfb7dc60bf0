using System;
using log4net;

namespace HI.Common
{
    /// <summary>
    /// Program-wide debug log, written through log4net. Nothing is written until log4net is
    /// configured with an appender.
    /// </summary>
    public static class Logger
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Logger));

        public static void Debug(string message, Exception exception)
        {
            log.Debug(message, exception);
        }
    }
}
