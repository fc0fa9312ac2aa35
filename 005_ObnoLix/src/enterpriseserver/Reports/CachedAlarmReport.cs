/*
 * Component that lets Crystal Reports cache AlarmReport instances through ICachedReport. Its
 * properties turn caching on, keep database logon info unshared and use the library's default
 * timeout. CreateReport builds a fresh AlarmReport whenever the cache asks for one. All three
 * property setters discard their value, so these settings are fixed.
 */
#pragma warning disable 1591

namespace ObnoLix.Reports {
    
    
    /// <summary>
    /// Takes the toolbox icon from the "report.bmp" resource next to ExportOptions.
    /// </summary>
    [global::System.Drawing.ToolboxBitmapAttribute(typeof(global::CrystalDecisions.Shared.ExportOptions), "report.bmp")]
    public class CachedAlarmReport : global::System.ComponentModel.Component, CrystalDecisions.ReportSource.ICachedReport {
        
        public CachedAlarmReport() {
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool IsCacheable {
            get {
                return true;
            }
            set {
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual bool ShareDBLogonInfo {
            get {
                return false;
            }
            set {
            }
        }
        
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.DesignerSerializationVisibilityAttribute(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual global::System.TimeSpan CacheTimeOut {
            get {
                return CrystalDecisions.ReportSource.CachedReportConstants.DEFAULT_TIMEOUT;
            }
            set {
            }
        }
        
        public virtual global::CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport() {
            AlarmReport rpt = new AlarmReport();
            // The new report gets this component's Site, so it sits in the same container.
            rpt.Site = this.Site;
            return rpt;
        }
        
        public virtual string GetCustomizedCacheKey(global::CrystalDecisions.Shared.RequestContext request) {
            // Returns null for every request, so no custom cache key is supplied.
            string key = null;
            return key;
        }
    }
}
#pragma warning restore 1591
