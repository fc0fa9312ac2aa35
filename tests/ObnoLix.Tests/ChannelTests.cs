/*
 * Checks three things. First, that a channel gains and loses a panel port as ports are attached
 * and detached. Second, that an outlet's refreshed state equals the state of its channel and that
 * a rescan queues a scanner command. Third, that one channel-state calculation handles a port with
 * no front connection. The first two tests log in as admin and build their data through
 * UICommandService and the PatchCordTests helpers; the third builds ports in memory and calls
 * ChannelManager directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Channels (the ports joined by connections) and outlet states through UICommandService.
    [Collection("Database")]
    public class ChannelTests
    {
        [Fact]
        public void ChannelFollowsAttachedAndDetachedPorts()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            List<PortToAttach> ports = PatchCordTests.SwitchToPanel(service);
            int sw = ports[0].SourcePortId, panel = ports[0].TargetPortId;
            Assert.DoesNotContain(service.GetChannel(sw).Ports, p => p.Port != null && p.Port.PortId == panel);
            service.AttachPorts(ports, 1, 1, "", false);
            Channel channel = service.GetChannel(sw);
            Assert.Contains(channel.Ports, p => p.Port != null && p.Port.PortId == panel);
            // The assertion expects one connection fewer than ports, for example three ports
            // joined by two connections.
            Assert.Equal(channel.Ports.Count - 1, channel.Connections.Count);
            service.DetachPorts(ports, 1, 1, "", false);
            Assert.DoesNotContain(service.GetChannel(sw).Ports, p => p.Port != null && p.Port.PortId == panel);
        }

        [Fact]
        public void OutletStateIsItsChannelStateAndRescanAsksTheScanner()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            Scanner scanner;
            List<Port>[] panels = PatchCordTests.ScannedPanels(service, 650, out scanner);
            Outlet outlet = new Outlet { Name = "O1", Type = (int)LocationType.Outlet };
            outlet.Ports.Add(new OutletPort { PortNum = 1 });
            outlet = (Outlet)service.AddLocation(outlet);
            int outletPort = outlet.Ports.Single().PortId;
            // Links the back of the first panel's fourth port to the back of the outlet port for
            // one day starting now.
            service.AttachPorts(new List<PortToAttach> { new PortToAttach { SourcePortId = panels[0][3].PortId, SourcePortSide = Port.Side.Back,
                TargetPortId = outletPort, TargetPortSide = Port.Side.Back, Start = DateTime.Now, End = DateTime.Now.AddDays(1) } }, 1, 1, "", false);
            Channel channel = service.GetChannel(outletPort);
            Assert.Contains(channel.Ports, p => p.Port != null && p.Port.PortId == panels[0][3].PortId);
            Outlet refreshed = service.RefreshOutletsState(new List<OutletId> { new OutletId { Id = outlet.LocationID } }).Single();
            Assert.Equal(channel.ChannelState, refreshed.Port.ChannelState);

            // The rescan is requested through the panel port. The test then checks that a
            // RescanOutletCommand waits for the scanner returned by ScannedPanels.
            service.RescanChanneState((CopperPort)panels[0][3]);
            Assert.Contains("RescanOutletCommand", PatchCordTests.WaitingCommands(scanner.EquipID));
        }

        // a B channel whose smartless port (its second) has no front connection: the first port counts as the one on its
        // back, so the incompatible first port raises the channel state
        [Fact]
        public void BChannelWithoutFrontConnectionAtItsSmartlessPortIsCalculated()
        {
            SwitchPort first = SwitchPort.CreateSwitchPort(1, 0, 0, 1, 0, false);
            // The data holds only the first port and no connections, which is what leaves the
            // second port without a front connection.
            ChannelData data = new ChannelData(new List<Port> { first }, new List<PortConnection>());
            Channel channel = new Channel();
            channel.Ports.AddRange(new[] { new ChannelPort(first), new ChannelPort(new BasePanelPort { PortId = 2 }),
                new ChannelPort(SwitchPort.CreateSwitchPort(0, 0, 0, 2, 0, true)) });
            ChannelManager.CalculateB_Spartial_Ufull(data, channel, null);
            Assert.Equal(OutletServerStatus.Partial, channel.ChannelState);
        }
    }
}
