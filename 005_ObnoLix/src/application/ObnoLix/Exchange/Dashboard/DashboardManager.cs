/*
 * Stores the dashboard server records in the database and talks to those servers through a basic
 * HTTP service client. The add, update and delete methods each open their own entity context,
 * record the change with ChangeMonitor, save it and write a user log entry. SendDataToDashboard
 * has the WaitCallback shape and walks every dashboard. For each one it sends a keep-alive, takes
 * the authorization status the server returns, replaces the stored graph layout when the server
 * reports a new configuration, and sends an authorized dashboard the history data its graphs need.
 * CreateClient and ServerName are also used by the alarm collector.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using ObnoLix.DashboardService;
using ObnoLix.Security;
using ObnoLix.SiteLicenseService;
using ObnoLix.Utility;

namespace ObnoLix
{
    // Dashboard server configurations and the data sent to them
    public static class DashboardManager
    {
        internal static List<Dashboard> GetDashboardConfigs()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Include loads the graphs with the dashboards, so they are already in memory when
                // the using block disposes the context.
                return wrapper.Context.Dashboards.Include("DashboardGraphs").ToList();
            }
        }

        internal static Dashboard AddDashboardConfig(Dashboard dashboard)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // The timestamp set on insert is what SendDataToDashboard later passes by ref to
                // KeepAlive.
                dashboard.ConfigTimestamp = DateTime.Now;
                context.AddToDashboards(dashboard);
                // The dashboard is saved once before SetChange and once after it, so the change
                // record is written in its own save.
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, dashboard, ChangeStatus.Insert);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.Dashboard, String.Format(Resources.LogsResources.Log_DashboardAdded, dashboard.Url),
                    UserManager.GetCurrentUser(), TraceEventType.Information);
                return dashboard;
            }
        }

        internal static Dashboard UpdateDashboardConfig(Dashboard dashboard)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // First throws if no stored dashboard has this Id. ApplyCurrentValues needs the
                // entity to be in the context already, so it is loaded here first.
                // ApplyCurrentValues then copies only the scalar values of the detached object
                // onto it, which leaves the graphs untouched.
                Dashboard attached = context.Dashboards.First(d => d.Id == dashboard.Id);
                context.ApplyCurrentValues<Dashboard>("Dashboards", dashboard);
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Update);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.Dashboard, String.Format(Resources.LogsResources.Log_DashboardUpdated, attached.Url),
                    UserManager.GetCurrentUser(), TraceEventType.Information);
                return attached;
            }
        }

        internal static void DeleteDashboardConfig(Dashboard dashboard)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // The graphs are deleted before their dashboard. ToList takes a copy because
                // DeleteObject removes each graph from the collection being walked.
                Dashboard attached = context.Dashboards.Include("DashboardGraphs").First(d => d.Id == dashboard.Id);
                foreach (DashboardGraph graph in attached.DashboardGraphs.ToList())
                {
                    context.DeleteObject(graph);
                }
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Delete);
                context.DeleteObject(attached);
                context.SaveChanges();
                // The log entry uses the Url of the passed object, not of the reloaded one.
                LogManager.AddLog(Category.User, LogCategory.Dashboard, String.Format(Resources.LogsResources.Log_DashboardDeleted, dashboard.Url),
                    UserManager.GetCurrentUser(), TraceEventType.Information);
            }
        }

        internal static DashboardServiceClient CreateClient(Dashboard dashboard)
        {
            var address = new EndpointAddress(dashboard.Url.TrimEnd('/') + "/" + (dashboard.VirtualPath ?? "").TrimStart('/'));
            // Only an https address gets transport security; every other scheme is sent without
            // security.
            var binding = new BasicHttpBinding(address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            return new DashboardServiceClient(binding, address);
        }

        internal static string ServerName
        {
            // The setting is read again on every access.
            get { return ConfigWrapper.Instance.Read("ServerName"); }
        }

        // keep alive, configuration and history data for every dashboard server (WaitCallback)
        internal static void SendDataToDashboard(object state)
        {
            // Without a dashboard key nothing is sent, not even the keep-alive.
            string key = LicensingManager.Instance.GetDashboardKey();
            if (String.IsNullOrEmpty(key))
            {
                return;
            }
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Unauthorized dashboards are included, because the keep-alive reply is what tells
                // this server whether a dashboard has become authorized.
                foreach (Dashboard dashboard in context.Dashboards.Include("DashboardGraphs").ToList())
                {
                    try
                    {
                        DashboardServiceClient client = CreateClient(dashboard);
                        DateTime timestamp = dashboard.ConfigTimestamp;
                        // The status sent is Authorized only when the stored flag is true; false
                        // or null sends New. The server may change both the status and the
                        // timestamp, since both are passed by ref.
                        ConnectionStatus status = dashboard.Authorized == true ? ConnectionStatus.Authorized : ConnectionStatus.New;
                        client.KeepAlive(ServerName, LicensingManager.Instance.GetGeneral().Id, ref timestamp, key, ref status,
                            new ServerParams { OnlineScanners = ScannerManager.Instance.OnlineNum, OfflineScanners = ScannerManager.Instance.OfflineNum });
                        // Every returned status other than New and Unauthorized counts as
                        // authorized, ConfigUpdated included. If the call throws, this line is
                        // skipped and the stored flag keeps its old value.
                        dashboard.Authorized = status != ConnectionStatus.New && status != ConnectionStatus.Unauthorized;
                        if (status == ConnectionStatus.ConfigUpdated)
                        {
                            // ToList takes a copy because DeleteObject removes each graph from the
                            // collection while it is being walked.
                            foreach (DashboardGraph graph in dashboard.DashboardGraphs.ToList())
                            {
                                context.DeleteObject(graph);
                            }
                            foreach (ServerConfiguration config in client.GetConfiguration(ServerName))
                            {
                                dashboard.DashboardGraphs.Add(new DashboardGraph
                                {
                                    GraphId = config.GraphId, X = config.X, Y = config.Y, Width = config.Width, Height = config.Height,
                                    GrpahTemplate = (int)config.Template, GraphPeriodicity = (int)config.Periodicity,
                                    Param1 = config.Param1, Param2 = config.Param2
                                });
                            }
                            // The timestamp returned by the server is stored, so the next
                            // keep-alive reports this configuration as known.
                            dashboard.ConfigTimestamp = timestamp;
                        }
                        if (dashboard.Authorized == true)
                        {
                            var series = new List<CollectionSeries>();
                            foreach (DashboardGraph graph in dashboard.DashboardGraphs)
                            {
                                // The stored template number is turned back into its TemplateType
                                // name for the history query. Each returned row is then tagged
                                // with the graph's GraphId, so one DataUpdates call can carry the
                                // series of every graph.
                                foreach (DataHistory history in context.GetDataHistory(((TemplateType)graph.GrpahTemplate).ToString(), graph.Param1, graph.Param2).ToList())
                                {
                                    series.Add(new CollectionSeries
                                    {
                                        GraphId = graph.GraphId, ObjectType = history.ObjectType, State = history.State, Category1 = history.Category1,
                                        Category2 = history.Category2, Date = history.Date, Value = history.Value
                                    });
                                }
                            }
                            client.DataUpdates(ServerName, series.ToArray());
                        }
                        // Close is reached only when every call above succeeded.
                        client.Close();
                    }
                    catch (Exception ex)
                    {
                        CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                    }
                    // The update is recorded and saved once per dashboard, whether its calls
                    // succeeded or failed, so the changes already made to earlier dashboards stay
                    // saved even if a later one fails.
                    ChangeMonitor.Instance.SetChange(context, dashboard, ChangeStatus.Update);
                    context.SaveChanges();
                }
            }
        }
    }
}
