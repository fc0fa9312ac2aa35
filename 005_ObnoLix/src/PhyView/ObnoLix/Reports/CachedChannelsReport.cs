/*
 * Supplies a channels report to the Crystal Reports cache through ICachedReport. It always reports
 * itself cacheable, never shares database logon info and uses the shared default cache timeout,
 * and every setter ignores its value. CreateReport builds a fresh ChannelsReport tied to this
 * component's Site, and GetCustomizedCacheKey returns null.
 */
using System;
using System.Drawing;
using CrystalDecisions.CrystalReports.Engine;
using System.ComponentModel;
using CrystalDecisions.ReportSource;
using CrystalDecisions.Shared;

namespace ObnoLix.Reports
{
    [ToolboxBitmap(typeof(ExportOptions), "report.bmp")]
    public class CachedChannelsReport : Component, ICachedReport
    {
        public CachedChannelsReport()
        {
        }

        #region Overriden methods
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual TimeSpan CacheTimeOut
        {
            get
            {
                return CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set
            {
            }
        }

        public virtual ReportDocument CreateReport()
        {
            // Each call builds a new report document; copying Site gives that document the same
            // component site as this one.
            ChannelsReport rpt = new ChannelsReport();
            rpt.Site = this.Site;
            return rpt;
        }

        public virtual string GetCustomizedCacheKey(RequestContext request)
        {
            string key = null;

            return key;
        }
        #endregion
    }
}
