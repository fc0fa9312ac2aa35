/*
 * Defines the trap filter a client sends to the site server, and a scanner report that carries a
 * connect type. TrapClientFilter keeps four lists of filter values and six on/off flags, and
 * Equals compares two filters by coverage. It round-trips itself through BinaryFormatter bytes
 * with SerializeFilter and DeserializeFilter, where a null byte array yields an empty filter.
 * ScannerConnectTypeReport plugs into the ScannerReport base with its own connect type field.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;
using ObnoLix.Discovery;
using SnmpProxyAPI;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using PropertiesHelper;

namespace ObnoLix
{
  /// <summary>
  /// Should be in synch with client
  /// </summary>
  [Serializable]
  [DataContract]
  public class TrapClientFilter
  {
    [DataMember]
    public List<object> TrapTypes { get; set; }
    [DataMember]
    public List<object> ScannersIds { get; set; }
    [DataMember]
    public List<object> OutletStatuses { get; set; }
    [DataMember]
    public List<object> WoStatuses { get; set; }
    [DataMember]
    public bool IsPpEnabled { get; set; }
    [DataMember]
    public bool IsCcEnabled { get; set; }
    [DataMember]
    public bool IsCopperEnabled { get; set; }
    [DataMember]
    public bool IsFiberEnabled { get; set; }
    [DataMember]
    public bool IsConnectionEnabled { get; set; }
    [DataMember]
    public bool IsDisconnectionEnabled { get; set; }

    /// <summary>
    /// The four lists start empty rather than null, so a new filter serializes with empty lists and
    /// callers can add to them at once.
    /// </summary>
    public TrapClientFilter()
    {
        ScannersIds = new List<object>();
        TrapTypes = new List<object>();
        OutletStatuses = new List<object>();
        WoStatuses = new List<object>();
    }

    /// <summary>
    /// Equality here means coverage: each value in the other filter's lists must appear, as its
    /// ToString text, in the matching list of this filter, and each flag that is on in the other
    /// must be on here. Example: the other TrapTypes holds one TrapType whose text is in this
    /// TrapTypes, but the other IsPpEnabled is true and this one is false, so the flag check
    /// returns false.
    /// </summary>
    public override bool Equals(object obj)
    {
        var filter = obj as TrapClientFilter;

        if (filter == null)
        {
            return false;
        }
        
        // A null list on this side skips that whole check, so any values in the other filter's
        // list pass.
        if (TrapTypes != null)
        {
            foreach(TrapType t in filter.TrapTypes)
            {
                if(TrapTypes.Contains(t.ToString()) == false)
                {
                    return false;
                }
            }
        }

        if (ScannersIds != null)
        {
            foreach (int t in filter.ScannersIds)
            {
                if (ScannersIds.Contains(t.ToString()) == false)
                {
                    return false;
                }
            }
        }
        
        if (OutletStatuses != null)
        {
            foreach (OutletServerStatus t in filter.OutletStatuses)
            {
                if (OutletStatuses.Contains(t.ToString()) == false)
                {
                    return false;
                }
            }
        }
        
        if (WoStatuses != null)
        {
            foreach (WoStatus t in filter.WoStatuses)
            {
                if (WoStatuses.Contains(t.ToString()) == false)
                {
                    return false;
                }
            }
        }

        if ((filter.IsPpEnabled && !IsPpEnabled) ||
            (filter.IsCcEnabled && !IsCcEnabled) ||
            (filter.IsConnectionEnabled && !IsConnectionEnabled) ||
            (filter.IsDisconnectionEnabled && !IsDisconnectionEnabled) ||
            (filter.IsCopperEnabled && !IsCopperEnabled) ||
            (filter.IsFiberEnabled && !IsFiberEnabled))
        {
            return false;
        }
        
        return true;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Writes the whole object with BinaryFormatter into memory, then returns the bytes through a
    /// Binary wrapper.
    /// </summary>
    internal byte[] SerializeFilter()
    {
        var formatter = new BinaryFormatter();
        var ms = new MemoryStream();
        formatter.Serialize(ms, this);

        Binary b = new Binary(ms.ToArray());
        return b.ToArray();
    }

    internal static TrapClientFilter DeserializeFilter(byte[] filter)
    {
        // No stored bytes means no filter has been set, so this returns a fresh filter with empty
        // lists and all flags false.
        if (filter == null)
            return new TrapClientFilter();

        var ms = new MemoryStream(filter);
        ms.Position = 0;

        var formatter = new BinaryFormatter();
        return (TrapClientFilter)formatter.Deserialize(ms);
    }

    }
  
    [Serializable()]
    public class ScannerConnectTypeReport : ScannerReport
    {
        public ConnectType m_connectType;

        internal override void Execute(Scanner scanner)
        {

        }

        internal override void SyncToScanner(System.Data.DataSet ds, WebEntities context)
        {

        }
    }
}
