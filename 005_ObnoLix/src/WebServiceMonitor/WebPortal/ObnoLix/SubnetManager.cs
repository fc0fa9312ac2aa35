/*
 * Persists discovery subnets and the switches linked to them, opening a fresh entity context
 * through WebEntityWrapper for each call. Each write changes the tracked entities, records the
 * change with ChangeMonitor.Instance.SetChange on the same context, and then calls SaveChanges.
 * Adding and deleting also write a user log entry. Reads and updates load Switches eagerly, so
 * returned subnets carry that collection after the context is disposed. Retries and Timeout are
 * only set on add; later updates copy the stored values back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.Objects;

using ObnoLix.Security;
using ObnoLix.Resources;

namespace ObnoLix
{
    /// <summary>
    /// Subnet Manager
    /// </summary>
    public class SubnetManager
    {
        #region Subnets

        /// <summary>
        /// Adds the discovery subnet.
        /// </summary>
        /// <param name="subnet">The subnet.</param>
        /// <returns></returns>
        internal static Subnet AddDiscoverySubnet(Subnet subnet)
        {
            using (WebEntityWrapper webEntityWrapper = new WebEntityWrapper())
            {
                WebEntities dbContext = webEntityWrapper.Context;

                // Set default retries and timeout
                subnet.Retries = 2;
                // These values overwrite whatever the caller sent, and UpdateDiscoverySubnet later
                // preserves them.
                subnet.Timeout = 2000;

                // Add subnet
                dbContext.AddToSubnets(subnet);

                // Save chnages
                dbContext.SaveChanges();
                // The first save inserts the subnet before SetChange is called. The second save
                // writes anything SetChange did through the same context.
                ChangeMonitor.Instance.SetChange(dbContext, subnet, ChangeStatus.Insert);
                dbContext.SaveChanges();
                // Log
                LogManager.AddLog(Category.User, LogCategory.Discovery, Resources.LogsResources.Log_SubnetAdded, UserManager.GetCurrentUser(dbContext), System.Diagnostics.TraceEventType.Information);

                // Returns the caller's own instance, now attached to the context and saved.
                return subnet;
            }   
        }

        /// <summary>
        /// Updates the discovery subnet.
        /// </summary>
        /// <param name="updatedSubnet">The updated subnet.</param>
        /// <returns></returns>
        internal static Subnet UpdateDiscoverySubnet(Subnet updatedSubnet)
        {
            using (WebEntityWrapper webEntityWrapper = new WebEntityWrapper())
            {
                WebEntities dbContext = webEntityWrapper.Context;
                // Get subnet
                Subnet subnet = dbContext.Subnets.Include("Switches").FirstOrDefault(s => s.Id == updatedSubnet.Id);

                // Set retries and timeout
                updatedSubnet.Retries = subnet.Retries;
                // Copying the stored values onto the incoming object keeps ApplyCurrentValues from
                // replacing them with the client's values.
                updatedSubnet.Timeout = subnet.Timeout;
                
                // Update changes
                dbContext.ApplyCurrentValues("Subnets", updatedSubnet);
                // ApplyCurrentValues copies updatedSubnet's scalar values onto the tracked entity
                // with the same key. That is why the tracked subnet, not updatedSubnet, is
                // recorded and returned.
                ChangeMonitor.Instance.SetChange(dbContext, subnet, ChangeStatus.Update);
                dbContext.SaveChanges();

                return subnet;
            }
        }

        /// <summary>
        /// Deletes the discovery subnet.
        /// </summary>
        /// <param name="id">The id.</param>
        internal static void DeleteDiscoverySubnet(int id)
        {
            using (WebEntityWrapper webEntityWrapper = new WebEntityWrapper())
            {
                WebEntities dbContext = webEntityWrapper.Context;
                Subnet subnet = dbContext.Subnets.FirstOrDefault(s => s.Id == id);

                // An unknown id is ignored: nothing is deleted and nothing is logged.
                if (subnet != null)
                {
                    dbContext.DeleteObject(subnet);
                    // The deletion and its change record are committed by the same SaveChanges.
                    ChangeMonitor.Instance.SetChange(dbContext, subnet, ChangeStatus.Delete);
                    dbContext.SaveChanges();

                   
                    LogManager.AddLog(Category.User, LogCategory.Discovery, Resources.LogsResources.Log_SubnetRemoved, UserManager.GetCurrentUser(dbContext), System.Diagnostics.TraceEventType.Information);
                }
            }
        }
        /// <summary>
        /// Gets the discovery.
        /// </summary>
        /// <returns></returns>
        internal static DiscoveryInfo GetDiscovery()
        {
            using (WebEntityWrapper webEntityWrapper = new WebEntityWrapper())
            {
                WebEntities dbContext = webEntityWrapper.Context;

                // SchedulingConfig comes from DiscoveryManager, not from this context.
                return new DiscoveryInfo { Subnets = dbContext.Subnets.Include("Switches").ToList(),
                                        SchedulingConfig = DiscoveryManager.Instance.GetScheduledBackup()};
            }
        }

        /// <summary>
        /// Updates the discovery switches.
        /// </summary>
        /// <param name="subnetId">The subnet id.</param>
        /// <param name="switches">The switches.</param>
        /// <returns></returns>
        internal static Subnet UpdateDiscoverySwitches(int subnetId, List<Switch> switches)
        {
            Subnet subnet;
            List<int> switchesIds;
            IEnumerable<Switch>switchesToAdd;
            List<Switch> switchesToRemove = new List<Switch>();

            using (WebEntityWrapper webEntityWrapper = new WebEntityWrapper())
            {
                WebEntities dbContext = webEntityWrapper.Context;
                // Get subnet
                subnet = dbContext.Subnets.Include("Switches").FirstOrDefault(s => s.Id == subnetId);

                // Get ids of switches sent from client
                switchesIds = switches.Select(sw=> sw.EquipID).ToList();

                // Get switches to add
                switchesToAdd = dbContext.RackEquipment.OfType<Switch>().Where(sw => switchesIds.Contains(sw.EquipID)).ToList();

                // Get switches to remove
                foreach (Switch tempSw in subnet.Switches)
                {
                    // Membership is matched by EquipID. For example, with stored {1,2,3} and
                    // client {2,3,4}, switch 1 is removed and 4 is added. Switches 2 and 3 are
                    // left alone and not marked as changed.
                    if (!switchesIds.Contains(tempSw.EquipID))
                    {
                        switchesToRemove.Add(tempSw);
                    }
                }

                // Removals are collected first because removing from subnet.Switches while
                // enumerating it would throw.
                foreach (Switch sw in switchesToRemove)
                {
                    if (subnet.Switches.Contains(sw))
                    {
                        subnet.Switches.Remove(sw);
                        ChangeMonitor.Instance.SetChange(dbContext, sw, ChangeStatus.Update);
                    }
                }

                // switchesToAdd holds every client switch found in RackEquipment, including ones
                // already linked. Client ids with no matching Switch are silently dropped.
                foreach (Switch sw in switchesToAdd)
                {
                    // The context tracks one instance per key, so an already linked switch is the
                    // same object and Contains skips it.
                    if (!subnet.Switches.Contains(sw))
                    {
                        subnet.Switches.Add(sw);
                        ChangeMonitor.Instance.SetChange(dbContext, sw, ChangeStatus.Update);
                    }
                }

                // Update changes
                ChangeMonitor.Instance.SetChange(dbContext, subnet, ChangeStatus.Update);
                // A single save commits the membership edits and all change records together.
                dbContext.SaveChanges();
            }

            // The subnet is returned after its context is disposed, with only its Switches loaded.
            return subnet;
        }

        #endregion
    }
}
