using System;
using System.Configuration;
using System.IO;

namespace SiteLicenseServer
{
    // The licence administration log: one line per action, in the file named by the "LogFile" setting.
    public class Logger : IDisposable
    {
        private StreamWriter m_writer;

        public Logger(FileAccess access)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogFile"]);
            // Opened in Append mode, so each Logger adds to the end of the same file.
            // FileShare.Read lets others read the file while it is open, but not write to it.
            m_writer = new StreamWriter(new FileStream(path, FileMode.Append, access, FileShare.Read));
        }

        public void WriteLog(string user, string text)
        {
            // Each entry is one tab-separated line: local time in sortable "s" form, then the
            // user, then the text.
            m_writer.WriteLine("{0}\t{1}\t{2}", DateTime.Now.ToString("s"), user, text);
        }

        public void Dispose()
        {
            m_writer.Dispose();
        }
    }
}
