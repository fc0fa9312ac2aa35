/*
 * Records and reads change rows that mark an entity, by type name and id, as changed, along with a
 * parent type, parent id, old parent id and an integer status. Writers call a typed SetChange
 * overload, which turns the entity into those fields and passes them to the core SetChange. The
 * core SetChange refreshes the timestamp of a matching row or adds a new row to the context
 * without saving. DeleteDuplicateChanges then removes tracked duplicates and saves. Readers call
 * GetChanges, which sends their monitored objects to a stored procedure, matches each returned row
 * to its requester through TempId and can preload the changed objects. One shared instance is used
 * through Instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Objects;
using System.Data.SqlClient;
using System.Linq;

namespace ObnoLix
{
    public class ChangeMonitor
    {
        /// <summary>
        /// Created once when the type is first used; the private constructor keeps this as the only
        /// instance.
        /// </summary>
        private static readonly ChangeMonitor m_instance = new ChangeMonitor();

        /// <summary>
        /// Finds the first stored change matching all six key fields, with parent fields compared
        /// in their normalized form ("" and 0). Compiling it once lets the query translation be
        /// reused across calls.
        /// </summary>
        private static readonly Func<WebEntities, ChangeParams, Change> m_queryFindChange =
            CompiledQuery.Compile<WebEntities, ChangeParams, Change>((context, changeParams) =>
                context.Changes.FirstOrDefault(ch =>
                    ch.EntityID == changeParams.Id &&
                    ch.EntityType == changeParams.EntityType &&
                    ch.Status == changeParams.IntStatus &&
                    ch.ParentEntityType == changeParams.ParentEntityTypeNotNull &&
                    ch.ParentID == changeParams.ParentIdNotNull &&
                    ch.OldParentID == changeParams.OldParentIdNotNull));

        private ChangeMonitor()
        {
        }

        public static ChangeMonitor Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Returns null when no objects are given, when the request is stale, or when no rows come
        /// back. Otherwise returns the rows with duplicates removed by Change.Comparer. A database
        /// error is logged and swallowed, so the caller gets the rows read before the failure, or
        /// null if there were none.
        /// </summary>
        internal IEnumerable<Change> GetChanges(DateTime requestTime, MonitoredObject[] monitoredObjects)
        {
            // The wrapped context stays open past the SQL read because the preload step below
            // needs it.
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                if (monitoredObjects.Count() == 0)
                {
                    return null;
                }

                // Requests older than three seconds are dropped. Example: requestTime 12:00:00
                // checked at 12:00:04 gives 12:00:03 < 12:00:04, so the result is null. Both sides
                // use local time.
                if (requestTime.AddSeconds(3d) < DateTime.Now)
                {
                    return null;
                }

                List<Change> changes = new List<Change>();
                using (SqlConnection connection = new SqlConnection(ConfigurationManager.Instance.ConnectionString))
                {
                    connection.Open();
                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = "GetChanges";
                    command.CommandType = CommandType.StoredProcedure;
                    SqlParameter objectsParameter = new SqlParameter("@Objects", SqlDbType.Structured);
                    // Column order and types must match the table type the GetChanges procedure
                    // expects for @Objects, since rows are added by position.
                    DataTable table = new DataTable("ChangesDataType");
                    table.Columns.Add("Id", typeof(int));
                    table.Columns.Add("TimeStamp", typeof(DateTime));
                    table.Columns.Add("EntityTypeName", typeof(string));
                    table.Columns.Add("MonitoringType", typeof(int));
                    table.Columns.Add("TempId", typeof(int));
                    try
                    {
                        // TempIds are renumbered 0, 1, 2, … on every call and overwrite any
                        // earlier value, so a returned row can be traced to the object that asked
                        // for it. For example, three objects get 0, 1 and 2.
                        int tempId = 0;
                        foreach (MonitoredObject monitoredObject in monitoredObjects)
                        {
                            monitoredObject.TempId = tempId++;
                            table.Rows.Add(new object[] { monitoredObject.ID, monitoredObject.TimeStamp, monitoredObject.EntityTypeName, (int)monitoredObject.ObjectsToMonitor, monitoredObject.TempId });
                        }
                        objectsParameter.Value = table;
                        command.Parameters.Add(objectsParameter);
                        // Result columns are read by ordinal 0–7, so the procedure's column order
                        // must stay in step with this mapping. A NULL in any of these columns
                        // throws and ends the read early.
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Change change = new Change
                                {
                                    EntityID = reader.GetInt32(0),
                                    EntityType = reader.GetString(1),
                                    Status = reader.GetInt32(2),
                                    ParentEntityType = reader.GetString(3),
                                    ParentID = reader.GetInt32(4),
                                    OldParentID = reader.GetInt32(5),
                                    TimeStamp = reader.GetDateTime(6),
                                    TempId = reader.GetInt32(7)
                                };
                                changes.Add(change);
                            }
                            reader.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is only logged here and not rethrown.
                        CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                    }
                    finally
                    {
                        // Closes the connection even on error; the enclosing using then disposes
                        // it.
                        connection.Close();
                    }
                }

                if (changes.Count == 0)
                {
                    return null;
                }

                List<Change> changesToLoad = new List<Change>();
                foreach (Change change in changes)
                {
                    Change current = change;
                    // Pairs the change with its requesting object through the TempId the procedure
                    // echoed back.
                    MonitoredObject monitoredObject = monitoredObjects.FirstOrDefault(o => o.TempId == current.TempId);
                    // Related objects are loaded only for objects that asked for preloading, and
                    // never for rows whose status is 2.
                    if (monitoredObject.PreloadChanges && current.Status != 2)
                    {
                        // A monitoring type of 0 loads each object right away by type name and id.
                        // Any other type is gathered so all of them are loaded in one
                        // LoadChangedObjects call.
                        if ((int)monitoredObject.ObjectsToMonitor == 0)
                        {
                            current.RelatedObject = context.GetObject(current.EntityType, current.EntityID);
                        }
                        else
                        {
                            changesToLoad.Add(current);
                        }
                    }
                }
                context.LoadChangedObjects(changesToLoad);
                // Distinct is lazy, so duplicates are removed only when the caller enumerates the
                // in-memory list.
                return changes.Distinct(new Change.Comparer());
            }
        }

        /// <summary>
        /// Every path leaves the change in the context unsaved, so the caller must save. Null
        /// parent arguments become "" and 0 so they compare equal to stored rows. The lookup checks
        /// the database first, then entities this context already tracks, which finds rows added
        /// earlier in the same unit of work. Example: calling twice with ("User", 5, null, null,
        /// null, Update) adds one row on the first call and only moves its timestamp on the second.
        /// </summary>
        internal void SetChange(WebEntities context, string entityType, int entityID, string parentEntityType, int? parentID, int? oldParentID, ChangeStatus status)
        {
            // Timestamps are stored in UTC.
            DateTime timeStamp = DateTime.Now.ToUniversalTime();
            int intStatus = (int)status;
            string parentEntityTypeNotNull = parentEntityType ?? "";
            int parentIdNotNull = parentID.HasValue ? parentID.Value : 0;
            int oldParentIdNotNull = oldParentID.HasValue ? oldParentID.Value : 0;

            // The compiled query takes a single parameter object, so the six match values are
            // bundled here.
            ChangeParams changeParams = new ChangeParams();
            changeParams.Id = entityID;
            changeParams.EntityType = entityType;
            changeParams.IntStatus = intStatus;
            changeParams.ParentEntityTypeNotNull = parentEntityTypeNotNull;
            changeParams.ParentIdNotNull = parentIdNotNull;
            changeParams.OldParentIdNotNull = oldParentIdNotNull;

            Change change = m_queryFindChange(context, changeParams);
            if (change == null)
            {
                change = GetTrackedChanges(context).FirstOrDefault(ch =>
                    ch.EntityID == changeParams.Id &&
                    ch.EntityType == changeParams.EntityType &&
                    ch.Status == changeParams.IntStatus &&
                    ch.ParentEntityType == changeParams.ParentEntityTypeNotNull &&
                    ch.ParentID == changeParams.ParentIdNotNull &&
                    ch.OldParentID == changeParams.OldParentIdNotNull);
                if (change == null)
                {
                    change = new Change();
                    change.EntityType = entityType;
                    change.EntityID = entityID;
                    change.ParentEntityType = parentEntityTypeNotNull;
                    change.ParentID = parentIdNotNull;
                    change.OldParentID = oldParentIdNotNull;
                    change.Status = intStatus;
                    change.TimeStamp = timeStamp;
                    context.AddToChanges(change);
                    return;
                }
            }
            // A row that already exists only gets a newer timestamp; none of its other fields
            // change.
            change.TimeStamp = timeStamp;
        }

        /// <summary>
        /// Only Unchanged, Added and Modified entries are returned. Deleted and detached changes
        /// drop out of every search that uses this method.
        /// </summary>
        private static IEnumerable<Change> GetTrackedChanges(WebEntities context)
        {
            return context.ObjectStateManager
                .GetObjectStateEntries(EntityState.Unchanged | EntityState.Added | EntityState.Modified)
                .Select(o => o.Entity)
                .OfType<Change>();
        }

        /// <summary>
        /// For each tracked change, all tracked changes with the same six fields are found. While
        /// more than one is still tracked, the first is marked deleted, so each visit can shrink an
        /// identical group by one.
        /// </summary>
        internal void DeleteDuplicateChanges(WebEntities context)
        {
            foreach (Change change in GetTrackedChanges(context))
            {
                Change current = change;
                IEnumerable<Change> duplicates = GetTrackedChanges(context).Where(c =>
                    c.EntityID == current.EntityID &&
                    c.EntityType == current.EntityType &&
                    c.ParentEntityType == current.ParentEntityType &&
                    c.ParentID == current.ParentID &&
                    c.Status == current.Status &&
                    c.OldParentID == current.OldParentID);
                if (duplicates.Count() > 1)
                {
                    context.Changes.DeleteObject(duplicates.First());
                }
            }

            try
            {
                // ClientWins reloads the stored values but keeps local edits before saving.
                context.Refresh(RefreshMode.ClientWins, context.Changes);
                context.SaveChanges();
            }
            catch (UpdateException)
            {
                context.Refresh(RefreshMode.ClientWins, context.Changes);
                while (context.Changes.Count() > 1)
                {
                    context.Changes.DeleteObject(context.Changes.First());
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// A null port records nothing. A port on rack equipment is recorded under that equipment,
        /// with the id taken from the reference key so the equipment never has to be loaded. A port
        /// with only a location loads that location and records an Update on it in place of the
        /// port, whatever the given status. A port with neither key records nothing.
        /// </summary>
        internal void SetChange(WebEntities context, Port port, ChangeStatus status)
        {
            if (port == null)
            {
                return;
            }

            if (port.RackEquipmentReference.EntityKey != null)
            {
                // EntityKeyValues[0] is the first key member, parsed back to int through its
                // string form.
                int rackEquipmentId = int.Parse(port.RackEquipmentReference.EntityKey.EntityKeyValues[0].Value.ToString());
                SetChange(context, "Port", port.PortId, "RackEquipment", rackEquipmentId, null, status);
                return;
            }

            if (port.LocationReference.EntityKey != null)
            {
                WebEntities.LoadReference(port.LocationReference);
                Instance.SetChange(context, port.Location, ChangeStatus.Update);
            }
        }

        internal void SetChange(WebEntities context, Address address, ChangeStatus status)
        {
            // address.Location must already be loaded, because its id is read directly.
            SetChange(context, "Address", address.AddressID, "Location", address.Location.LocationID, null, status);
        }

        internal void SetChange(WebEntities context, User user, ChangeStatus status)
        {
            // The PermGroup parent pair is set only when a group exists; without one, the core
            // method stores "" and 0.
            bool hasGroup = user.PermGroup != null;
            SetChange(context, "User", user.UserID, hasGroup ? "PermGroup" : null, hasGroup ? (int?)user.PermGroup.GrpID : null, null, status);
        }

        internal void SetChange(WebEntities context, PermGroup permGroup, ChangeStatus status)
        {
            SetChange(context, "PermGroup", permGroup.GrpID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, Alarm alarm, ChangeStatus status)
        {
            SetChange(context, "Alarm", alarm.AlarmID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, ScannerLicense scannerLicense, ChangeStatus status)
        {
            SetChange(context, "ScannerLicense", scannerLicense.ScannerHWID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, RackEquipment rackEquipment, ChangeStatus status)
        {
            // RackReference must have a key or this throws; the rack id comes from the key without
            // loading the rack.
            int rackId = int.Parse(rackEquipment.RackReference.EntityKey.EntityKeyValues[0].Value.ToString());
            SetChange(context, "RackEquipment", rackEquipment.EquipID, "Rack", rackId, null, status);
        }

        internal void SetChange(WebEntities context, ScannerPort scannerPort, ChangeStatus status)
        {
            // The scanner id likewise comes from the reference key, which must be present.
            int scannerId = int.Parse(scannerPort.ScannerReference.EntityKey.EntityKeyValues[0].Value.ToString());
            SetChange(context, "ScannerPort", scannerPort.ScannerPortID, "Scanner", scannerId, null, status);
        }

        internal void SetChange(WebEntities context, WorkOrder wo, ChangeStatus status)
        {
            SetChange(context, "WorkOrder", wo.WoID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, ScheduledBackup backup, ChangeStatus status)
        {
            SetChange(context, "ScheduledBackup", backup.BackupID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, Location location, ChangeStatus status)
        {
            // A location's parent is another location, identified by ParentID.
            SetChange(context, "Location", location.LocationID, "Location", location.ParentID, null, status);
        }

        internal void SetChange(WebEntities context, Log log, ChangeStatus status)
        {
            SetChange(context, "Log", log.LogID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, General general, ChangeStatus status)
        {
            SetChange(context, "General", general.Id, null, null, null, status);
        }

        internal void SetChange(WebEntities context, ReportTemplate reportTemplate, ChangeStatus status)
        {
            SetChange(context, "ReportTemplate", reportTemplate.ReportTemplateID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, GeneratedReport report, ChangeStatus status)
        {
            // report.ReportTemplate must be loaded to supply the parent id.
            SetChange(context, "GeneratedReport", report.GeneratedReportID, "ReportTemplate", report.ReportTemplate.ReportTemplateID, null, status);
        }

        internal void SetChange(WebEntities context, Subnet subnet, ChangeStatus status)
        {
            SetChange(context, "Subnet", subnet.Id, null, null, null, status);
        }

        internal void SetChange(WebEntities context, TrapClient trapClient, ChangeStatus status)
        {
            SetChange(context, "TrapClient", trapClient.Id, null, null, null, status);
        }

        internal void SetChange(WebEntities context, SnmpAgent snmpAgent, ChangeStatus status)
        {
            SetChange(context, "SnmpAgent", snmpAgent.Id, null, null, null, status);
        }

        internal void SetChange(WebEntities context, MacIp macIp, ChangeStatus status)
        {
            SetChange(context, "MacIp", macIp.ID, null, null, null, status);
        }

        internal void SetChange(WebEntities context, SmtpConfig smtp, ChangeStatus status)
        {
            SetChange(context, "SmtpConfig", smtp.Id, null, null, null, status);
        }

        internal void SetChange(WebEntities context, Cluster cluster, ChangeStatus status)
        {
            SetChange(context, "Cluster", cluster.Id, null, null, null, status);
        }

        internal void SetChange(WebEntities context, Dashboard dashboard, ChangeStatus status)
        {
            SetChange(context, "Dashboard", dashboard.Id, null, null, null, status);
        }

        internal void SetChange(WebEntities context, Picture picture, ChangeStatus status)
        {
            SetChange(context, "Picture", picture.ID, null, null, null, status);
        }

        /// <summary>
        /// Records the connection itself, then loads both ends and marks each port as Update, so
        /// watchers of the rack equipment or location see the link. Ends that are null are skipped
        /// by the Port overload.
        /// </summary>
        internal void SetChange(WebEntities context, PortConnection portConnection, ChangeStatus status)
        {
            SetChange(context, "PortConnection", portConnection.Id, null, null, null, status);
            portConnection.LoadPorts();
            SetChange(context, portConnection.Port1, ChangeStatus.Update);
            SetChange(context, portConnection.Port2, ChangeStatus.Update);
        }
    }
}
