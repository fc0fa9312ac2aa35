/*
 * Serves location-tree, address and floor-picture operations against the WebEntities model through
 * one shared LocationManager instance. Most methods open a WebEntityWrapper per call, work through
 * its Context, and hand back entities after that wrapper is disposed. Reads that return locations
 * run them through ReplaceLocationClasses, which swaps Rack, Outlet and Device entries for
 * instances loaded by their derived types, and they prefetch ports and connections so later
 * navigation finds them already tracked. Adding, updating and deleting a location take the write
 * side of a shared ReaderWriterLock, save, record a ChangeMonitor entry and write a user log line.
 * Reparent and move go straight to stored procedures.
 */
#region || using directives ||

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Linq;
using System.Data.Entity;
using System.Data;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Linq.Expressions;
using PropertiesHelper.Resources.Exceptions;
using ObnoLix.Security;
using System.Runtime.Serialization;
using System.Threading;
using System.Data.Objects.DataClasses;
#endregion

namespace ObnoLix
{


    /// <summary>
    /// Data contract carrying one outlet's location ID; RefreshOutletsState takes a list of these
    /// and projects them to plain ints.
    /// </summary>
    [DataContract]
    public class OutletId
    {
        [DataMember]
        public int Id { get; set; }
    }

    /// <summary>
    /// Singleton: the private constructor and static m_Instanse mean every caller shares one
    /// instance and therefore one m_locker; Dispose does nothing.
    /// </summary>
    public class LocationManager : IDisposable
    {
        /// <summary>
        /// Created by the static initializer, so the instance exists before the first Instance
        /// access.
        /// </summary>
        static LocationManager m_Instanse = new LocationManager();
        public static LocationManager Instance { get { return m_Instanse; } }
        /// <summary>
        /// Taken for writing by AddLocation, UpdateLocation and DeleteLocation, so those three
        /// never overlap each other; DeleteLocation re-enters it through its recursive call on
        /// children, and no method here takes the reader side.
        /// </summary>
        ReaderWriterLock m_locker = new ReaderWriterLock();

        private LocationManager()
        {
        }

        #region IDisposable
        public void Dispose()
        {
        }
        #endregion

