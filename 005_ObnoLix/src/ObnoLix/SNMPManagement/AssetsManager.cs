/*
 * Decides which kinds of assets and which port-to-port links the program accepts, using fixed
 * tables that are rebuilt whenever the license changes. One eagerly created AssetsManager fills a
 * list of supported Asset kinds and a dictionary that maps each AssetPort pattern to the port
 * patterns it may link to. Callers turn RackEquipment, Location or Port objects into Asset or
 * AssetPort values and test them against these tables. Matching uses the one-way Equals methods of
 * Asset and AssetPort rather than dictionary hashing, so null hardware or connect types in a
 * pattern act as wildcards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Runtime.Serialization;
using ObnoLix.SiteLicenseService;

namespace ObnoLix
{
    public class AssetsManager
    {

        /// <summary>
        /// The instance is built by a static field initializer, so the constructor runs before
        /// first use. That constructor is where the license lookup and the event subscription
        /// happen.
        /// </summary>
        public static AssetsManager Instance
        {
            get
            {
                return _instanse;
            }
        }
        // Singelton
        private static AssetsManager _instanse = new AssetsManager();
        /// <summary>
        /// Holds the kinds of asset that pass IsRackEquipmentSupported and IsLocationSupported.
        /// InitAssetsList clears and refills this same list in place, so a reference handed out by
        /// GetSupportedAssets sees every rebuild.
        /// </summary>
        private List<Asset> _supportedAssets = new List<Asset>();
        /// <summary>
        /// Each key is a pattern for one end of a link, and its value lists the patterns allowed at
        /// the other end. AssetPort only defines Equals(AssetPort), so the dictionary compares keys
        /// by reference. Lookups therefore scan Keys with AssetPort.Equals instead of indexing with
        /// a fresh value.
        /// </summary>
        private Dictionary<AssetPort, List<AssetPort>> _supportedAssetsConnections = new Dictionary<AssetPort, List<AssetPort>>();

        /// <summary>
        /// private constructor, all the logic is located in the constructor
        /// </summary>
        private AssetsManager()
        {
            // Both tables are built before the handlers are attached. The same two methods then
            // rerun on every LicenseUpdated, assets first and connections second, in subscription
            // order.
            InitAssetsList();
            InitConnectionsList();
            LicensingManager.Instance.LicenseUpdated += InitAssetsList;
            LicensingManager.Instance.LicenseUpdated += InitConnectionsList;
        }

        private void InitAssetsList()
        {
            _supportedAssets.Clear();

            General general = LicensingManager.Instance.GetGeneral();

            // The Scanner kind is offered only when the license reports server online mode.
            // Without it, IsRackEquipmentSupported rejects scanners, even though the connection
            // table still lists scanner ports.
            if (general.IsServerOnlineMode)
            {
                _supportedAssets.Add(new Asset(EquipmentType.Scanner, null, null));
            }

            // Equipment entries have null hardware and connect types, and as receivers of
            // Asset.Equals they accept any hardware and connect type of the same kind. For
            // example, a Copper InterConnect SmartPanel matches this entry.
            _supportedAssets.Add(new Asset(EquipmentType.SmartPanel, null, null));
            _supportedAssets.Add(new Asset(EquipmentType.Switch, null, null));
            _supportedAssets.Add(new Asset(EquipmentType.WireMng, null, null));
            _supportedAssets.Add(new Asset(EquipmentType.Spacer, null, null));
            _supportedAssets.Add(new Asset(EquipmentType.ContactPanel, null, null));
            _supportedAssets.Add(new Asset(EquipmentType.Server, null, null));
            _supportedAssets.Add(new Asset(EquipmentType.PassivePanel, null, null));
            // Location kinds carry no hardware or connect type, so each one is matched on its
            // LocationType alone.
            _supportedAssets.Add(new Asset(LocationType.Company));
            _supportedAssets.Add(new Asset(LocationType.Site));
            _supportedAssets.Add(new Asset(LocationType.Building));
            _supportedAssets.Add(new Asset(LocationType.Floor));
            _supportedAssets.Add(new Asset(LocationType.Room));
            _supportedAssets.Add(new Asset(LocationType.NetworkRoom));
            _supportedAssets.Add(new Asset(LocationType.Rack));
            _supportedAssets.Add(new Asset(LocationType.Outlet));
            _supportedAssets.Add(new Asset(LocationType.Device));
            _supportedAssets.Add(new Asset(LocationType.DataCenterRoom));
        }

        private void InitConnectionsList()
        {
            // Clearing first stops a license-triggered rebuild from piling up entries. Keys
            // compare by reference, so assigning with a new AssetPort adds a key rather than
            // replacing the old one.
            _supportedAssetsConnections.Clear();

            //Passive Panel
            _supportedAssetsConnections[new AssetPort(EquipmentType.PassivePanel, null, ConnectType.InterConnect, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.PassivePanel, null, ConnectType.InterConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            // A Copper panel back matches both this key and the general key above it.
            // IsConnectionSupported tries every matching key, so its allowed partners are the
            // union of both lists, which adds outlets.
            _supportedAssetsConnections[new AssetPort(EquipmentType.PassivePanel, PanelHWType.Copper, ConnectType.InterConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Outlet, Port.Side.Back)
            };
            // Cross-connect fronts only pair with other cross-connect panel fronts. A port whose
            // HwType is set and whose ConnectType is InterConnect fails Equals against these
            // targets.
            _supportedAssetsConnections[new AssetPort(EquipmentType.PassivePanel, null, ConnectType.CrossConnect, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.PassivePanel, null, ConnectType.CrossConnect, Port.Side.Front),
                new AssetPort(EquipmentType.ContactPanel, null, ConnectType.CrossConnect, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.PassivePanel, null, ConnectType.CrossConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.PassivePanel, PanelHWType.Copper, ConnectType.CrossConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Outlet, Port.Side.Back)
            };

            //Contact Panel
            _supportedAssetsConnections[new AssetPort(EquipmentType.ContactPanel, null, ConnectType.InterConnect, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.ContactPanel, null, ConnectType.InterConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.ContactPanel, PanelHWType.Copper, ConnectType.InterConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Outlet, Port.Side.Back)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.ContactPanel, null, ConnectType.CrossConnect, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.ContactPanel, null, ConnectType.CrossConnect, Port.Side.Front),
                new AssetPort(EquipmentType.PassivePanel, null, ConnectType.CrossConnect, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.ContactPanel, null, ConnectType.CrossConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.ContactPanel, PanelHWType.Copper, ConnectType.CrossConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Outlet, Port.Side.Back)
            };

            //Smart Panel
            _supportedAssetsConnections[new AssetPort(EquipmentType.SmartPanel, null, ConnectType.CrossConnect, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, ConnectType.CrossConnect, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.SmartPanel, null, ConnectType.CrossConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.SmartPanel, PanelHWType.Copper, ConnectType.CrossConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Outlet, Port.Side.Back)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.SmartPanel, null, ConnectType.InterConnect, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front),
                new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.SmartPanel, null, ConnectType.InterConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.Server, null, null, Port.Side.Front)
            };
            _supportedAssetsConnections[new AssetPort(EquipmentType.SmartPanel, PanelHWType.Copper, ConnectType.InterConnect, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Outlet, Port.Side.Back)
            };

            //Switch
            _supportedAssetsConnections[new AssetPort(EquipmentType.Switch, null, null, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.PassivePanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.ContactPanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.SmartPanel, null, ConnectType.CrossConnect, Port.Side.Back),
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back)
            };

            //Server
            _supportedAssetsConnections[new AssetPort(EquipmentType.Server, null, null, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.PassivePanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.ContactPanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.SmartPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back)
            };

            //Scanner
            _supportedAssetsConnections[new AssetPort(EquipmentType.Scanner, null, null, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.PassivePanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.ContactPanel, null, ConnectType.InterConnect, Port.Side.Front),
                new AssetPort(EquipmentType.PassivePanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, null, null, Port.Side.Back),
                new AssetPort(EquipmentType.SmartPanel, null, null, Port.Side.Back)
            };

            //Outlet RJ45
            _supportedAssetsConnections[new AssetPort(LocationType.Outlet, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Device, Port.Side.Front)
            };
            // Outlet backs accept only Copper panel backs. A panel port whose HwType is set to
            // something other than Copper fails the hardware check in Asset.Equals against these
            // targets.
            _supportedAssetsConnections[new AssetPort(LocationType.Outlet, Port.Side.Back)] = new List<AssetPort>()
            {
                new AssetPort(EquipmentType.SmartPanel, PanelHWType.Copper, null, Port.Side.Back),
                new AssetPort(EquipmentType.PassivePanel, PanelHWType.Copper, null, Port.Side.Back),
                new AssetPort(EquipmentType.ContactPanel, PanelHWType.Copper, null, Port.Side.Back)
            };

            //Device
            _supportedAssetsConnections[new AssetPort(LocationType.Device, Port.Side.Front)] = new List<AssetPort>()
            {
                new AssetPort(LocationType.Outlet, Port.Side.Front)
            };

        }
        /// <summary>
        /// Returns all supported EquipmentTypes of assets
        /// </summary>
        internal List<Asset> GetSupportedAssets()
        {
            // Returns the live list, not a copy, and its contents change whenever the license is
            // updated.
            return _supportedAssets;
        }

        /// <summary>
        /// Returns all supported connections between asset ports
        /// </summary>
        internal Dictionary<AssetPort, List<AssetPort>> GetSupportedConnections()
        {
            // Returns the live dictionary. Its keys can only be found by scanning with
            // AssetPort.Equals, because the dictionary itself compares keys by reference.
            return _supportedAssetsConnections;
        }

        internal bool IsRackEquipmentSupported(RackEquipment rackEquipment)
        {
            if (rackEquipment == null)
            {
                return false;
            }

            // Only EquipType 1 through 8 goes on to the list check. Zero, negatives, and 9 or more
            // return false at once.
            if (rackEquipment.EquipType <= 0 || rackEquipment.EquipType >= 9) // 1-8 all Equipment Types
            {
                return false;
            }

            // The checked asset carries the equipment's real hardware and connect types. It is
            // passed as the argument, so the list entries, whose types are null, act as wildcards.
            return IsAssetSupported(new Asset((EquipmentType)rackEquipment.EquipType, rackEquipment.HwType, rackEquipment.ConnectType));

        }

        internal bool IsLocationSupported(Location location)
        {
            if (location == null)
            {
                return false;
            }

            // Only location types 1 through 10 are looked up. Any other value is reported
            // unsupported without a scan.
            if (location.Type <= 0 || location.Type >= 11) // 1-10 all location Types
            {
                return false;
            }

            return IsAssetSupported(new Asset((LocationType)location.Type));
        }

        private bool IsAssetSupported(Asset asset)
        {
            // A linear scan in which each list entry is the receiver of Equals and the checked
            // asset is the argument. The order matters because Asset.Equals is not symmetric.
            return (from a in _supportedAssets where a.Equals(asset) select a).Count() > 0;
        }

        internal bool IsConnectionSupported(Port port1, Port.Side port1Side, Port port2, Port.Side port2Side)
        {
            AssetPort convertedPort1 = null;
            AssetPort convertedPort2 = null;
            // Each end becomes an AssetPort. Rack equipment takes priority, using the port's own
            // HwType and the equipment's ConnectType; otherwise the location's type is used; a
            // port with neither stays null.
            if (port1.RackEquipment != null)
            {

                convertedPort1 = new AssetPort((EquipmentType)port1.RackEquipment.EquipType, (PanelHWType)port1.HwType,
                    port1.RackEquipment.ConnectType, port1Side);
            }
            else
            {
                if (port1.Location != null)
                {
                    convertedPort1 = new AssetPort((LocationType)port1.Location.Type, port1Side);
                }
            }

            if (port2.RackEquipment != null)
            {
                convertedPort2 = new AssetPort((EquipmentType)port2.RackEquipment.EquipType, (PanelHWType)port2.HwType,
                    port2.RackEquipment.ConnectType, port2Side);
            }
            else
            {
                if (port2.Location != null)
                {
                    convertedPort2 = new AssetPort((LocationType)port2.Location.Type, port2Side);
                }
            }

            if (!IsConnectionSupported(convertedPort1, convertedPort2))
            {
                return false;
            }

            // A pair that the table allows is still refused unless both ports report the same
            // HwType. For example, a Copper port facing a port of another hardware type fails
            // here.
            if (port1.HwType != port2.HwType)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A pair passes only if each end's patterns list the other. Example: a Switch front
        /// against a Copper InterConnect PassivePanel front passes, because the Switch key lists
        /// (PassivePanel, null, InterConnect, Front) and the PassivePanel InterConnect front key
        /// lists (Switch, null, null, Front).
        /// </summary>
        private bool IsConnectionSupported(AssetPort port1, AssetPort port2)
        {
            // The converted port is the receiver and the key is the argument, so a key's null
            // types accept the port's concrete values. One port can match several keys; a Copper
            // InterConnect panel back matches both the general and the Copper InterConnect back
            // keys.
            List<AssetPort> port1Matches = (from ap in _supportedAssetsConnections.Keys where port1.Equals(ap) select ap).ToList();
            List<AssetPort> port2Matches = (from ap in _supportedAssetsConnections.Keys where port2.Equals(ap) select ap).ToList();
            // A port kind with no key at all, such as a Rack or Building location, can never be
            // linked.
            if (port1Matches.Count == 0 || port2Matches.Count == 0)
            {
                return false;
            }

            bool isForwardDirectionSupported = false;
            bool isReverseDirectionSupported = false;

            // The forward check stops at the first matching key whose list holds a pattern that
            // port2 equals. Only the existence of one such pair matters.
            foreach (AssetPort port1Match in port1Matches)
            {
                List<AssetPort> port1ConnectionsList = _supportedAssetsConnections[port1Match];
                if (port1ConnectionsList.FirstOrDefault(ap => port2.Equals(ap)) != null)
                {
                    isForwardDirectionSupported = true;
                    break;
                }
            }

            // The reverse check mirrors the forward one with the roles swapped. It rejects links
            // that only one side names: Scanner front lists SmartPanel backs, but a SmartPanel
            // InterConnect back lists no Scanner, so that pair fails.
            foreach (AssetPort port2Match in port2Matches)
            {
                List<AssetPort> port1ConnectionsList = _supportedAssetsConnections[port2Match];
                if (port1ConnectionsList.FirstOrDefault(ap => port1.Equals(ap)) != null)
                {
                    isReverseDirectionSupported = true;
                    break;
                }
            }

            // Same result as requiring both the forward and the reverse check.
            if (isForwardDirectionSupported)
            {
                return isReverseDirectionSupported;
            }

            return false;
        }
    }


    /// <summary>
    /// Describes one kind of asset: either equipment, with an optional hardware and connect type,
    /// or a location, with LocType only. Each constructor leaves the other kind's fields null.
    /// </summary>
    [DataContract]
    public class Asset
    {
        [DataMember]
        public EquipmentType? EqType { get; set; }
        [DataMember]
        public LocationType? LocType { get; set; }
        [DataMember]
        public PanelHWType? HwType { get; set; }
        [DataMember]
        public ConnectType? ConnectType { get; set; }

        public Asset(EquipmentType type, PanelHWType? hwType, ConnectType? connectType)
        {
            EqType = type;
            LocType = null;
            HwType = hwType;
            ConnectType = connectType;
        }

        public Asset(LocationType type)
        {
            HwType = null;
            LocType = type;
            EqType = null;
            ConnectType = null;
        }

        /// <summary>
        /// Not symmetric. When the four fields are not all equal, receiver and argument must still
        /// share EqType and LocType, and a null HwType or ConnectType on the argument is then never
        /// compared. Callers rely on this by placing the pattern or the concrete value on a fixed
        /// side.
        /// </summary>
        internal bool Equals(Asset asset)
        {
            if (this.EqType == asset.EqType && this.LocType == asset.LocType && this.HwType == asset.HwType &&
                this.ConnectType == asset.ConnectType)
            {
                return true;
            }

            if (this.EqType == asset.EqType && this.LocType == asset.LocType)
            {
                // An argument HwType of Copper fails against a receiver with a different non-null
                // HwType. It passes against a receiver whose HwType is null.
                if (asset.HwType != null)
                {
                    if (this.HwType != null && this.HwType != asset.HwType)
                    {
                        return false;
                    }
                }
                if (asset.ConnectType != null)
                {
                    if (this.HwType != null && this.ConnectType != asset.ConnectType)
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }
    }

    [DataContract]
    public class AssetPort
    {
        [DataMember]
        public Asset Asset { get; set; }
        [DataMember]
        public Port.Side Side { get; set; }

        public AssetPort(LocationType type, Port.Side side)
        {
            Asset = new Asset(type);
            Side = side;
        }

        public AssetPort(EquipmentType type, PanelHWType? hwType, ConnectType? connectType, Port.Side side)
        {
            Asset = new Asset(type, hwType, connectType);
            Side = side;
        }

        /// <summary>
        /// Both asset roles carry over to Asset.Equals unchanged, and the sides must be identical,
        /// so a Front pattern never matches a Back port.
        /// </summary>
        internal bool Equals(AssetPort assetPort)
        {
            return Asset.Equals(assetPort.Asset) && Side == assetPort.Side;
        }
    }
}
