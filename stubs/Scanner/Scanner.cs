// Stand-in for a scanner device: plays one scanner (hardware id, activation key, panels on its ports, patch cords and
// state from scanner.xml beside it) against the server's ScannerService.asmx over SOAP. It keeps alive, fetches,
// carries out and acknowledges the waiting commands, and reports its ports, patch cords and state as its data file says.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Scanner
{
    public class Program
    {
        static readonly XNamespace Ns = "http://localhost/ScannerWebService";
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        string m_url;
        string m_dataFile;
        XElement m_data;
        DateTime m_dataTime;

        public static int Main(string[] args)
        {
            string url = "http://127.0.0.1:8080/ScannerService.asmx";
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanner.xml");
            int period = 3;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "-url") url = args[i + 1];
                else if (args[i] == "-data") data = args[i + 1];
                else if (args[i] == "-period") period = int.Parse(args[i + 1]);
            }
            new Program { m_url = url, m_dataFile = data }.Run(period);
            return 0;
        }

        void Run(int period)
        {
            while (true)
            {
                try
                {
                    if (File.GetLastWriteTimeUtc(m_dataFile) != m_dataTime)
                    {
                        Load();
                    }
                    int waiting = int.Parse(Call("KeepAlive").Value);
                    if (waiting < 0)
                    {
                        Console.WriteLine("refused: no scanner licence " + Attr("HwId") + " with this key, or another size/architecture");
                    }
                    else if (waiting > 0)
                    {
                        DoCommands();
                    }
                }
                catch (Exception ex) when (ex is WebException || ex is IOException)
                {
                    Console.WriteLine("server: " + ex.Message);
                }
                Thread.Sleep(period * 1000);
            }
        }

        // (Re)reads the data file and reports the state, the MAC, the ports and the patch cords it describes.
        void Load()
        {
            m_dataTime = File.GetLastWriteTimeUtc(m_dataFile);
            m_data = XElement.Load(m_dataFile);
            Console.WriteLine("scanner " + Attr("HwId") + " from " + m_dataFile);
            SendState();
            Call("SendScannerMac", new XElement(Ns + "MAC", Attr("Mac")));
            Report(m_data.Elements("Port").Select(PortReport).Concat(m_data.Elements("PatchCord").Select(p => CordReport(p, 0))).ToArray());
        }

        void SendState()
        {
            Call("UpdateScannerState", new XElement(Ns + "state", Attr("State")), new XElement(Ns + "fwversion", Attr("FW")),
                new XElement(Ns + "hwversion", Attr("HW")), new XElement(Ns + "swversion", Attr("SW")), new XElement(Ns + "remainingTime", 0));
        }

        void DoCommands()
        {
            foreach (XElement command in Call("GetWaitingCommands").Elements())
            {
                string id = Field(command, "m_commandID");
                string type = command.Attribute(Xsi + "type").Value;
                Console.WriteLine("command " + type + " " + id);
                Call("CommandAck", new XElement(Ns + "commandID", id), new XElement(Ns + "status", "Received"));
                switch (type)
                {
                    case "SetScannerStateCommand":
                        m_data.SetAttributeValue("State", Field(command, "m_state"));
                        SendState();
                        XElement dataSet = Call("ResetScannerFromServer");
                        Console.WriteLine("reset from server: " + dataSet.Descendants().Count() + " elements");
                        break;
                    case "PanelScanCommand":
                        Report(m_data.Elements("Port").Select(PortReport).ToArray());
                        break;
                    case "PatchCordScanCommand":
                    case "RescanScannerPatchCordsCommand":
                        Report(m_data.Elements("PatchCord").Select(p => CordReport(p, 0)).ToArray());
                        break;
                    case "RescanPanelPatchCordsCommand":
                        string port = Field(command, "m_scannerPortType") == "PP" ? "PpPort" : "CcPort";
                        Report(m_data.Elements("PatchCord").Where(p => (string)p.Attribute(port) == Field(command, "m_number"))
                            .Select(p => CordReport(p, 0)).ToArray());
                        break;
                    case "PatchCordWorkOrderCommand":
                        // the technician did what the data file says: the work order's patch cord as it is there
                        XElement cord = m_data.Elements("PatchCord").FirstOrDefault(p => (string)p.Attribute("PpPort") == Field(command, "m_scannerPpPort") &&
                            (string)p.Attribute("PanelPpPort") == Field(command, "m_panelPpPort") && (string)p.Attribute("CcPort") == Field(command, "m_scannerCcPort") &&
                            (string)p.Attribute("PanelCcPort") == Field(command, "m_panelCcPort"));
                        Report(CordReport(cord ?? new XElement("PatchCord", new XAttribute("PpPort", Field(command, "m_scannerPpPort")),
                            new XAttribute("PanelPpPort", Field(command, "m_panelPpPort")), new XAttribute("CcPort", Field(command, "m_scannerCcPort")),
                            new XAttribute("PanelCcPort", Field(command, "m_panelCcPort")), new XAttribute("Connected", "false")), int.Parse(Field(command, "m_id"))));
                        break;
                    case "GetScannerConnectTypeCommand":
                        Report(new XElement(Ns + "ScannerReport", new XAttribute(Xsi + "type", "ScannerConnectTypeReport"),
                            new XElement(Ns + "m_time", XmlNow()), new XElement(Ns + "m_connectType",
                                Attr("Properties").Contains("InterConnect") ? "InterConnect" : "CrossConnect")));
                        break;
                }
                Call("CommandAck", new XElement(Ns + "commandID", id), new XElement(Ns + "status", "Succeeded"));
            }
        }

        XElement PortReport(XElement port)
        {
            return new XElement(Ns + "ScannerReport", new XAttribute(Xsi + "type", "ScannerPortReport"),
                new XElement(Ns + "m_time", XmlNow()),
                new XElement(Ns + "m_type", (string)port.Attribute("Type")),
                new XElement(Ns + "m_number", (string)port.Attribute("Number")),
                new XElement(Ns + "m_id", (string)port.Attribute("PanelId")),
                new XElement(Ns + "m_isConnected", (string)port.Attribute("Connected")),
                new XElement(Ns + "m_fw", 1),
                new XElement(Ns + "m_hw", 1),
                new XElement(Ns + "m_version", (string)port.Attribute("Version")),
                new XElement(Ns + "m_hwType", (string)port.Attribute("HwType")),
                new XElement(Ns + "m_numOfPorts", (string)port.Attribute("NumOfPorts")),
                new XElement(Ns + "m_boxType", (string)port.Attribute("BoxType")),
                new XElement(Ns + "m_is_Module_only", "false"));
        }

        XElement CordReport(XElement cord, int woId)
        {
            return new XElement(Ns + "ScannerReport", new XAttribute(Xsi + "type", "PatchcordReport"),
                new XElement(Ns + "m_time", XmlNow()),
                new XElement(Ns + "m_scannerPpPort", (string)cord.Attribute("PpPort")),
                new XElement(Ns + "m_panelPpPort", (string)cord.Attribute("PanelPpPort")),
                new XElement(Ns + "m_scannerCcPort", (string)cord.Attribute("CcPort")),
                new XElement(Ns + "m_panelCcPort", (string)cord.Attribute("PanelCcPort")),
                new XElement(Ns + "m_isConnected", (string)cord.Attribute("Connected")),
                new XElement(Ns + "m_woId", woId),
                new XElement(Ns + "m_type", "Copper"));
        }

        void Report(params XElement[] reports)
        {
            if (reports.Length > 0)
            {
                Console.WriteLine("report " + string.Join(", ", reports.Select(r => r.Attribute(Xsi + "type").Value)) + ": " +
                    Call("MultiScannerReport", new XElement(Ns + "reports", reports)).Value);
            }
        }

        // Calls a ScannerService operation with the scanner's id, key and properties and returns its result element.
        XElement Call(string operation, params XElement[] args)
        {
            XElement body = new XElement(Ns + operation,
                new XElement(Ns + "scannerID", Attr("HwId")), new XElement(Ns + "activationKey", Attr("Key")), args,
                new XElement(Ns + "connectType", Attr("Properties")));
            XDocument envelope = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XAttribute(XNamespace.Xmlns + "xsi", Xsi), new XElement(Soap + "Body", body)));
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                client.Headers["SOAPAction"] = "\"http://localhost/ScannerWebService/" + operation + "\"";
                XDocument answer = XDocument.Parse(Encoding.UTF8.GetString(client.UploadData(m_url, Encoding.UTF8.GetBytes(envelope.ToString()))));
                return answer.Descendants(Ns + operation + "Result").FirstOrDefault() ?? new XElement(Ns + "void");
            }
        }

        string Attr(string name)
        {
            return (string)m_data.Attribute(name);
        }

        static string Field(XElement command, string name)
        {
            return (string)command.Element(Ns + name);
        }

        static string XmlNow()
        {
            return DateTime.UtcNow.ToString("s") + "Z";
        }
    }
}
