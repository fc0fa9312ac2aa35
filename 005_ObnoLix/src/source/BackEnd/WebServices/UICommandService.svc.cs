/*
 * Exposes the back end to the UI client as one WCF service contract, whose operations each forward
 * a request to a manager singleton, to a static loader on an entity type, or to the deserialized
 * entity itself, and return that result unchanged. Most operations share one shape: a try block
 * that, for most operations that change data, first calls Authentication.CheckUserAuthentication
 * and then makes a single forwarding call, and a catch that writes the exception to the debug log
 * when ConfigurationManager.Instance.IsDebugLogEnabled is set and throws it again. A client calls
 * Authenticate to get a forms authentication cookie, polls KeepAlive for changes, and calls the
 * other operations as needed. The class declares no fields, so its operations share state only
 * through the managers and static methods they reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using ObnoLix.Utility;
using CommonServersLib;
using System.Web.Security;
using System.Transactions;
using System.Collections;
using ObnoLix.Discovery;
using ObnoLix.Managers;
using ObnoLix.Security;
using ObnoLix.SiteLicenseService;
using ObnoLix.Backup;
using ObnoLix.Reports;

namespace ObnoLix.WebServices
{
    /// <summary>
    /// FormsAuthentication.SetAuthCookie in Authenticate writes to the current HTTP response, which
    /// a WCF service can reach only when the host runs it in ASP.NET compatibility mode. Allowed
    /// permits that mode without requiring it. ServiceContract on the class itself, with no
    /// separate interface, makes every method marked OperationContract part of the contract the
    /// client proxy is generated from.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed), 
        ServiceContract()]
    public class UICommandService
    {
        /// <summary>
        /// Checks the name and password with FormsAuthentication.Authenticate, which validates them
        /// against the credentials held in the application's forms configuration. A wrong pair
        /// returns false rather than throwing. This operation has no try/catch, so an exception
        /// from either call reaches the client without a debug log entry.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public bool Authenticate(string username, string password)
        {
            // Checks the username and password provided by the client and issues
            // the auth ticket as appropriate
            if (FormsAuthentication.Authenticate(username, password))
            {
                // Passing false makes the cookie non-persistent, so the ticket lasts only for the
                // browser session and is not stored across restarts. The cookie is issued only
                // after the credentials passed.
                FormsAuthentication.SetAuthCookie(username, false);
                return true;
            }
            // A failed login is an ordinary reply with no cookie written, so the client has to
            // inspect the return value itself.
            return false;
        }

        /// <summary>
        /// The ServiceKnownType list tells the data contract serializer which concrete classes may
        /// appear in the reply wherever the declared type is a base class or object. A concrete
        /// class that reaches such a member without being listed here, or known some other way,
        /// makes serialization fail with a SerializationException, so any new entity type that can
        /// show up in a Change needs its own entry.
        /// </summary>
        [OperationContract,
        FaultContract(typeof(Exception)), ServiceKnownType(typeof(SmtpConfig)),
        ServiceKnownType(typeof(PortConnection)),
        ServiceKnownType(typeof(ContactPanelPort)),
        ServiceKnownType(typeof(LogsData)),
        ServiceKnownType(typeof(ContactPanel)),
        ServiceKnownType(typeof(NotifyManager.AlarmsData)),
        ServiceKnownType(typeof(Address)),
        ServiceKnownType(typeof(Device)),
        ServiceKnownType(typeof(Location)),
        ServiceKnownType(typeof(Outlet)),
        ServiceKnownType(typeof(OutletPort)),
        ServiceKnownType(typeof(Rack)),
        ServiceKnownType(typeof(RackEquipment)),
        ServiceKnownType(typeof(SmartPanel)),
        ServiceKnownType(typeof(Scanner)),
        ServiceKnownType(typeof(Switch)),
        ServiceKnownType(typeof(SwitchPort)),
        ServiceKnownType(typeof(ScannerPort)),
        ServiceKnownType(typeof(LanPort)),
        ServiceKnownType(typeof(SmartPanelPort)),
        ServiceKnownType(typeof(PatchCord)),
        ServiceKnownType(typeof(PermGroup)),
        ServiceKnownType(typeof(MPO)),
        ServiceKnownType(typeof(Permission)),
        ServiceKnownType(typeof(User)),
        ServiceKnownType(typeof(WorkOrder)),
        ServiceKnownType(typeof(Alarm)),
        ServiceKnownType(typeof(Log)),
        ServiceKnownType(typeof(ScheduledBackup)),
        ServiceKnownType(typeof(FiberPort)),
        ServiceKnownType(typeof(CopperPort)),
        ServiceKnownType(typeof(G2Port)),
        ServiceKnownType(typeof(ScannerLicense)),
        ServiceKnownType(typeof(ReportTemplate)),
        ServiceKnownType(typeof(GeneratedReport)),
        ServiceKnownType(typeof(Subnet)),
        ServiceKnownType(typeof(General)),
        ServiceKnownType(typeof(TrapClient)),
        ServiceKnownType(typeof(TrapClientFilter)),
        ServiceKnownType(typeof(SnmpAgent)),
        ServiceKnownType(typeof(MacIp)),
        ServiceKnownType(typeof(Picture)),
        ServiceKnownType(typeof(ConnectType)),
        ServiceKnownType(typeof(Channel)),
        ServiceKnownType(typeof(Change)),
        ServiceKnownType(typeof(Cluster)),
        ServiceKnownType(typeof(Subnet)),
        ServiceKnownType(typeof(Dashboard)),
        ServiceKnownType(typeof(Server)),
        ServiceKnownType(typeof(ServerPort)),
        ServiceKnownType(typeof(PassivePanel)),
        ServiceKnownType(typeof(PassivePort)),
        ServiceKnownType(typeof(BasePanel))]
        public IEnumerable<Change> KeepAlive(DateTime requestTime, MonitoredObject[] monitoredObjects)
        {
            // Change detection is left entirely to the ChangeMonitor singleton, which gets the
            // time the client sent and the array of objects it is watching. This method adds only
            // the debug logging.
            try
            {
                // check objects:
                IEnumerable<Change> changedObjects = ChangeMonitor.Instance.GetChanges(requestTime, monitoredObjects);
                // The sequence is returned as the IEnumerable the monitor produced. If that
                // sequence is deferred, it is enumerated only when WCF serializes the reply, after
                // this try block has exited, and exceptions raised at that point skip the log
                // write below.
                return changedObjects;
            }
            catch (Exception ex)
            {
                // Every catch in this class follows this pattern: the exception is written to the
                // debug log only when the debug log flag in configuration is on, and it is then
                // thrown again.
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                // Rethrowing means the call still fails on the client side. The conditional log
                // write is the catch's only side effect.
                throw ex;
            }
        }

        /// <summary>
        /// Read-only, so no CheckUserAuthentication call comes first. The list of action names is
        /// whatever Permissions.GetAllowedActions builds.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<string> GetAllowedActions()
        {
            try
            {
                return Permissions.GetAllowedActions();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #region Locations

        /// <summary>
        /// The parent id, depth and tree flag go straight to LocationManager. How levels and asTree
        /// limit or nest the returned list is decided there, not here.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Location> GetLocations(int locationParentId, int levels, bool asTree)
        {
            try
            {
                return LocationManager.Instance.GetLocations(locationParentId, levels, asTree);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Nothing here checks the returned value, so an id with no location comes back in whatever
        /// form LocationManager gives it.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Location GetLocation(int locationId)
        {
            try
            {
                Location location = LocationManager.Instance.GetLocation(locationId);
                return location;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The parameter is overwritten with the manager's return value, so the reply carries the
        /// object LocationManager returned, not the instance the client sent.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Location AddLocation(Location location)
        {
            try
            {
                // Runs before the manager call so that, if it throws, nothing is added. That
                // exception lands in the catch below and is logged like any other failure.
                Authentication.CheckUserAuthentication();
                location = LocationManager.Instance.AddLocation(location);
                return location;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same order as AddLocation: authenticate, let the manager update, then send back the
        /// object the manager returned.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Location UpdateLocation(Location location)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                location = LocationManager.Instance.UpdateLocation(location);
                return location;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Only authentication is checked here. Any checks on locationId and newParentId belong to
        /// LocationManager.ReparentLocation.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ReparentLocation(int locationId, int newParentId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LocationManager.Instance.ReparentLocation(locationId, newParentId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Both ids are passed unchanged. Unlike ReparentLocation, the second argument names a
        /// sibling location rather than a parent.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void MoveLocation(int locationId, int beforeLocationId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LocationManager.Instance.MoveLocation(locationId, beforeLocationId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The delete is a single manager call. What happens to child locations or equipment under
        /// the deleted one is up to LocationManager.DeleteLocation.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteLocation(int locationId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LocationManager.Instance.DeleteLocation(locationId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The whole Address object from the client goes to the manager. No location id is passed
        /// alongside it.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateAddress(Address address)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LocationManager.Instance.UpdateAddress(address);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #endregion

        #region RackEquipment

        /// <summary>
        /// Gets the equipment of one rack through RackEquipmentManager's static method. The same
        /// manager method without an argument backs GetRackEquipmentList below.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<RackEquipment> GetRackEquipment(int rackId)
        {
            try
            {
                List<RackEquipment> list = RackEquipmentManager.GetRackEquipment(rackId);
                return list;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Exposed under a different name from GetRackEquipment because WCF operation names must be
        /// unique in a contract, even though both call overloads of the same manager method.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<RackEquipment> GetRackEquipmentList()
        {
            try
            {
                List<RackEquipment> list = RackEquipmentManager.GetRackEquipment();
                return list;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// A single item by its equipment id. No authentication check, since nothing is changed.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public RackEquipment GetEquipment(int equipId)
        {
            try
            {
                return RackEquipmentManager.GetEquipment(equipId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The rack id travels separately from the equipment object, and the manager decides where
        /// the new item is attached. The reply is the manager's returned instance.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public RackEquipment AddRackEquipment(RackEquipment equipment, int rackId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return RackEquipmentManager.AddRackEquipment(equipment, rackId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// A single static manager call after the authentication check. Nothing here checks whether
        /// the id exists.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteRackEquipment(int equipId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                RackEquipmentManager.DeleteRackEquipment(equipId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the manager's result rather than the argument, so values the manager changes
        /// reach the client.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public RackEquipment UpdateRackEquipment(RackEquipment equipment)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return RackEquipmentManager.UpdateRackEquipment(equipment);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// newUnum is passed through unchanged. Any check of its range against the rack is left to
        /// RackEquipmentManager.MoveRackEquipment.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void MoveRackEquipment(int equipId, int newUnum)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                RackEquipmentManager.MoveRackEquipment(equipId, newUnum);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #endregion

        #region Scanners

        /// <summary>
        /// The key string goes to the licensing manager as received. Nothing here parses or checks
        /// its format.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AddScannerLicense(int scannerID, string key)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LicensingManager.Instance.AddScannerLicense(scannerID, key);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        /// <summary>
        /// Two steps in a fixed order: ScannerManager removes the scanner's license first, then
        /// LicensingManager removes it. No transaction wraps them, so if the second call throws,
        /// the first has already taken effect and both are reported as one failure.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteScannerLicense(int scannerID)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ScannerManager.Instance.DeleteScannerLicense(scannerID);
                LicensingManager.Instance.RemoveScannerLicense(scannerID);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        /// <summary>
        /// Read-only listing through the ScannerManager singleton. GetFreeScannerLicenses below is
        /// the variant restricted by the manager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<ScannerLicense> GetScannerLicenses()
        {
            try
            {
                return ScannerManager.Instance.GetScannerLicenses();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// This is a static call on ScannerManager, unlike the Instance calls around it. The LED
        /// state is a plain bool: true asks for on, false for off.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void SetScannerPortLed(int scannerPortId, bool isLedOn)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ScannerManager.SetScannerPortLed(scannerPortId, isLedOn);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same source as GetScannerLicenses. Which licenses count as free is decided by
        /// ScannerManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<ScannerLicense> GetFreeScannerLicenses()
        {
            try
            {
                return ScannerManager.Instance.GetFreeScannerLicenses();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Takes the scanner's equipment id, not a scanner port id. The ScannerState enum reaches
        /// the client through StubForEnums as well as through this parameter.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void SetScannerState(int scannerEquipID, ScannerState state)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ScannerManager.Instance.SetScannerState(scannerEquipID, state);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The NoRef and plain loaders below are two static methods on ScannerPort. The difference
        /// between them lies in those methods; this layer only picks which one to call.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public ScannerPort GetScannerPortNoRef(int scannerPortId)
        {
            try
            {
                return ScannerPort.GetScannerPortNoRef(scannerPortId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Companion of GetScannerPortNoRef; both take the same scanner port id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public ScannerPort GetScannerPort(int scannerPortId)
        {
            try
            {
                return ScannerPort.GetScannerPort(scannerPortId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Although it lives on PanelManager, it takes a scanner port id. isActive is forwarded as
        /// is.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ActivatePanel(int scannerPortID, bool isActive)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PanelManager.Instance.ActivatePanel(scannerPortID, isActive);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Used to scan all the ports of the given scanner
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void PanelScan(int scannerEquipID)
        {
            // Authentication comes first, then the scan request goes to the ScannerManager
            // singleton with the scanner's equipment id.
            try
            {
                Authentication.CheckUserAuthentication();
                ScannerManager.Instance.PanelScan(scannerEquipID);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Enables all the ports of the device (Panel or Scanner)
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void EnablePorts(int equipID)
        {
            // Chooses the manager by the equipment's runtime type rather than by anything the
            // client sends, so one operation serves both scanners and panels.
            try
            {
                Authentication.CheckUserAuthentication();
                // The using block disposes the wrapper, and with it the entity context, once the
                // type check is done. Both manager calls run while the context is still open.
                using (WebEntityWrapper wrapper = new WebEntityWrapper())
                {
                    WebEntities context = wrapper.Context;

                    // FirstOrDefault gives null when no equipment has this EquipID, and the null
                    // check below then skips both branches. An unknown id completes silently
                    // instead of throwing.
                    RackEquipment equipment = context.RackEquipment.FirstOrDefault(p => p.EquipID == equipID);
                    if (equipment != null)
                    {
                        // Example: an id whose entity is a Scanner goes to
                        // ScannerManager.EnablePanelsPorts, which is named for the panels behind
                        // the scanner. Every other non-null equipment type falls to
                        // PanelManager.EnablePanelPorts.
                        if (equipment is Scanner)
                        {
                            ScannerManager.Instance.EnablePanelsPorts(equipID);
                        }
                        else
                        {
                            // This branch also catches equipment types that are neither scanner
                            // nor panel. Nothing here narrows it further, so PanelManager receives
                            // their ids too.
                            PanelManager.Instance.EnablePanelPorts(equipID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Panel-level LED, addressed by panel id. SetPanelPortLed below addresses a single port.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void SetPanelLed(int panelId, bool isLedOn)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PanelManager.Instance.SetPanelLed(panelId, isLedOn);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Port-level LED on a smart panel. The contact panel variant further down goes to
        /// ContactPanelManager instead.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void SetPanelPortLed(int panelPortId, bool isLedOn)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PanelManager.Instance.SetPanelPortLed(panelPortId, isLedOn);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }        

        /// <summary>
        /// The whole SmartPanelPort from the client goes to PanelManager. Nothing is returned, so a
        /// client that needs the stored state must read it again with GetPanelPort.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdatePanelPort(SmartPanelPort panelPort)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PanelManager.Instance.UpdatePanelPort(panelPort);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the base Port type. Its concrete runtime type must be one the serializer knows,
        /// or the reply cannot be written.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Port GetPortNoRef(int portId)
        {
            try
            {
                return Port.GetPortNoRef(portId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Static loader on SmartPanelPort. It has no authentication check because it only reads.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public SmartPanelPort GetPanelPort(int panelPortId)
        {
            try
            {
                return SmartPanelPort.GetPanelPort(panelPortId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Switch

        /// <summary>
        /// Unlike UpdatePanelPort, this returns the SwitchManager result, so the client gets the
        /// port as stored.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public SwitchPort UpdateSwitchPort(SwitchPort switchPort)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return SwitchManager.UpdateSwitchPort(switchPort);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read through the static SwitchPort loader.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public SwitchPort GetSwitchPort(int switchPortId)
        {
            try
            {
                return SwitchPort.GetSwitchPort(switchPortId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sends the whole subnet list for one switch id. Whether the list replaces or adds to
        /// existing subnets is decided in SwitchManager.UpdateSubnets.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateSubnets(int swId, List<Subnet> subnets)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                SwitchManager.UpdateSubnets(swId, subnets);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Backup

        /// <summary>
        /// The six scheduling values pass unchanged to BackupManager. The same signature is reused
        /// for discovery, cleanup, AD sync and SMTP schedules, and which of frequency, month,
        /// weekday, day and hour matter depends on the SchedulingType and on the receiving manager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateScheduleBackup(SchedulingType type, int frequency, int monthInYear, DayOfWeek dayOfWeek,
                                            int dayInMonth, int hour)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                BackupManager.Instance.UpdateSchedulingTime(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Only the Frequency field of the AD sync manager's schedule record is returned. If
        /// GetScheduledBackup returns null, the property access throws a NullReferenceException,
        /// which is logged and rethrown like other errors.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public int GetAdSyncFrequency()
        {
            try
            {
                return UserSynchronizationManager.Instance.GetScheduledBackup().Frequency;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Starts an immediate AD synchronisation and passes the manager's string result to the
        /// client unchanged.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public string ExecuteAdSNow()
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return UserSynchronizationManager.Instance.ADSyncNow();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same six scheduling arguments as the backup schedule, sent to DiscoveryManager instead.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateScheduleDiscovery(SchedulingType type, int frequency, int monthInYear, DayOfWeek dayOfWeek,
                                            int dayInMonth, int hour)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                DiscoveryManager.Instance.UpdateSchedulingTime(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// An immediate backup, separate from the schedule set by UpdateScheduleBackup. It does not
        /// return until BackupManager.BackupNow does.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void BackupDatabase()
        {
            try
            {
                Authentication.CheckUserAuthentication();
                BackupManager.Instance.BackupNow();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Schedules CleanupManager with the same arguments as the backup schedule.
        /// ClearDataHistory further down uses the same manager for an immediate action.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateCleanupSchedule(SchedulingType type, int frequency, int monthInYear, DayOfWeek dayOfWeek,
                                            int dayInMonth, int hour)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                CleanupManager.Instance.UpdateSchedulingTime(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Patch Cords
        /// <summary>
        /// Read-only patch cord lookup. The NoRef and full variants map to two different static
        /// methods on PortConnectionManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public PatchCord GetPatchCordNoRef(int pcId)
        {
            try
            {
                return PortConnectionManager.GetPatchCordNoRef(pcId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The argument named pcId is passed as is to GetPcByPanelPort, so callers supply whatever
        /// id that manager method expects.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public PatchCord GetPcByPanelPort(int pcId)
        {
            try
            {
                return PortConnectionManager.GetPcByPanelPort(pcId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Full patch cord lookup by id, the companion of GetPatchCordNoRef.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public PatchCord GetPatchCord(int pcId)
        {
            try
            {
                return PortConnectionManager.GetPatchCord(pcId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Used to scan the given scanner to find all the patch cords
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void PatchCordScan(int scannerEquipID)
        {
            // Same guard-then-forward order as PanelScan, but the scan requested from
            // ScannerManager is the patch cord scan.
            try
            {
                Authentication.CheckUserAuthentication();
                ScannerManager.Instance.PatchCordScan(scannerEquipID);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Whole-scanner rescan. RescanPanelPatchCords below narrows it to one port number and type
        /// on the scanner.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void RescanScannerPatchCords(int scannerEquipID)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ScannerManager.Instance.RescanScannerPatchCords(scannerEquipID);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The port is named by scanner equipment id, port number and ScannerPortType rather than
        /// by a port id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void RescanPanelPatchCords(int scannerEquipID, int scannerPortNum, ScannerPortType portType)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ScannerManager.Instance.RescanPanelPatchCords(scannerEquipID, scannerPortNum, portType);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Designates or undesignates a patch cord as a design
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DesignPatchCord(int pcId, bool isDesign)
        {
            // isDesign both sets and clears the flag: true designates, false undesignates, and the
            // id is passed unchanged.
            try
            {
                Authentication.CheckUserAuthentication();
                PortConnectionManager.DesignPatchCord(pcId, isDesign);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Designates or undesignates all patch cords connected to the ports in the panel
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ConfirmPatchCordsInPanel(int panelId, bool isDesign)
        {
            // The panel-wide form of DesignPatchCord. The single isDesign flag applies to every
            // cord the manager finds on the panel's ports.
            try
            {
                Authentication.CheckUserAuthentication();
                PortConnectionManager.ConfirmPatchCordsInPanel(panelId, isDesign);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same as ConfirmPatchCordsInPanel but scoped by scanner id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ConfirmPatchCordsInScanner(int scannerId, bool isDesign)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PortConnectionManager.ConfirmPatchCordsInScanner(scannerId, isDesign);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The operation name differs from the manager method it calls, AddPatchCordsByUserRequest.
        /// isWO travels with the list unchanged, and the list type PatchCordWoValue carries each
        /// requested cord.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AttachPCs(List<PatchCordWoValue> workOrders, bool isWO)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PortConnectionManager.AddPatchCordsByUserRequest(workOrders, isWO);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion


        /// <summary>
        /// All eight arguments pass straight to BasePanelManager. isAttach decides the direction,
        /// and the user ids, details and isWo go with the request.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AttachBasePanelToScanner(int scannerPortID, int panelID, int createdUserId, int assignedUserId, string details, bool isAttach, bool isActive, bool isWo)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                BasePanelManager.AttachBasePanelToScanner(scannerPortID, panelID, createdUserId, assignedUserId, details, isAttach, isActive, isWo);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }        
        #region WorkOrders
        /// <summary>
        /// Static loader on WorkOrder, while GetWorkOrder below goes through the WorkOrdersManager
        /// singleton. The two are separate paths, not one wrapping the other.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public WorkOrder GetWorkOrderNoRef(int woId)
        {
            try
            {
                return WorkOrder.GetWorkOrderNoRef(woId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Manager-based single work order lookup.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public WorkOrder GetWorkOrder(int woId)
        {
            try
            {
                return WorkOrdersManager.Instance.GetWorkOrder(woId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }




        /// <summary>
        /// Looks up work orders by a PortConnection object sent from the client, not by an id. The
        /// object has to deserialize as a known type.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<WorkOrder> GetWorkOrdersByPortConnection(PortConnection connection)
        {
            try
            {
                return WorkOrdersManager.Instance.GetWorkOrders(connection);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Paged read: startId and count go straight to the manager. GetWOCount gives the total a
        /// client pages against.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<WorkOrder> GetWorkOrders(int startId, int count)
        {
            try
            {
                return WorkOrdersManager.Instance.GetWorkOrders(startId, count);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The total from WorkOrdersManager.GetWorkOrdersNum, exposed under a shorter name.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public int GetWOCount()
        {
            try
            {
                return WorkOrdersManager.Instance.GetWorkOrdersNum();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Cancel, MakeDone and BackToCurrent below each take only the work order id and change its
        /// state through the manager singleton after the authentication check.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void CancelWorkOrder(int id)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                WorkOrdersManager.Instance.Cancel(id);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same guard-then-forward shape as CancelWorkOrder.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void MakeDone(int id)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                WorkOrdersManager.Instance.MakeDone(id);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same shape again, calling the manager's BackToCurrent.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void BackToCurrent(int id)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                WorkOrdersManager.Instance.BackToCurrent(id);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The assigned user travels as a separate id next to the work order object. Nothing is
        /// returned.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateWorkOrder(WorkOrder workOrder, int assignedUser)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                WorkOrdersManager.Instance.Update(workOrder, assignedUser);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Single delete goes through the manager instance.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteWorkOrder(int woId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                WorkOrdersManager.Instance.DeleteWo(woId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The batch delete is a static method on WorkOrdersManager, unlike DeleteWo above. It
        /// takes a list of WoId values.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteWorkOrders(List<WoId> ids)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                WorkOrdersManager.DeleteWorkOrders(ids);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #endregion

        #region Users

        /// <summary>
        /// The password travels as a separate argument, not inside the User object, and the
        /// constant false is passed as the fourth argument. The reply is the manager's returned
        /// user.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public User AddUser(User user, string password, TrapClientFilter filter)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // The argument is reassigned with the manager's result, so the client receives
                // what UserManager.AddUser returned.
                user = UserManager.AddUser(user, password, filter,false);
                return user;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The trap client filter is sent with the user, as in AddUser. The reply is the manager's
        /// result.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public User UpdateUser(User user, TrapClientFilter filter)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                user = UserManager.UpdateUser(user, filter);
                return user;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// false is passed as DeleteUser's second argument, unchanged by anything the client sends.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteUser(int userId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.DeleteUser(userId, false);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Lookup by user name. No authentication check is made before it.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public User GetUser(string username)
        {
            try
            {
                User user = UserManager.GetUser(username);
                return user;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Whose user counts as current is decided in UserManager.GetCurrentUser. TestSmtpSend also
        /// relies on this call.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public User GetCurrentUser()
        {
            try
            {
                User user = UserManager.GetCurrentUser();
                return user;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read-only list of every user the manager returns.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<User> GetAllUsers()
        {
            try
            {
                List<User> users = UserManager.GetAllUsers();
                return users;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Both the old and new passwords go to the manager. The bool it returns is passed back
        /// unchanged, so a failed change can come back as false rather than as an exception.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                bool success=UserManager.ChangePassword(username, oldPassword, newPassword);
                return success;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Unlike ChangePassword, no old password is needed and nothing is returned.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ResetPassword(string username, string password)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.ResetPassword(username, password);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Permissions

        /// <summary>
        /// Same reassign-and-return pattern as AddUser, for a PermGroup.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public PermGroup AddPermissionGroup(PermGroup permGroup)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                permGroup = UserManager.AddPermissionGroup(permGroup);
                return permGroup;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the manager's updated group.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public PermGroup UpdatePermissionGroup(PermGroup permGroup)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                permGroup = UserManager.UpdatePermissionGroup(permGroup);
                return permGroup;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by group id through UserManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeletePermissionGroup(int permGroupId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.DeletePermissionGroup(permGroupId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read-only, with no authentication check.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<PermGroup> GetAllGroups()
        {
            try
            {
                List<PermGroup> list = UserManager.GetAllGroups();
                return list;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Single group by id, read-only.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public PermGroup GetGroup(int permGroupId)
        {
            try
            {
                PermGroup group = UserManager.GetGroup(permGroupId);
                return group;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Membership add by two ids, both passed unchanged.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AddUserToGroup(int userId, int groupId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.AddUserToGroup(userId, groupId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The reverse of AddUserToGroup, with the same argument order.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void RemoveUserFromGroup(int userId, int groupId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.RemoveUserFromGroup(userId, groupId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read-only: the permissions of one group.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Permission> GetGroupPermissions(int groupId)
        {
            try
            {
                List<Permission> permissions = UserManager.GetGroupPermissions(groupId);
                return permissions;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The reverse lookup of GetGroupPermissions: the groups holding one permission.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<PermGroup> GetGroupsByPermission(int permissionId)
        {
            try
            {
                List<PermGroup> groups = UserManager.GetGroupsByPermission(permissionId);
                return groups;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }


        /// <summary>
        /// Returns a single root Permission. Its children travel inside that object, so the whole
        /// tree is one reply.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Permission GetPermissionTree()
        {
            try
            {
                Permission root = UserManager.GetPermissionTree();
                return root;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Single-permission grant, with the group id first and the permission id second.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AssignPermissionToGroup(int groupId, int permissionId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.AssignPermissionToGroup(groupId, permissionId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same argument order as AssignPermissionToGroup.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void RemovePermissionFromGroup(int groupId, int permissionId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.RemovePermissionFromGroup(groupId, permissionId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Batch form of AssignPermissionToGroup, taking Permission objects rather than ids.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AssignPermissionsToGroup(int groupId, List<Permission> permissions)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.AssignPermissionsToGroup(groupId, permissions);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Batch form of RemovePermissionFromGroup.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void RemovePermissionsFromGroup(int groupId, List<Permission> permissions)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                UserManager.RemovePermissionsFromGroup(groupId, permissions);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Reports

        /// <summary>
        /// Reassign-and-return pattern, for report templates.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public ReportTemplate AddReportTemplate(ReportTemplate reportTemplate)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                reportTemplate = ReportManager.AddReportTemplate(reportTemplate);
                return reportTemplate;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the manager's updated template.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public ReportTemplate UpdateReportTemplate(ReportTemplate reportTemplate)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                reportTemplate = ReportManager.UpdateReportTemplate(reportTemplate);
                return reportTemplate;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes only the template. DeleteReportTemplateWithItsGeneratedReports below is the
        /// separate operation that also removes the template's generated reports.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteReportTemplate(int reportTemplateId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ReportManager.DeleteReportTemplate(reportTemplateId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same authentication check and id, but a different ReportManager method.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteReportTemplateWithItsGeneratedReports(int reportTemplateId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ReportManager.DeleteReportTemplateWithItsGeneratedReports(reportTemplateId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }


        /// <summary>
        /// Read-only, by template id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public ReportTemplate GetReportTemplate(int reportTemplateId)
        {
            try
            {
                ReportTemplate reportTemplate = ReportManager.GetReportTemplate(reportTemplateId);
                return reportTemplate;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }


        /// <summary>
        /// Read-only list of every template ReportManager returns.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<ReportTemplate> GetAllReportTemplates()
        {
            try
            {
                List<ReportTemplate> reportTemplates = ReportManager.GetAllReportTemplates();
                return reportTemplates;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Unlike the static ReportManager calls around it, this uses the Instance and passes the
        /// constant true as the second argument. The generated report goes back to the client in
        /// the reply.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public GeneratedReport GenerateReport(int reportTemplateId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                GeneratedReport generatedReport = ReportManager.Instance.GenerateReport(reportTemplateId, true);
                return generatedReport;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one generated report by id, not a template.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteReport(int reportId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ReportManager.DeleteReport(reportId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read-only list of generated reports.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<GeneratedReport> GetAllReports()
        {
            try
            {
                List<GeneratedReport> reports = ReportManager.GetAllReports();
                return reports;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Logs

        /// <summary>
        /// Reads through the LogManager instance, while GetLogs and GetLogCount below use static
        /// methods.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Log> GetLogByUser(int userId)
        {
            try
            {
                return LogManager.Instance.GetLogByUser(userId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Paged read: entries are requested from fromLogId for count items, and the LogsData
        /// container comes back as one object.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception)), ServiceKnownType(typeof(LogsData))]
        public LogsData GetLogs(int fromLogId, int count)
        {
            try
            {
                return LogManager.GetLogs(fromLogId, count);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The total that clients page against in GetLogs.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public int GetLogCount()
        {
            try
            {
                return LogManager.GetLogsCount();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Clears the entries of one user.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ClearLogByUser(int userId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LogManager.Instance.ClearLogByUser(userId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Clears the whole log. Nothing here asks for confirmation or limits the scope.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ClearLog()
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LogManager.Instance.ClearLog();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Clears only the entries whose LogId values are in the list.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ClearLogRecords(List<LogId> ids)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LogManager.Instance.ClearLogRecords(ids);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Not marked OperationContract, so clients cannot call it. It is a static helper that must
        /// run on a thread handling a WCF request, because OperationContext.Current is null
        /// elsewhere and the first line then throws, which is logged and rethrown.
        /// </summary>
        public static String GetClientIP()
        {
            try
            {
                MessageProperties messageProperties = OperationContext.Current.IncomingMessageProperties;
                // The remote endpoint property is looked up by its standard name, and the as cast
                // gives null instead of throwing when the stored value has another type.
                RemoteEndpointMessageProperty endpointProperty =
                    messageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                return endpointProperty.Address;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }

        }

        #region Picture
        /// <summary>
        /// The image arrives whole as a byte array in one message, so its size is bounded by the
        /// binding's message limits. The int returned is what LocationManager.AddPicture returns.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public int AddPicture(string fileName, string description, byte[] imageBytes)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return LocationManager.Instance.AddPicture(fileName, description, imageBytes);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Every picture LocationManager returns, with no authentication check.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Picture> GetAllPicture()
        {
            try
            {
                List<Picture> picture = LocationManager.Instance.GetAllPicture();
                return picture;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Single picture by id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Picture GetPicture(int pictureId)
        {
            try
            {
                Picture picture = LocationManager.Instance.GetPicture(pictureId);
                return picture;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Links an existing picture to a location by ids. Both must already exist in the manager's
        /// store.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AssignPictureToLocation(int locationId, int pictureId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LocationManager.Instance.AssignPictureToLocation(locationId, pictureId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The location-side lookup of the link AssignPictureToLocation makes.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Picture GetPictureByLocation(int locationId)
        {
            try
            {
                Picture pic = LocationManager.Instance.GetPictureByLocation(locationId);
                return pic;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Changes the name and description only. The image bytes are not part of this call.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdatePicture(int pictureId, string fileName, string description)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LocationManager.Instance.UpdatePicture(pictureId, fileName, description);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by picture id through LocationManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeletePicture(int pictureId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                LocationManager.Instance.DeletePicture(pictureId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Alarms

        /// <summary>
        /// Paged alarm read, the same pattern as GetLogs. NotifyManager.AlarmsData is a nested type
        /// and is registered as a known type here.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception)), ServiceKnownType(typeof(NotifyManager.AlarmsData))]
        public NotifyManager.AlarmsData GetAlarms(int fromAlarmId, int count)
        {
            try
            {
                return NotifyManager.GetAlarms(fromAlarmId, count);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Total alarm count for paging.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public int GetAlarmsCount()
        {
            try
            {
                return NotifyManager.GetAlarmsCount();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Removes every alarm in a single static call.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteAllAlarms()
        {
            try
            {
                Authentication.CheckUserAuthentication();
                NotifyManager.DeleteAllAlarms();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The acting user id is passed with the alarm, and the reply is NotifyManager's result.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Alarm UpdateAlarm(Alarm alarm, int userId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return NotifyManager.UpdateAlarm(alarm, userId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Single alarm by id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteAlarm(int alarmId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                NotifyManager.DeleteAlarm(alarmId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Batch delete by AlarmId list.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteAlarms(List<AlarmId> ids)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                NotifyManager.DeleteAlarms(ids);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Read-only snapshot from the ConfigurationManager singleton.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Configuration GetConfiguration()
        {
            try
            {
                return ConfigurationManager.Instance.GetConfiguration();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Writes straight through ConfigWrapper under the SYS_NAME key, bypassing
        /// ConfigurationManager, which the other configuration setters use.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateServerName(string serverName)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ConfigWrapper.Instance.Write(ConfigWrapper.SYS_NAME, serverName);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Sets the address through ConfigurationManager. GetSiteLicenseIp reads a value back
        /// through ConfigWrapper directly.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateSiteLicenseIp(string ip)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ConfigurationManager.Instance.UpdateSiteLicenseIP(ip);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The name is forwarded unchanged to ConfigurationManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateServerWanName(string name)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ConfigurationManager.Instance.UpdateServerWanName(name);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Only the name is sent. Any switch between databases is done by ConfigurationManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateDatabaseName(string dbName)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ConfigurationManager.Instance.UpdateDatabaseName(dbName);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Create, convert and delete below all address a database by name and go through
        /// ConfigurationManager. Create and convert return a DbInfo describing the result.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public DbInfo CreateDatabase(string dbName)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return ConfigurationManager.Instance.CreateNewDatabase(dbName);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same shape as CreateDatabase, calling ConvertDatabase.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public DbInfo ConvertDatabase(string dbName)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return ConfigurationManager.Instance.ConvertDatabase(dbName);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by name. Nothing here checks the name against the current database first.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteDatabase(string dbName)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ConfigurationManager.Instance.DeleteDatabase(dbName);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read-only list of DbInfo entries.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<DbInfo> GetDatabases()
        {
            try
            {
                return ConfigurationManager.Instance.GetDatabases();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the CurrentCulture property as a string, with no conversion here.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public string GetCurrentCulture()
        {
            try
            {
                return ConfigurationManager.Instance.CurrentCulture;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the culture string unchanged. Parsing and validating it is up to
        /// ConfigurationManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ChangeCulture(string culture)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ConfigurationManager.Instance.ChangeCulture(culture);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same six scheduling arguments, sent to the AD sync manager. This operation has no
        /// try/catch, so exceptions reach the client without a debug log entry.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateADSchedule(SchedulingType type, int frequency, int monthInYear, DayOfWeek dayOfWeek,
                                            int dayInMonth, int hour)
        {
            Authentication.CheckUserAuthentication();
            UserSynchronizationManager.Instance.UpdateSchedulingTime(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
        }


        /// <summary>
        /// Sets the group name through ConfigurationManager. GetADGroup below reads it back the
        /// same way.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void SetADGroup(string groupName)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                ConfigurationManager.Instance.SetADGroup(groupName);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read-only, with no authentication check.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public string GetADGroup()
        {
            try
            {
                return ConfigurationManager.Instance.GetADGroup();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        
        #endregion

        /// <summary>
        /// The two constant flags true and false are passed to ChannelManager.GetChannel unchanged.
        /// The client controls only the id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Channel GetChannel(int id)
        {
            try
            {
                return ChannelManager.Instance.GetChannel(id, true, false);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Reads the General object from the licensing manager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public General GetGeneral()
        {
            try
            {
                return LicensingManager.Instance.GetGeneral();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Licensing
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void ValidateLicense()
        {
            // Authentication comes first, then LicensingManager.Validate runs. Nothing is
            // returned, so the result appears only as an exception or as state the manager keeps.
            try
            {
                Authentication.CheckUserAuthentication();
                LicensingManager.Instance.Validate();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Reads the literal key SiteLicenseIP through ConfigWrapper. The setter goes through
        /// ConfigurationManager.UpdateSiteLicenseIP instead.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public string GetSiteLicenseIp()
        {
            try
            {
                return ConfigWrapper.Instance.Read("SiteLicenseIP");
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #region Discovery

        /// <summary>
        /// Calls ExecuteGlobal with RequestType.Manual and the constant false.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void StartSpecificDiscovery()
        {
            try
            {
                Authentication.CheckUserAuthentication();
                DiscoveryManager.Instance.ExecuteGlobal(RequestType.Manual, false);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Queues discovery for one switch, tagged as a manual request.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void StartSwitchDiscovery(int switchId)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                DiscoveryManager.Instance.AddSwitchRequest(switchId, RequestType.Manual);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public Subnet AddDiscoverySubnet(Subnet subnet)
        {
            // The switch list is copied with ToList before Clear, so emptying subnet.Switches does
            // not empty tempSwitchList.
            try
            {
                Authentication.CheckUserAuthentication();
                List<Switch> tempSwitchList = subnet.Switches.ToList<Switch>();
                // The subnet is stored with an empty switch collection, and the switch links are
                // written in a second step.
                subnet.Switches.Clear();
                // subnet.Id is read only after this add, so the following step depends on the add
                // having set the id on this same object.
                SubnetManager.AddDiscoverySubnet(subnet);
                // The reply is the value UpdateDiscoverySwitches returns, not the object passed to
                // AddDiscoverySubnet. Example: a subnet sent with three switches is added with
                // none, and then its three switches are written against the new id.
                return SubnetManager.UpdateDiscoverySwitches(subnet.Id, tempSwitchList);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public Subnet UpdateDiscoverySubnet(Subnet subnet)
        {
            try
            {
                // Switch links are written first and the subnet fields second, and the reply is
                // the second call's result. If subnet.Switches is null, ToList throws an
                // ArgumentNullException before anything is written.
                Authentication.CheckUserAuthentication();

                //Update Subnet Switches
                SubnetManager.UpdateDiscoverySwitches(subnet.Id, subnet.Switches.ToList<Switch>());
                return SubnetManager.UpdateDiscoverySubnet(subnet);

            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Unlike most read operations, this read calls CheckUserAuthentication before listing the
        /// switches.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Switch> GetAllSwitches()
        {
            try
            {
                Authentication.CheckUserAuthentication();
                return RackEquipmentManager.GetSwitches();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes the subnet by id through SubnetManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteDiscoverySubnet(int id)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                SubnetManager.DeleteDiscoverySubnet(id);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Read-only DiscoveryInfo from SubnetManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public DiscoveryInfo GetDiscovery()
        {
            try
            {
                return SubnetManager.GetDiscovery();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns nothing and has no try/catch. The SNMP result is not sent back in the reply, and
        /// exceptions reach the client without a debug log entry.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void GetSnmpDetails(string ip)
        {
            Authentication.CheckUserAuthentication();
            DiscoveryManager.Instance.SnmpGet(ip);
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public List<MacIp> GetMacIps()
        {
            try
            {
                return MacIp.GetMacIps();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// From here through UpdateSnmpAgent, no try/catch is used. Errors go to the client without
        /// the debug log write, and only the changing calls check authentication.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public TrapClient AddTrapClient(TrapClient trapClient, TrapClientFilter filter)
        {
            Authentication.CheckUserAuthentication();
            return TrapsManager.Instance.AddTrapClient(trapClient, filter);
        }

        /// <summary>
        /// Same pairing of client and filter as AddTrapClient.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public TrapClient UpdateTrapClient(TrapClient trapClient, TrapClientFilter filter)
        {
            Authentication.CheckUserAuthentication();
            return TrapsManager.Instance.UpdateTrapClient(trapClient, filter);
        }

        /// <summary>
        /// Removes a trap client by id.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void RemoveTrapClient(int id)
        {
            Authentication.CheckUserAuthentication();
            TrapsManager.Instance.RemoveTrapClient(id);
        }

        /// <summary>
        /// Read-only, with neither an authentication check nor logging.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<TrapClient> GetTrapClients()
        {
            return TrapsManager.Instance.GetTrapClients();
        }

        /// <summary>
        /// Read-only.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public SnmpAgent GetSnmpAgent()
        {
            return SnmpAgentManager.Instance.GetSnmpAgent();
        }

        /// <summary>
        /// The constant false is passed with the agent, and the client cannot change it.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateSnmpAgent(SnmpAgent agent)
        {
            Authentication.CheckUserAuthentication();
            SnmpAgentManager.Instance.UpdateSnmpAgent(agent, false);
        }
        #endregion

        #region Smtp

        /// <summary>
        /// Despite the method name, the record returned here is SmtpManager's schedule.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public ScheduledBackup GetSmtpSchedule()
        {
            return SmtpManager.Instance.GetScheduledBackup();
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public void UpdateSmtpSchedule(SchedulingType type, int frequency, int monthInYear, DayOfWeek dayOfWeek,
                                        int dayInMonth, int hour)
        {
            Authentication.CheckUserAuthentication();

            // Same six scheduling arguments, sent to SmtpManager.
            SmtpManager.Instance.UpdateSchedulingTime(type, frequency, monthInYear, dayOfWeek, dayInMonth, hour);
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public SmtpConfig GetSmtpConfig()
        {
            // Static read, with no try/catch.
            return SmtpManager.GetSmtpConfig();
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public SmtpConfig UpdateSmtpConfig(SmtpConfig config)
        {
            Authentication.CheckUserAuthentication();


            // Returns the configuration that SmtpManager.UpdateSmtpConfig hands back.
            return SmtpManager.UpdateSmtpConfig(config);
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public string TestSmtpSend()
        {
            Authentication.CheckUserAuthentication();
            // Sends the fixed text "Test message" through SmtpManager to the user returned by
            // GetCurrentUser, and passes the manager's string result back to the client.
            return SmtpManager.Instance.SendMail("Test message", UserManager.GetCurrentUser());
        }
        #endregion

        #region Cluster
        /// <summary>
        /// A cluster is created from a name plus the switch list sent by the client.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Cluster AddCluster(string clusterName, List<Switch> switches)
        {
            Authentication.CheckUserAuthentication();
            return ClusterManager.AddCluster(clusterName, switches);
        }

        /// <summary>
        /// The edited cluster and its new switch list travel together.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Cluster EditCluster(Cluster cluster, List<Switch> switches)
        {
            Authentication.CheckUserAuthentication();
            return ClusterManager.EditCluster(cluster, switches);
        }

        /// <summary>
        /// Deletes the cluster by id through ClusterManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteCluster(int id)
        {
            Authentication.CheckUserAuthentication();
            ClusterManager.DeleteCluster(id);
        }

        /// <summary>
        /// A static read on Cluster, not through ClusterManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Cluster> GetClusters()
        {
            return Cluster.GetClusters();
        }
        #endregion

        #region Dashboard
        /// <summary>
        /// Read-only list of dashboard configurations.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Dashboard> GetDashboardConfigs()
        {
            return DashboardManager.GetDashboardConfigs();
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public bool GetDataCollectionState()
        {
            // Reports the HistoryCollector's state. EnableDataCollection below sets it.
            return HistoryCollector.Instance.GetDataCollectionState();
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public Dashboard AddDashboardConfig(Dashboard newDashboard)
        {
            // Returns the stored dashboard that DashboardManager hands back.
            Authentication.CheckUserAuthentication();
            return DashboardManager.AddDashboardConfig(newDashboard);
        }
        [OperationContract, FaultContract(typeof(Exception))]
        public Dashboard UpdateDashboardConfig(Dashboard dashboard)
        {
            Authentication.CheckUserAuthentication();
            // Same pattern as AddDashboardConfig.
            return DashboardManager.UpdateDashboardConfig(dashboard);
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public void DeleteDashboardConfig(Dashboard dashboard)
        {
            Authentication.CheckUserAuthentication();
            // Takes the whole Dashboard object rather than an id.
            DashboardManager.DeleteDashboardConfig(dashboard);
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public void SendDataToDashboard()
        {
            Authentication.CheckUserAuthentication();

            // The history collector sends first and the alarm collector second. If the first call
            // throws, the second does not run.
            HistoryCollector.Instance.SendDataToDashboard();
            DashboardAlarmCollector.Instance.SendDataToDashboard();
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public void EnableDataCollection(bool isEnabled)
        {
            Authentication.CheckUserAuthentication();

            // Example: true gives SchedulingType.Hourly and false gives SchedulingType.Nothing,
            // and both collectors then receive that same type.
            SchedulingType type = isEnabled ? SchedulingType.Hourly : SchedulingType.Nothing;

            // Each collector gets its own DEFAULT_FREQUENCY. Month 0, Sunday, day 0 and hour 0 are
            // fixed fillers for the signature, so collection can only be switched between hourly
            // and off here.
            HistoryCollector.Instance.UpdateSchedulingTime(type, HistoryCollector.DEFAULT_FREQUENCY, 0,
                    DayOfWeek.Sunday, 0, 0);

            DashboardAlarmCollector.Instance.UpdateSchedulingTime(type, DashboardAlarmCollector.DEFAULT_FREQUENCY, 0,
                    DayOfWeek.Sunday, 0, 0);

        }

        [OperationContract, FaultContract(typeof(Exception))]
        public void ClearDataHistory()
        {
            Authentication.CheckUserAuthentication();

            // An immediate clear through CleanupManager, separate from the cleanup schedule.
            CleanupManager.Instance.ClearDataHistory();
        }
        #endregion

        #region Manage Ports Status

        #region Server

        [OperationContract, FaultContract(typeof(Exception))]
        public ServerPort GetServerPort(int portId)
        {
            try
            {
                // Static loader on ServerPort.
                return ServerPort.GetServerPort(portId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public ServerPort UpdateServerPort(ServerPort port)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // Update runs on the object deserialized from the client, and its return value is
                // what the client receives. The update, passive, outlet, device and contact port
                // operations below all follow this pattern.
                return port.Update();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #endregion

        #region PassivePanel

        [OperationContract, FaultContract(typeof(Exception))]
        public PassivePort GetPassivePort(int panelPortId)
        {
            try
            {
                // Static loader on PassivePort, by panel port id.
                return PassivePort.GetPort(panelPortId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public PassivePort UpdatePassivePort(PassivePort port)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // Same self-update pattern as UpdateServerPort.
                return port.Update();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #endregion

        #region Outlet

        [OperationContract, FaultContract(typeof(Exception))]
        public OutletPort GetOutletPort(int portId)
        {
            try
            {
                // Static loader on OutletPort.
                return OutletPort.GetPort(portId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public OutletPort UpdateOutletPort(OutletPort port)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // Same self-update pattern, returning the updated OutletPort.
                return port.Update();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #endregion

        #region Device

        [OperationContract, FaultContract(typeof(Exception))]
        public void RescanChanneState(CopperPort port)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // Rescan is called on the CopperPort the client sent. Nothing is returned, so the
                // rescanned state has to be read again.
                port.Rescan();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public DevicePort GetDevicePort(int portId)
        {
            try
            {
                // Static loader on DevicePort.
                return DevicePort.GetDevicePort(portId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public DevicePort UpdateDevicePort(DevicePort port)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // Same self-update pattern for device ports.
                return port.Update();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
        #endregion
        #region ContactPanel

        [OperationContract, FaultContract(typeof(Exception))]
        public ContactPanelPort GetContactPort(int panelPortId)
        {
            try
            {
                // Static loader on ContactPanelPort.
                return ContactPanelPort.GetPort(panelPortId);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public void SetContactPanelPortLed(int contactPanelPortId, bool isLedOn)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // Contact panel LEDs go through ContactPanelManager, not PanelManager as smart
                // panel port LEDs do.
                ContactPanelManager.Instance.SetPanelPortLed(contactPanelPortId, isLedOn);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public ContactPanelPort UpdateContactPort(ContactPanelPort port)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                // Same self-update pattern for contact panel ports.
                return port.Update();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #endregion

        #endregion

        [OperationContract, FaultContract(typeof(Exception))]
        public DateTime GetServerTime()
        {
            // DateTime.Now is the server's local clock. Marking it Unspecified makes the
            // serializer write it with no time zone offset, so the client receives the server's
            // wall-clock value, for example 14:30, and not a time shifted into its own zone.
            DateTime serverTime = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);
            return serverTime;
        }

        /// <summary>
        /// The body is empty. Listing these enums as parameters puts each of them into the service
        /// metadata, so a generated client proxy gets their definitions even where no other
        /// operation uses them directly.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void StubForEnums(LocationType locationType, EquipmentType equipmentType,
                                    PoeMode poeMode, PoeOption poeOption, ScannerState scannerState,
                                    ScannerPortType portType, PanelHWType panelHwType, ConnectType connectType,
                                    OutletStatus outletStatus, SchedulingType backupType, WoStatus woStatus,
                                    AlarmStatus alarmStatus, AlarmsCategory alarmCategory, SecurityLevel securityLevel,
                                    DeviceType deviceType, ScannerPortType scannerPortType, CableType cableType,
                                    CableColor cableColor, LogCategory logCategory, OutletServerStatus outletServerStatus,
                                    ReportTemplateCategory reportTemplateCategory, LicenseResponseResult result,
                                    LicenseLocalResult result2, PermGroupType permGroupType, TrapType trap,
                                    ConnectorType connectorType, ChannelConnectType channelConnectType, 
                                    PanelVersion copperHwType, Port.Side portSide, Port.FrontState frontState, 
                                    Port.BackState backState, PortConnection.ConnectionStatus connstatus,
                                    CassetteType cassetteType, CassettePortsOrientation cassettePortsOrientation,
                                    PortOrientation portOrientation, ChannelType chanelType, BoxType boxType)
        {
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public void WriteDebugLog(string message)
        {
            // Writes the client's text to the debug log only when debug logging is enabled. It has
            // no authentication check and no try/catch.
            CommonServersLib.LogDebug.WriteDebug(ConfigurationManager.Instance.IsDebugLogEnabled, message);
        }

        [OperationContract, FaultContract(typeof(Exception))]
        public List<PortConnection> GetPortConnectionsList()
        {
            try
            {
                // Read-only list of port connections from RackEquipmentManager.
                List<PortConnection> connections = RackEquipmentManager.GetPortConnections();
                return connections;
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The list of PortToAttach values goes with the two user ids, the details and isWo to
        /// PortConnectionManager. DetachPorts below has the same signature for the reverse action.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void AttachPorts(List<PortToAttach> portsToAttach, int createdUserId,
                                int assignedUserId, string details , bool isWo)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PortConnectionManager.AttachPorts(portsToAttach, createdUserId, assignedUserId, details, isWo);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The mirror of AttachPorts, calling DetachPorts on the same manager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public void DetachPorts(List<PortToAttach> portsToDetach, int createdUserId,
                                int assignedUserId, string details, bool isWo)
        {
            try
            {
                Authentication.CheckUserAuthentication();
                PortConnectionManager.DetachPorts(portsToDetach, createdUserId, assignedUserId, details, isWo);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        #region Assets Supported By The System

        /// <summary>
        /// Read-only list of supported assets from AssetsManager.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public List<Asset> GetSupportedAssets()
        {
            try
            {
                return AssetsManager.Instance.GetSupportedAssets();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }

        /// <summary>
        /// The dictionary keys are AssetPort objects. The data contract serializer sends a
        /// dictionary as a list of key/value pairs, so the client rebuilds the mapping from that
        /// list.
        /// </summary>
        [OperationContract, FaultContract(typeof(Exception))]
        public Dictionary<AssetPort, List<AssetPort>> GetSupportedConnections()
        {
            try
            {
                return AssetsManager.Instance.GetSupportedConnections();
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;                
            }
        }

        #endregion

        [OperationContract, FaultContract(typeof(Exception))]
        public List<Outlet> RefreshOutletsState(List<OutletId> ids)
        {
            try
            {
                // Takes a list of OutletId values and returns the outlets LocationManager gives
                // back for them. No authentication check runs before it.
                return LocationManager.Instance.RefreshOutletsState(ids);
            }
            catch (Exception ex)
            {
                LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, ex);
                throw ex;
            }
        }
    }
}
