/*
 * A singleton timed job that backs up the database by running the WebEntities.Backup stored
 * procedure with the database name and a dated .BAK path under the Backup folder of the
 * application base directory. When the folder is missing, it returns without a backup. A failed
 * command raises a general alarm and is logged rather than thrown. Backup runs the job and then
 * reads the file named in _fileName back as bytes.
 */
using System;
using System.Data.Objects;
using System.Data.EntityClient;
using System.Data;
using System.IO;
using System.Configuration;
using ObnoLix.Utility;
using PropertiesHelper.Resources.Alarms;
using CommonServersLib;

namespace ObnoLix
{
    class BackupManager : TimedJob
    {

        #region Consts
        private const string BACKUP_JOB_NAME = "Backup";
        #endregion
        #region Ctor
        /// <summary>
        /// Created when the type is initialized; the constructor is private, so Instance is the
        /// only way in.
        /// </summary>
        private static BackupManager m_Instanse = new BackupManager();

        public static BackupManager Instance
        {
            get
            {
                return m_Instanse;
            }
        }

        /// <summary>
        /// Written by Execute and read afterwards by GetBackupStream, so Backup relies on Execute
        /// running first on the same instance.
        /// </summary>
        private string _fileName = "";

        BackupManager()
            : base()
        {
            base.JobName = BACKUP_JOB_NAME;
        }
        #endregion
        #region Methods
        internal void BackupNow()
        {
            Execute();
        }

        internal byte[] Backup()
        {
            Execute();
            return GetBackupStream();
        }

        protected override void Execute()
        {         
            using (EntityConnection conn = new EntityConnection(ConfigurationManager.Instance.EntityConnectionString))
            {
                
                conn.Open();
                EntityCommand cmd = conn.CreateCommand();
                // CommandTimeout is in seconds, which gives the backup up to ten minutes.
                cmd.CommandTimeout = 600; 
                cmd.CommandText = "WebEntities.Backup";
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("name", ConfigurationManager.Instance.DbName);
                string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Backup") + Path.DirectorySeparatorChar;
                if (Directory.Exists(filePath))
                {
                    // Year, month and day are joined without padding, so month 3 and day 7 give a
                    // name ending in the year followed by 37. The name changes only per day, so a
                    // second backup on the same day reuses the path.
                    _fileName = filePath + ConfigurationManager.Instance.DbName + "_" + DateTime.Now.Year +DateTime.Now.Month+DateTime.Now.Day+ ".BAK";
                    cmd.Parameters.AddWithValue("path", _fileName);
                }
                else
                {
                    // Without the Backup folder no file is written, and the early return also
                    // skips the GetScheduledBackup call at the end.
                    conn.Close();
                    return;
                }
                try
                {
                        if (File.Exists(_fileName))
                        {
                            // Removes an earlier same-day file at that path before the stored
                            // procedure writes to it.
                            File.Delete(_fileName);
                        }
                        cmd.ExecuteNonQuery();
                        ConfigWrapper.Instance.Write("LastBackup", DateTime.Now.ToString());
                }
                catch (Exception exc)
                {
                    // The error is not rethrown, so Backup still goes on to read whatever file is
                    // at _fileName.
                    NotifyManager.Instance.RaiseGeneralAlarm(AlarmsResources.Alarm_BackupFailed, DateTime.Now);
                    LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, exc);
                }
                finally
                {
                    conn.Close();
                }
            }
            
            // Runs after every attempt that reached the command, whether it succeeded or failed.
            BackupManager.Instance.GetScheduledBackup();
        }

        private byte[] GetBackupStream()
        {
            FileInfo myFile = new FileInfo(_fileName);
            using (FileStream oStreamReader = myFile.OpenRead())
            {
                // The buffer is sized to the whole file and filled by a single Read call.
                byte[] buffer = new byte[oStreamReader.Length];
                oStreamReader.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }
        #endregion
    }
}
