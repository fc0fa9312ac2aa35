/*
 * Thin debug-logging front end over the Enterprise Library Logger. Every message goes to the
 * "Debug" category with priority and event id 0, and is written only when the configuration's
 * debug flag, or a flag the caller passes in, is on.
 */
using System;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using ObnoLix;


namespace CommonServersLib
{
    public static class LogDebug
    {
        public static void Write(TraceEventType severity, string message)
        {
            if (ConfigurationManager.Instance.IsDebugLogEnabled)
            {
                // Calls Logger.Write with the arguments message, category, priority, event id and
                // severity.
                Logger.Write(message, "Debug", 0, 0, severity);
            }
        }
        public static void Write(TraceEventType severity, string message, params object[] args)
        {
            if (ConfigurationManager.Instance.IsDebugLogEnabled)
            {
                // With no arguments the message is logged as-is, so braces in a plain message
                // cannot make string.Format throw FormatException.
                string strErr = args == null || args.Length == 0 ? message : string.Format(message, args);
                Logger.Write(strErr, "Debug", 0, 0, severity);
            }
        }
        public static void WriteDebug(string message, params object[] args)
        {
            // The flag is checked here and again inside Write, so when logging is disabled no
            // formatting work is done.
            if (ConfigurationManager.Instance.IsDebugLogEnabled)
                Write(TraceEventType.Verbose, message, args);
        }
        public static void WriteInfo(string message, params object[] args)
        {
            if (ConfigurationManager.Instance.IsDebugLogEnabled)
                Write(TraceEventType.Information, message, args);
        }
        public static void WriteWarning(string message, params object[] args)
        {
            if (ConfigurationManager.Instance.IsDebugLogEnabled)
                Write(TraceEventType.Warning, message, args);
        }
        /// <summary>
        ///  Logs in debug mode
        /// </summary>
        public static void WriteError(string message, params object[] args)
        {
            if (ConfigurationManager.Instance.IsDebugLogEnabled)
                Write(TraceEventType.Error, message, args);
        }
        /// <summary>
        ///  Logs in debug mode
        /// </summary>
        public static void Write(Exception ex)
        {
            // ToString includes the exception type, message, stack trace and any inner exceptions.
            if (ConfigurationManager.Instance.IsDebugLogEnabled)
                Logger.Write(ex.ToString(), "Debug", 0, 0, TraceEventType.Error);
        }
        /// <summary>
        /// Takes a flag the caller has already read, skipping the configuration lookup.
        /// </summary>
        public static void Write(bool isDebugEnabled, Exception ex)
        {
            if (isDebugEnabled)
                Logger.Write(ex.ToString(), "Debug", 0, 0, TraceEventType.Error);
        }
        public static void WriteDebug(bool isDebugEnabled, string message, params object[] args)
        {
            if (isDebugEnabled)
                Logger.Write(args == null || args.Length == 0 ? message : string.Format(message, args), "Debug", 0, 0, TraceEventType.Verbose);
        }
    }
}
