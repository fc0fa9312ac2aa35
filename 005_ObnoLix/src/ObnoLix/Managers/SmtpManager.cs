/*
 * Stores the single SMTP configuration row and sends alarm mails with it. Each run of Execute
 * takes the alarms dated after the previous run, up to now. For every user who wants e-mail and
 * has an address, it sends one mail listing the alarms in the categories of that user's permission
 * group. Sending goes through SendMail, which reports failures as a general alarm instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using PropertiesHelper.Resources.Alarms;

namespace ObnoLix.Managers
{
    // Mails the new alarms of their groups' alarm categories to the users who asked for e-mails, on the schedule of the job
    class SmtpManager : TimedJob
    {
        private const string SMTP_JOB_NAME = "Smtp";

        private static SmtpManager m_Instanse = new SmtpManager();
        public static SmtpManager Instance
        {
            get { return m_Instanse; }
        }

        /// <summary>
        /// Lower end of the next alarm window. It starts at construction, so alarms dated earlier
        /// are never mailed.
        /// </summary>
        private DateTime m_lastSend = DateTime.Now;

        private SmtpManager()
        {
            JobName = SMTP_JOB_NAME;
        }

        internal static SmtpConfig GetSmtpConfig()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                return wrapper.Context.SmtpConfigs.FirstOrDefault();
            }
        }

        internal static SmtpConfig UpdateSmtpConfig(SmtpConfig config)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Only the first row is used. When no row exists, one is created from config;
                // otherwise config takes the row's id and its values are copied onto the row.
                SmtpConfig attached = context.SmtpConfigs.FirstOrDefault();
                if (attached == null)
                {
                    context.AddToSmtpConfigs(config);
                    attached = config;
                }
                else
                {
                    config.Id = attached.Id;
                    context.ApplyCurrentValues<SmtpConfig>("SmtpConfigs", config);
                }
                // The config is saved before the change is recorded, and the change record needs a
                // second save.
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Update);
                context.SaveChanges();
                return attached;
            }
        }

        // returns null when the mail was sent, else the error
        internal string SendMail(string message, User user)
        {
            SmtpConfig config = GetSmtpConfig();
            if (config == null || String.IsNullOrEmpty(config.ServerAddress))
            {
                return AlarmsResources.Alarm_SmtpNotConfigured;
            }
            try
            {
                // Port 25 is used when no port is set, and credentials are set only when a user
                // name is.
                using (var client = new SmtpClient(config.ServerAddress, config.SmtpPort ?? 25))
                using (var mail = new MailMessage(new MailAddress(config.FromAddress, config.FromDisplayName), new MailAddress(user.Email)))
                {
                    client.EnableSsl = config.EnableSsl;
                    if (!String.IsNullOrEmpty(config.AccountUsername))
                    {
                        client.Credentials = new NetworkCredential(config.AccountUsername, config.AccountPassword);
                    }
                    mail.Subject = AlarmsResources.Dashboard_Alarm;
                    mail.Body = message;
                    client.Send(mail);
                }
                return null;
            }
            catch (Exception ex)
            {
                // Any failure, including a bad address when the message is built, is raised as a
                // general alarm naming the user and returned as text.
                NotifyManager.Instance.RaiseGeneralAlarm(String.Format(AlarmsResources.Alarm_SmtpFailure, user.Login), DateTime.Now, ex.Message, user.Login);
                return ex.Message;
            }
        }

        protected override void Execute()
        {
            DateTime now = DateTime.Now;
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // The window is open at m_lastSend and closed at now, so each alarm falls in one
                // run. With runs ending at 10:00 and 10:05, an alarm dated 10:00 is sent in the
                // first run and not again.
                var alarms = context.Alarms.Where(a => a.Date > m_lastSend && a.Date <= now).OrderBy(a => a.Date).ToList();
                if (alarms.Count > 0)
                {
                    foreach (User user in context.Users.Include("PermGroup.UserGroupAlarms").Where(u => u.SendEmail && u.Email != null && u.Email != "").ToList())
                    {
                        // A user without a permission group has no categories and gets no mail.
                        // Alarms without a category are never sent.
                        var categories = user.PermGroup == null ? new int[0] : user.PermGroup.UserGroupAlarms.Select(g => g.CategoryId).ToArray();
                        var message = new StringBuilder();
                        foreach (Alarm alarm in alarms.Where(a => a.CategoryID.HasValue && categories.Contains(a.CategoryID.Value)))
                        {
                            message.AppendLine(alarm.Date + " " + alarm.Message);
                        }
                        if (message.Length > 0)
                        {
                            SendMail(message.ToString(), user);
                        }
                    }
                }
            }
            // The window moves on after every completed run, even when nothing was sent or a send
            // failed. An exception escaping the run leaves the window in place.
            m_lastSend = now;
        }
    }
}
