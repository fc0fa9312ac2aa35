using System;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging;


namespace ObnoLix
{
    public static class LogDebug
    {
        public static void Write(TraceEventType severity, string message)
        {
            if (ConfigurationManager.Instance.WriteDebugLog)
            {
                Logger.Write(message, "Debug", 0, 0, severity);
            }
        }
        public static void Write(TraceEventType severity, string message, params object[] args)
        {
            if (ConfigurationManager.Instance.WriteDebugLog)
            {
                string strErr = string.Format(message, args);
                Logger.Write(strErr, "Debug", 0, 0, severity);
            }
        }
        public static void WriteDebug(string message, params object[] args)
        {
            if (ConfigurationManager.Instance.WriteDebugLog)
                Write(TraceEventType.Verbose, message, args);
        }
        public static void WriteInfo(string message, params object[] args)
        {
            if (ConfigurationManager.Instance.WriteDebugLog)
                Write(TraceEventType.Information, message, args);
        }
        public static void WriteWarning(string message, params object[] args)
        {
            if (ConfigurationManager.Instance.WriteDebugLog)
                Write(TraceEventType.Warning, message, args);
        }
        /// <summary>
        ///  Logs in debug mode
        /// </summary>
        public static void WriteError(string message, params object[] args)
        {
            if (ConfigurationManager.Instance.WriteDebugLog)
                Write(TraceEventType.Error, message, args);
        }
        /// <summary>
        ///  Logs in debug mode
        /// </summary>
        public static void Write(Exception ex)
        {
            if (ConfigurationManager.Instance.WriteDebugLog)
                Logger.Write(ex.ToString(), "Debug", 0, 0, TraceEventType.Error);
        }
    }
}
