/*
 * Creates, edits and deletes switch clusters, each within its own WebEntityWrapper context.
 * Switches passed in by callers are read only for EquipID, MemberNum, IsMaster and SnmpNum. The
 * matching switches are loaded from RackEquipment, and those three fields are copied onto them.
 * Each affected switch and cluster is reported to ChangeMonitor before the final SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObnoLix
{
    public class ClusterManager
    {
        public static Cluster AddCluster(string clusterName, List<Switch> switches)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                var cluster = new Cluster(clusterName);
                context.AddToClusters(cluster);
                // This first save writes the cluster row before switches are attached; if a later
                // step throws, that row stays in the database.
                context.SaveChanges();

                // Keys by EquipID, so two input switches with the same EquipID make ToDictionary
                // throw. Input EquipIDs 4 and 9 give the array [4, 9].
                var equipIDs = switches.ToDictionary(s => s.EquipID).Keys.ToArray();

                var dbSwitches =
                    context.RackEquipment.OfType<Switch>().Where(WebEntities.BuildContainsExpression<Switch, int>(s => s.EquipID, equipIDs)).ToList();

                foreach (Switch sw in dbSwitches)
                {
                    // Never null, because every loaded switch was matched by an EquipID taken from
                    // this list.
                    Switch temp_sw = switches.FirstOrDefault(s => s.EquipID == sw.EquipID);

                    sw.MemberNum = temp_sw.MemberNum;
                    sw.IsMaster = temp_sw.IsMaster;
                    sw.SnmpNum = temp_sw.SnmpNum;

                    cluster.Switches.Add(sw);
                    
                    ChangeMonitor.Instance.SetChange(context, sw, ChangeStatus.Update);
                }

                // The cluster's Insert change is recorded after the switch updates, and one save
                // commits both.
                ChangeMonitor.Instance.SetChange(context, cluster, ChangeStatus.Insert);
                context.SaveChanges();

                return cluster;
            }
        }

        public static Cluster EditCluster(Cluster cluster, List<Switch> switches)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                var dbCluster = Cluster.GetCluster(cluster.Id, context);
                // An unknown id throws before anything is changed; the new name is saved right
                // away.
                if (dbCluster == null) throw new NullReferenceException("Cluster does not exists");

                dbCluster.Name = cluster.Name;
                context.SaveChanges();

                var equipIDs = switches.ToDictionary(s => s.EquipID).Keys.ToArray();

                var dbSwitches =
                    context.RackEquipment.OfType<Switch>().Where(WebEntities.BuildContainsExpression<Switch, int>(s => s.EquipID, equipIDs)).ToList();

                var tempSwitches = new List<Switch>();
                // Collects members that are missing from the new list before removing any, so the
                // collection is not changed while it is being indexed. For a cluster holding 4 and
                // 5 with a new list of 4 and 9, only switch 5 is collected.
                for (var i = 0; i < dbCluster.Switches.Count(); i++)
                {
                    if (!equipIDs.Contains(dbCluster.Switches.ElementAt(i).EquipID))
                        tempSwitches.Add(dbCluster.Switches.ElementAt(i));
                }
                foreach (Switch sw in tempSwitches)
                {
                    ChangeMonitor.Instance.SetChange(context, sw, ChangeStatus.Update);
                    // Each removed switch gets an Update change and an explicit Switch-to-Cluster
                    // Delete change. It keeps its MemberNum, IsMaster and SnmpNum; only
                    // DeleteCluster resets those.
                    ChangeMonitor.Instance.SetChange(context, "Switch", sw.EquipID, "Cluster", dbCluster.Id,null, ChangeStatus.Delete);
                    dbCluster.Switches.Remove(sw);
                }

                // Every listed switch, including one that is already a member, has its fields
                // overwritten, is added and gets an Insert link change.
                foreach (Switch sw in dbSwitches)
                {
                    Switch temp_sw = switches.FirstOrDefault(s => s.EquipID == sw.EquipID);

                    sw.MemberNum = temp_sw.MemberNum;
                    sw.IsMaster = temp_sw.IsMaster;
                    sw.SnmpNum = temp_sw.SnmpNum;

                    dbCluster.Switches.Add(sw);

                    ChangeMonitor.Instance.SetChange(context, "Switch", sw.EquipID, "Cluster", dbCluster.Id,null, ChangeStatus.Insert);

                    ChangeMonitor.Instance.SetChange(context, sw, ChangeStatus.Update);
                }

                ChangeMonitor.Instance.SetChange(context, dbCluster, ChangeStatus.Update);
                context.SaveChanges();

                return dbCluster;
            }
        }

        public static void DeleteCluster(int id)
        {
            using (WebEntityWrapper wrapper = new WebEntityWrapper())
            {
                var context = wrapper.Context;

                Cluster cluster = Cluster.GetCluster(id, context);
                if (cluster == null) throw new NullReferenceException("Cluster does not exists");

                // Resets each member to 0, false and 0 before the cluster is deleted; a single
                // save at the end commits everything.
                foreach (Switch sw in cluster.Switches)
                {
                    sw.MemberNum = 0;
                    sw.IsMaster = false;
                    sw.SnmpNum = 0;
                    ChangeMonitor.Instance.SetChange(context, sw, ChangeStatus.Update);
                }

                ChangeMonitor.Instance.SetChange(context, cluster, ChangeStatus.Delete);
                context.DeleteObject(cluster);

                context.SaveChanges();
            }
        }
    }
}
