/*
 * ASMX web service polled by scanners. Each scanner method resolves the caller through
 * ScannerManager from scanner ID, activation key and connect type, applies the call, and replies
 * with AreCommandsWaiting so the scanner knows whether to fetch commands. A null GetScanner result
 * or any exception yields -1, or null for list and DataSet results, and the exception is only
 * written to the debug log. The time methods give scanners the server's UTC time and Windows
 * time-zone data. The stub methods do nothing; they exist so command, report and enum types appear
 * in the WSDL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Web;
using System.Web.Services;
using ObnoLix;
using ObnoLix.ScannerSync;

[WebService(Namespace = "http://localhost/ScannerWebService")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class ScannerService : WebService
{
    /// <summary>
    /// Field order follows the Win32 SYSTEMTIME layout, and C# structs are laid out sequentially by
    /// default, so this can be filled by marshaling.
    /// </summary>
    public struct webSYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }

    /// <summary>
    /// Mirrors TIME_ZONE_INFORMATION. Unicode with ByValTStr size 32 makes the name fields inline
    /// 32-character arrays, so PtrToStructure reads the names in place. By the Windows convention,
    /// the bias values are minutes with UTC equal to local time plus Bias.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct webTIME_ZONE_INFORMATION
    {
        public Int32 Bias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string StandardName;
        public webSYSTEMTIME StandardDate;
        public Int32 StandardBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string DaylightName;
        public webSYSTEMTIME DaylightDate;
        public Int32 DaylightBias;
    }

    /// <summary>
    /// CharSet.Auto resolves to the Unicode entry point on NT-based Windows, which matches the
    /// Unicode struct.
    /// </summary>
    [DllImport("kernel32", CharSet = CharSet.Auto)]
    static extern bool GetTimeZoneInformation(IntPtr lpTimeZoneInformation); 

    public ScannerService()
    {
    }

    #region Scanner methods

    /// <summary>
    /// Heartbeat call. The -1 result covers both an unrecognized scanner and a logged failure, so
    /// callers cannot tell the two apart.
    /// </summary>
    [WebMethod]
    public int KeepAlive(short scannerID, Guid activationKey, ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(),connectType);
            if (scanner != null)
            {
                return scanner.AreCommandsWaiting();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled,exc);
        }
        return -1;
    }

    /// <summary>
    /// Null, not an empty list, is returned for an unrecognized scanner or an error.
    /// </summary>
    [WebMethod]
    public List<ScannerCommand> GetWaitingCommands(short scannerID, Guid activationKey, ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(),connectType);
            if (scanner != null)
            {
                return scanner.GetWaitingCommands();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled,exc);
        }
        return null;
    }

    /// <summary>
    /// The acknowledgement is applied before the waiting check, so the returned value already
    /// reflects the acknowledged command.
    /// </summary>
    [WebMethod]
    public int CommandAck(short scannerID, Guid activationKey, string commandID, Status status, ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(),connectType);
            if (scanner != null)
            {
                scanner.CommandAck(commandID, status);
                return scanner.AreCommandsWaiting();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled,exc);
        }
        return -1;
    }

    [WebMethod]
    public int ResendCommands(short scannerID, Guid activationKey, ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(),connectType);
            if (scanner != null)
            {
                scanner.ResendCommands();
                return scanner.AreCommandsWaiting();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled,exc);
        }
        return -1;
    }

    [WebMethod]
    public int SendScannerMac(short scannerID, Guid activationKey, string MAC, ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(),connectType);
            if (scanner != null)
            {
                scanner.SetMac(MAC);
                return scanner.AreCommandsWaiting();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled,exc);
        }
        return -1;
    }

    /// <summary>
    /// The report's own Execute decides what changes on the resolved scanner.
    /// </summary>
    [WebMethod]
    public int ScannerReport(
        short scannerID, 
        Guid activationKey, 
        ScannerReport report, 
        ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(),connectType);
            if (scanner != null)
            {
                report.Execute(scanner);
                return scanner.AreCommandsWaiting();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled,exc);
        }
        return -1;
    }

    /// <summary>
    /// Reports run in list order. An exception from one stops the rest, leaves earlier ones applied
    /// and returns -1; a null list fails the same way.
    /// </summary>
    [WebMethod]
    public int MultiScannerReport(
        short scannerID,
        Guid activationKey,
        List<ScannerReport> reports,
        ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(), connectType);
            if (scanner != null)
            {
                foreach (var report in reports)
                    report.Execute(scanner);
                return scanner.AreCommandsWaiting();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, exc);
        }
        return -1;
    }

    /// <summary>
    /// Each state update stores the request's client address as the scanner's IP, so the stored IP
    /// follows wherever the call comes from. SetScannerParams takes hwversion before fwversion, the
    /// reverse of this method's parameter order.
    /// </summary>
    [WebMethod]
    public int UpdateScannerState(short scannerID, Guid activationKey, ScannerState state, 
                        int fwversion, int hwversion, int swversion, int remainingTime, ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(),connectType);
            if (scanner != null)
            {
                scanner.SetIP(HttpContext.Current.Request.UserHostAddress);
                scanner.SetScannerParams(state, hwversion, fwversion, swversion, remainingTime);
                return scanner.AreCommandsWaiting();
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, exc);
        }
        return -1;
    }

    /// <summary>
    /// Returns UTC whatever the server's zone; scanners combine it with GetServerZone to get
    /// server-local time.
    /// </summary>
    [WebMethod]
    public DateTime GetServerTime()
    {
        return DateTime.Now.ToUniversalTime();
    }

    /// <summary>
    /// Allocates an unmanaged buffer, lets Windows fill it, copies it into the managed struct, then
    /// frees the buffer before returning the copy.
    /// </summary>
    [WebMethod]
    [SecurityPermissionAttribute(SecurityAction.Demand)]
    public webTIME_ZONE_INFORMATION GetServerZone()
    {
        IntPtr l_ptrTZI = Marshal.AllocCoTaskMem(1024);
        GetTimeZoneInformation(l_ptrTZI);
        webTIME_ZONE_INFORMATION timezone =
            (webTIME_ZONE_INFORMATION)Marshal.PtrToStructure(l_ptrTZI, typeof(webTIME_ZONE_INFORMATION));

        Marshal.FreeCoTaskMem(l_ptrTZI);
        return timezone;
    }

    #endregion

    //this is a "method to stub" webmethod. it arguments are commands and reports for serialization and also to be included in the service wsdl
    [WebMethod]
    public void CommandsStub(
        ScannerPortAttachCommand cmd1,
        ScannerPortActivateCommand cmd2,
        PanelLedCommand cmd3,
        PoeModeCommand cmd4,
        PanelScanCommand cmd5,
        MovePanelCommand cmd6,
        DesignPatchCordCommand cmd7,
        PatchCordWorkOrderCommand cmd8,
        RemovePatchCordWorkOrderCommand cmd9,
        PatchCordScanCommand cmd10,
        SetPortLedCommand cmd12,
        EnableOutletCommand cmd13,
        ScannerPortScanCommand cmd14,
        EnablePatchcordCommand cmd15,
        EnablePortCommand cmd16,
        GetScannerConnectTypeCommand cmd17,
        PortPoeModeCommand cmd18,
        SetScannerStateCommand cmd19,
        RescanOutletCommand cmd20,
        SetScannerPortLedCommand cmd21,
        RescanScannerPatchCordsCommand cmd22,
        RescanPanelPatchCordsCommand cmd23)
    {

    }

    /// <summary>
    /// Never called for work; its parameters only make the report types known to the serializer and
    /// the WSDL.
    /// </summary>
    [WebMethod]
    public void ScannerReportStub(
        ScannerPortReport report1,
        PatchcordReport report2,
        OutletReport report3,
        LedStateReport report4,
        PortConnectionReport report5,
        ScannerConnectTypeReport report7,
        LedScannerPortReport report8)
    {

    }

    /// <summary>
    /// Serves the same purpose as the other stubs, for these enum and value types.
    /// </summary>
    [WebMethod]
    public void TypesStub(PanelHWType type1, OutletStatus type2, ConnectType type3, PanelVersion type4)
    {
    }

    /// <summary>
    /// Removes any pending SetScannerState command, then returns the DataSet that ScannerSync
    /// generates for the scanner's EquipID. The scanner ID is an int here, while the other methods
    /// take a short. Returns null for an unrecognized scanner or an error.
    /// </summary>
    [WebMethod]
    public DataSet ResetScannerFromServer(int scannerID, Guid activationKey, ScannerProperties connectType)
    {
        try
        {
            Scanner scanner = ScannerManager.Instance.GetScanner(scannerID, activationKey.ToString(), connectType);
            if (scanner != null)
            {
                scanner.RemoveSetScannerStateCommand();
                return ObnoLix.ScannerSync.ScannerSync.GenerateDataSet(scanner.EquipID);
            }
        }
        catch (Exception exc)
        {
            CommonServersLib.LogDebug.Write(ConfigurationManager.Instance.IsDebugLogEnabled, exc);
        }
        return null;
    }

}