        #region services
        /// <summary>
        /// Returns every location with its Address eagerly loaded in one query; unlike the overload
        /// below, it makes no ReplaceLocationClasses pass and prefetches no ports.
        /// </summary>
        internal List<Location> GetLocations()
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                List<Location> locationsFromDB = context.Locations.Include("Address").ToList();
                return locationsFromDB;
            }
        }

        /// <summary>
        /// Loads the rows GetLocationByParentID returns for locationParentId and levels, links
        /// parents and children in memory, and returns the roots. With asTree true the roots are
        /// the direct children of locationParentId plus any location with no parent; with asTree
        /// false every loaded location is returned in a flat list, with the parent/child links
        /// still set. Example: parent 5, rows 7 (parent 5) and 9 (parent 7): asTree gives [7] with
        /// 9 added under 7; asTree false gives 7 and 9.
        /// </summary>
        internal List<Location> GetLocations(
            int locationParentId,
            int levels,
            bool asTree)
        {
            // this line for performance measurement
            DateTime start = DateTime.Now;

            using (var dbservice = new WebEntityWrapper())
            {
                // Get all the addresses for the following floors refresh.
                // The instanses of the addresses will be found in the context.
                WebEntities context = dbservice.Context;
                // The result is discarded; the query runs only for its side effect of filling the
                // context before LoadReference is called in the loop below.
                context.Addresses.ToList();
                List<Location> topLevelLocations = new List<Location>();
                ObjectResult<Location> locations = context.GetLocationByParentID(
                    locationParentId, levels);


                // Keyed by LocationID; ToDictionary throws if the procedure returns the same ID
                // twice.
                Dictionary<int, Location> locationDict = locations.ToDictionary(loc => loc.LocationID);
                // Must come before the linking loop, so the parent/child links and the
                // Outlet/Device type checks below work on the swapped-in derived instances rather
                // than the detached originals.
                this.ReplaceLocationClasses(context, locationDict, false);                
                // this line for performance measurement
                DateTime end = DateTime.Now;

                #region pre-fetch ports and their connections.
                // Loads all ports and port connections into the context before RefreshPortsStates
                // runs on outlets and devices in the loop.
                context.Ports.ToList();
                context.PortConnections.ToList();
                #endregion
                foreach (Location location in locationDict.Values)
                {
                    if (location.ParentID != null)
                    {
                        if ((location.ParentID == locationParentId) || !asTree)
                        {
                            topLevelLocations.Add(location);
                        }
                        // A parent that is not among the loaded rows leaves the child without a
                        // Parent link; such a child still appears in the result when its ParentID
                        // equals locationParentId or asTree is false.
                        if (locationDict.ContainsKey((int)location.ParentID))
                        {
                            Location parent = locationDict[(int)location.ParentID];
                            parent.AddChild(location);
                            location.Parent = parent;
                        }
                    }
                    else
                    {
                        // Locations with no parent are always roots, whatever asTree is.
                        topLevelLocations.Add(location);
                    }
                    // These type checks rely on ReplaceLocationClasses having put the derived
                    // instances into the dictionary.
                    if (location is Outlet || location is Device)
                    {
                        location.RefreshPortsStates(context, true);
                    }
                    WebEntities.LoadReference(location.AddressReference);
                }
                return topLevelLocations;
            }
        }

        /// <summary>
        /// Looks up one location through Location.GetLocationById in a fresh context; the returned
        /// entity outlives the disposed wrapper.
        /// </summary>
        public Location GetLocation(int locationId)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                return Location.GetLocationById(locationId, context);
            }
        }

        /// <summary>
        /// updates rack's changedFlag
        /// </summary>
        /// <param name="context">Database context parameter. can't be null</param>
        /// <param name="location">location to be updated type of rack. Can't be null. If type is not rack, no changa has been performed</param>
        /// <param name="attachedLocation">attached rack</param>
        private void UpdateLocationAsRack(WebEntities context, Location location, Location attachedLocation)
        {
            // Flags a rack as moved when the incoming NumberOfU differs from the stored one;
            // attachedLocation is cast to Rack, so when location is a Rack the stored entity must
            // be one too. Example: stored 42 against incoming 45 records ChangeStatus.Move, while
            // equal values record nothing.
            if (
                (location as Rack) != null
                && ((Rack)location).NumberOfU != (attachedLocation as Rack).NumberOfU)
            {
                ChangeMonitor.Instance.SetChange(context, location, ChangeStatus.Move);
            }
        }

        /// <summary>
        /// Hands the reparent to the LocationReparent stored procedure over its own
        /// EntityConnection, outside any WebEntityWrapper context and without m_locker; no
        /// change-monitor entry or log line is written here.
        /// </summary>
        internal void ReparentLocation(int locationId, int newParentId)
        {
            using (EntityConnection cn = new EntityConnection(ConfigurationManager.Instance.EntityConnectionString))
            {
                cn.Open();
                using (EntityCommand command = cn.CreateCommand())
                {
                    command.CommandText = "WebEntities.LocationReparent";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("LocationID", locationId);
                    command.Parameters.AddWithValue("NewParentID", newParentId);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Moves a location in front of beforeLocationId through the LocationMove stored procedure,
        /// with the same direct-connection pattern as ReparentLocation.
        /// </summary>
        internal void MoveLocation(int locationId, int beforeLocationId)
        {
            using (EntityConnection cn = new EntityConnection(ConfigurationManager.Instance.EntityConnectionString))
            {
                cn.Open();
                using (EntityCommand command = cn.CreateCommand())
                {
                    command.CommandText = "WebEntities.LocationMove";
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("LocationID", locationId);
                    command.Parameters.AddWithValue("BeforeLocationID", beforeLocationId);
                    command.ExecuteNonQuery();
                }
            }            
        }

        /// <summary>
        /// Inserts a new location under the write lock, then records the insert and logs it with
        /// the parent's name and type.
        /// </summary>
        internal Location AddLocation(Location location)
        {
            using (new Locker(m_locker, LockerType.Write))
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                // The parent is read only for the log message; a location without ParentID logs an
                // empty parent name and type.
                Location parent = location.ParentID.HasValue ? Location.GetLocationById(location.ParentID.Value, context) : null;
                // Runs before the first SaveChanges, so whatever it sets on the entity is written
                // with the insert.
                location.SetSequentialNum(context);
                context.AddToLocations(location);
                // The first save must precede SetChange so the change is recorded against the
                // stored row and LocationID is available to the log; the second save persists
                // whatever SetChange did in the context.
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, location, ChangeStatus.Insert);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.Location, String.Format(Resources.LogsResources.Log_LocationAdded,
                    location.LocationID, location.Name, parent == null ? "" : parent.Name, parent == null ? "" : ((LocationType)parent.Type).ToString()),
                    UserManager.GetCurrentUser(), System.Diagnostics.TraceEventType.Information);
                return location;
            }
        }

        /// <summary>
        /// Copies the incoming detached location's scalar values onto the tracked copy with
        /// ApplyCurrentValues, then returns the tracked entity rather than the argument.
        /// </summary>
        internal Location UpdateLocation(Location location)
        {
            using (new Locker(m_locker, LockerType.Write))
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                Location attachedLocation = Location.GetLocationById(location.LocationID, context);
                // Captured before ApplyCurrentValues overwrites Name; the log format receives it
                // twice.
                string oldName = attachedLocation.Name;
                // Must run before ApplyCurrentValues, because afterwards attachedLocation would
                // already carry the new NumberOfU and the comparison would always find them equal.
                UpdateLocationAsRack(context, location, attachedLocation);
                context.ApplyCurrentValues<Location>("Locations", location);
                ChangeMonitor.Instance.SetChange(context, attachedLocation, ChangeStatus.Update);
                context.SaveChanges();
                Location parent = attachedLocation.ParentID.HasValue ? Location.GetLocationById(attachedLocation.ParentID.Value, context) : null;
                LogManager.AddLog(Category.User, LogCategory.Location, String.Format(Resources.LogsResources.Log_LocationUpdated,
                    oldName, oldName, attachedLocation.LocationID, attachedLocation.Name, parent == null ? "" : parent.Name, parent == null ? "" : ((LocationType)parent.Type).ToString()),
                    UserManager.GetCurrentUser(), System.Diagnostics.TraceEventType.Information);
                return attachedLocation;
            }
        }

        /// <summary>
        /// Deletes a location and its whole subtree depth-first: each child is deleted in its own
        /// recursive call, with its own context and save, before the location's ports, rack
        /// equipment, alarms, address and row are removed.
        /// </summary>
        internal void DeleteLocation(int locationId)
        {
            using (new Locker(m_locker, LockerType.Write))
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                Location location = Location.GetLocationById(locationId, context);
                // ToList materializes the child list before recursing, so the query is not still
                // being enumerated while nested calls save.
                foreach (Location child in context.Locations.Where(l => l.ParentID == locationId).ToList())
                {
                    DeleteLocation(child.LocationID);
                }
                // A one-entry dictionary lets the shared ReplaceLocationClasses swap the entity
                // for its Rack, Outlet or Device instance; the variable must be reread from the
                // dictionary afterwards, since the original object was detached.
                Dictionary<int, Location> locationDict = new Dictionary<int, Location> { { locationId, location } };
                ReplaceLocationClasses(context, locationDict, false);
                location = locationDict[locationId];
                WebEntities.LoadReference(location.AddressReference);
                // Ports are loaded here so the outlet and device cleanups below have them to
                // detach and delete.
                location.Ports.Load();
                CleanupIfOutlet(location, context);
                CleanupIfDevice(location, context);
                CleanupIfRack(location);
                NotifyManager.DeleteLocationAlarms(new int[] { locationId });
                Location parent = location.ParentID.HasValue ? Location.GetLocationById(location.ParentID.Value, context) : null;
                // Formatted before DeleteObject, while name and parent are still readable; it is
                // logged only after SaveChanges succeeds.
                string message = String.Format(Resources.LogsResources.Log_LocationDeleted,
                    location.LocationID, location.Name, parent == null ? "" : parent.Name, parent == null ? "" : ((LocationType)parent.Type).ToString());
                ChangeMonitor.Instance.SetChange(context, location, ChangeStatus.Delete);
                if (location.Address != null)
                {
                    // The attached address row is deleted together with the location in the same
                    // save.
                    context.DeleteObject(location.Address);
                }
                context.DeleteObject(location);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.Location, message, UserManager.GetCurrentUser(), System.Diagnostics.TraceEventType.Information);
            }
        }

        /// <summary>
        /// Inserts an address and returns the same instance after the save.
        /// </summary>
        internal Address AddAddress(Address address)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                context.AddToAddresses(address);
                context.SaveChanges();
                return address;
            }
        }

        internal void UpdateAddress(Address address)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                // Loading by ID puts the stored address into the context, which ApplyCurrentValues
                // needs: it throws when no tracked entity has the given key.
                Address addr = Address.GetAddressById(address.AddressID, context);
                context.ApplyCurrentValues<Address>("Addresses", address);
                context.SaveChanges();
            }
        }
        #endregion // services

        #region pictures
        /// <summary>
        /// Stores an uploaded image and returns its new ID, or returns 0 without touching the
        /// database when the file name does not end in .jpeg, .jpg or .png, ignoring case. Example:
        /// "Floor.PNG" is stored; "floor.gif" returns 0.
        /// </summary>
        internal int AddPicture(string fileName, string description, byte[] imageBytes)
        {
            if (!fileName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase)
                && !fileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase)
                && !fileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                Picture picture = new Picture();
                picture.Image = imageBytes;
                picture.Description = description;
                picture.FileName = fileName;
                context.AddToPictures(picture);
                context.SaveChanges();

                // Same two-save pattern as AddLocation: the picture row is saved before its insert
                // is recorded.
                ChangeMonitor.Instance.SetChange(context, picture, ChangeStatus.Insert);
                context.SaveChanges();
                return picture.ID;
            }
        }

        /// <summary>
        /// Returns all pictures with IsUsed set when at least one location references one; Include
        /// loads Locations in the same query, so the count needs no extra query per picture.
        /// </summary>
        internal List<Picture> GetAllPicture()
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                List<Picture> res = context.Pictures.Include("Locations").ToList();
                foreach (Picture picture in res)
                {
                    picture.IsUsed = picture.Locations.Count > 0;
                }
                return res;
            }
        }

        internal Picture GetPicture(int pictureId)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                // An unknown ID throws InvalidOperationException rather than returning null.
                Picture picture = context.Pictures.FirstOrDefault(pic => pic.ID == pictureId);
                if (picture == null)
                {
                    throw new InvalidOperationException(string.Format(ExceptionsResources.Picture_NotExists, pictureId));
                }
                return picture;
            }
        }

        // assigns existing floor picture to the floor
        internal void AssignPictureToLocation(int locationId, int pictureId)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                // Picture is included so the old assignment is known before it is replaced.
                Location location = context.Locations.Include("Picture").FirstOrDefault(loc => loc.LocationID == locationId);
                if (location == null)
                {
                    throw new InvalidOperationException(
                        string.Format(ExceptionsResources.Location_NotExists, locationId));
                }

                Picture picture = context.Pictures.Include("Locations").FirstOrDefault(pic => pic.ID == pictureId);
                if (picture == null)
                {
                    throw new InvalidOperationException(
                        string.Format(ExceptionsResources.Picture_NotExists, pictureId));
                }
                // check if the location is already assigned the picture then we have to update the old picture
                // so the client will refrech the images
                if (location.Picture != null)
                {
                    ChangeMonitor.Instance.SetChange(context, location.Picture, ChangeStatus.Update);
                }
                // Replaces the reference; the previous picture row itself is kept.
                location.Picture = picture;
                ChangeMonitor.Instance.SetChange(context, picture, ChangeStatus.Update);
                context.SaveChanges();
            }
        }

        internal Picture GetPictureByLocation(int locationId)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                Location location = context.Locations
                    .Include("Picture")
                    .FirstOrDefault(loc => loc.LocationID == locationId);
                // An unknown location and a location without a picture throw the same exception.
                if (location == null || location.Picture == null)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            "Location with ID={0} does not exist or has no picture",
                            locationId));
                }
                return location.Picture;
            }
        }

        // updates existing floor picture
        internal void UpdatePicture(int pictureId, string fileName, string description)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                Picture picture = context.Pictures.FirstOrDefault(pic => pic.ID == pictureId);
                if (picture == null)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            ExceptionsResources.Picture_NotExists,
                            pictureId));
                }
                // Only name and description change; the stored image bytes stay as they are.
                picture.FileName = fileName;
                picture.Description = description;
                ChangeMonitor.Instance.SetChange(context, picture, ChangeStatus.Update);
                context.SaveChanges();
            }
        }

        // deletes the floor picture if it is not assigned to any location
        // otherwise raises the error
        internal void DeletePicture(int pictureId)
        {
            using (var dbservice = new WebEntityWrapper())
            {
                WebEntities context = dbservice.Context;
                
                // Locations are included so the count below covers every location referencing the
                // picture.
                Picture picture = context.Pictures.Include("Locations").FirstOrDefault(pic => pic.ID == pictureId);
                if (picture == null)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            ExceptionsResources.Picture_NotExists,
                            pictureId));
                }
                if (picture.Locations.Count > 0)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            ExceptionsResources.Picture_AssignedToFloor,
                            pictureId));
                }
                ChangeMonitor.Instance.SetChange(context, picture, ChangeStatus.Delete);
                context.DeleteObject(picture);
                context.SaveChanges();
            }
        }
        #endregion // pictures

        #region private helpers

        /// <summary>
        /// Since in the model there are common entities Location thats why it is not possible to define
        /// 3 different entities. The locations are derived from the most common Location object.
        /// Consequently, they should be loaded from different query to the ORM. Remember that ORM knows
        /// only about the built-in types in the model, in this case, the parent class, and the building 
        /// from it classes on behalf of platform conditions and discriminator information.
        /// This situation forces to the resolution not only of the extraction of the derived entities.
        /// For the branching and specific entities, it is necessary afterward to replace the parent's 
        /// object with their specific objects since the sent to the client entities 
        /// should be with the highest specificity types.
        /// </summary>
        /// <param name="locationDict">dictionary of locations to be "corrected".</param>
        internal void ReplaceLocationClasses(WebEntities context, Dictionary<int, Location> locationDict, bool isFullLoad)
        {
            // this list will hold all the racks' IDs in the dictionary
            List<int> racksList = new List<int>();

            // this list will hold all the outlets' IDs in the dictionary
            List<int> outletsList = new List<int>();

            // this list will hold all the hw devices' IDs in the dictionary
            List<int> deviceList = new List<int>();

            // The first pass collects IDs by Type and detaches those entities, so the typed
            // queries below load fresh derived instances for the same keys instead of getting back
            // the already tracked base objects.
            foreach (Location location in locationDict.Values)
            {
                switch (location.Type)
                {
                    case (int)LocationType.Rack:
                        racksList.Add(location.LocationID);
                        context.Detach(location);
                        break;
                    case (int)LocationType.Outlet:
                        outletsList.Add(location.LocationID);
                        context.Detach(location);
                        break;                    
                    case (int)LocationType.Device:
                        deviceList.Add(location.LocationID);
                        context.Detach(location);
                        break;
                    // Any other type stays in the dictionary as loaded.
                    default:
                        break;
                }
            }

            // Racks are always filtered by the ID list, whatever its size.
            if (racksList.Count > 0)
            {
                IEnumerable<Rack> racks = context.Locations.OfType<Rack>()
                    .Where(WebEntities.BuildContainsExpression<Rack, int>(r => r.LocationID, racksList));
                foreach (Rack rack in racks)
                {
                    locationDict[rack.LocationID] = rack;
                }
            }

            if (outletsList.Count > 0)
            {
                IEnumerable<Outlet> outlets;
                // Below 1000 IDs the query filters with BuildContainsExpression; at 1000 or more
                // it loads every outlet with Ports.MacIps and Ports.TerminalEquipmentData and
                // leaves it to the ContainsKey check below to keep the requested ones. Example:
                // 999 IDs give a filtered query, 1000 load all outlets.
                if (outletsList.Count < 1000)
                {
                    outlets= context.Locations.OfType<Outlet>()
                        .Include("Ports.MacIps")
                        .Include("Ports.TerminalEquipmentData")
                        .Where(WebEntities.BuildContainsExpression<Outlet, int>(o => o.LocationID, outletsList));                    
                }
                else
                {
                    outlets = context.Locations.OfType<Outlet>()
                        .Include("Ports.MacIps")
                        .Include("Ports.TerminalEquipmentData");                    
                }

                foreach (Outlet outlet in outlets)
                {
                    // Needed for the unfiltered branch, which also returns outlets that were never
                    // requested.
                    if (locationDict.ContainsKey(outlet.LocationID))
                    {
                        locationDict[outlet.LocationID] = outlet;
                    }
                }
                context.SaveChanges();
            }
            if (deviceList.Count > 0)
            {
                IEnumerable<Device> devices = null;
                // Same 1000 split as for outlets, with only TerminalEquipmentData included on the
                // ports.
                if(deviceList.Count < 1000)
                {
                    // the best workearaound to deal with double entity loading. Here we will fetch device ports
                    // with terminal data. The maximum of 1000 is the temporaty solution
                    devices = context.Locations.OfType<Device>()
                        .Include("Ports.TerminalEquipmentData")
                        .Where(WebEntities.BuildContainsExpression<Device, int>(d => d.LocationID, deviceList));                   
                }
                else
                {
                    devices = context.Locations.OfType<Device>()
                        .Include("Ports.TerminalEquipmentData");                    
                }
                foreach (Device device in devices)
                {
                    if (locationDict.ContainsKey(device.LocationID))
                    {
                        locationDict[device.LocationID] = device;
                    }
                }
            }
        }

        /// <summary>
        /// helper method for code readability. It clears all the information about port/connection of the outlets
        /// of the patch panel when it is deleted from the location tree.
        /// </summary>
        private static void CleanupIfOutlet(Location locationToDelete, WebEntities context)
        {
            Outlet outlet = locationToDelete as Outlet;
            if (outlet != null) // it is the outlet
            {
                // All the states must be reevaluated - remove the PortConnections between
                // the deleted outlet and other ports
                // Also, remove all the ports themselves
                // Attached devices to the ports will be not changed.
                var ports = outlet.Ports.OfType<OutletPort>().ToList();

                // The first OutletPort is taken as the outlet's port: old MAC/IP data on its
                // linked device port is cleared, and after the connections are detached it is the
                // object deleted.
                OutletPort port = ports.FirstOrDefault();
                if (port.DevicePort != null)
                {
                    port.DevicePort.ClearMacIpOld();
                }
                // Order: connections of every outlet port in the list are detached, then
                // CleanupManager removes obsolete connection rows in the same context, then the
                // port is deleted; the caller's save writes it all.
                PortConnectionManager.DetachAllConnections(ports, context);
                CleanupManager.Instance.DeleteObsoletePortConnections(context);
                context.DeleteObject(port);
            }
        }

        private static void CleanupIfDevice(Location locationToDelete, WebEntities context)
        {
            // All the states must be reevaluated - remove the PortConnections between
            // the deleted device and other ports
            // Also, remove all the ports themselves
            // Device delete will implicitly free IP addresses
            Device device = locationToDelete as Device;
            if (device != null) // it is device
            {
                // Same sequence as CleanupIfOutlet, but the deleted object is device.Port rather
                // than an element of the port list.
                var ports = device.Ports.OfType<DevicePort>().ToList();
                PortConnectionManager.DetachAllConnections(ports, context);
                CleanupManager.Instance.DeleteObsoletePortConnections(context);
                context.DeleteObject(device.Port);
            }
        }

        private static void CleanupIfRack(Location locationToDelete)
        {
            Rack rack = locationToDelete as Rack;

            if (rack != null)
            {
                //We first need to query each device and see if it is connected to another device via
                //an outlet, we need to get that port and remove the connection before deleting the device
                List<int> equipIdList = new List<int>();

                // Loads the rack's equipment collection if it has not been loaded yet.
                if (!rack.RackEquipment.IsLoaded)
                {
                    rack.RackEquipment.Load();
                }

                // IDs are gathered before any deletion so the rack's collection is not iterated
                // while equipment is being removed.
                foreach (RackEquipment rackEquipment in rack.RackEquipment)
                {
                    equipIdList.Add(rackEquipment.EquipID);
                }

                foreach (int equipId in equipIdList)
                {
                    // Receives only the ID and no context, unlike the outlet and device cleanups.
                    RackEquipmentManager.DeleteRackEquipment(equipId);
                }
            }
        }
        #endregion // private helpers

        /// <summary>
        /// Loads the requested outlets, refreshes the channel state of each outlet's Port, and
        /// returns them; ports and connections are preloaded first so the refresh finds them
        /// tracked.
        /// </summary>
        internal List<Outlet> RefreshOutletsState(List<OutletId> outletIds)
        {
            // this line for performance measurement
            DateTime start = DateTime.Now;
            List<int> outletIdList;
            List<Outlet> connections;
            using (var dbservice = new WebEntityWrapper())
            {               
                WebEntities context = dbservice.Context;
                // Projects the OutletId contracts to plain ints for BuildContainsExpression.
                outletIdList = outletIds.Select(i => i.Id).ToList();
                context.Ports.ToList();
                context.PortConnections.ToList();

                // No 1000 split here: the filter is always built from the full ID list.
                List<Outlet> outlets = context.Locations.OfType<Outlet>()
                    .Where(WebEntities.BuildContainsExpression<Outlet, int>(s => s.LocationID, outletIdList)).ToList();
                foreach (Outlet item in outlets)
                {
                    item.Port.RefreshChannelState(true, true);
                }
                connections = outlets;
            }
            return connections;
        }
    }
}
