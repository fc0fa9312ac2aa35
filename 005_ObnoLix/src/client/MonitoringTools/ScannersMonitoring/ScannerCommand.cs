using System;
using System.Linq;

namespace ObnoLix
{
	#region MovePanelCommand

	/// <summary>
	/// Moves a panel, its state and its port commands from one scanner port to another port of the
	/// same type on the same scanner.
	/// </summary>
	[Serializable]
	public class MovePanelCommand : ScannerCommand
	{
		public ScannerPortType m_scannerPortType;
		public byte m_oldPort;
		public byte m_newPort;

		internal MovePanelCommand()
		{
		}

		internal MovePanelCommand(int newPortNum, int oldPortNum, ScannerPortType type)
		{
			// The casts keep only the low byte, so port numbers above 255 wrap (256 becomes 0).
			m_newPort = (byte)newPortNum;
			m_oldPort = (byte) oldPortNum;
			m_scannerPortType = type;
		}

	    internal override void Execute(int scannerID)
	    {
	        using (WebEntityWrapper wew = new WebEntityWrapper())
	        {
	            var context = wew.Context;
	            ScannerPort oldPort = ScannerPort.GetScannerPort(m_oldPort, (byte) m_scannerPortType, scannerID,
	                context);
	            ScannerPort newPort = ScannerPort.GetScannerPort(m_newPort, (byte) m_scannerPortType, scannerID,
	                context);

	            // if both port are configured
	            if (oldPort != null && newPort != null)
	            {
	                // The reference must be loaded before the panel can be checked; if either port
	                // or the panel is missing, nothing moves and nothing is saved.
	                WebEntities.LoadReference(oldPort.BasePanelReference);

	                if (oldPort.BasePanel != null)
	                {
	                    // load related base panel
	                    BasePanel panel =
	                        context.RackEquipment.OfType<BasePanel>()
	                            .Include("Ports")
	                            .Include("Rack")
	                            .FirstOrDefault(p => p.EquipID == oldPort.BasePanel.EquipID);
	                    // copy the old port parameters to the new port
	                    newPort.IsAttached = oldPort.IsAttached;
	                    newPort.IsActive = oldPort.IsActive;
	                    // The new port is marked connected whatever the old port's state was.
	                    newPort.IsConnected = true;
	                    // reset relevent fields from the old port
	                    oldPort.BasePanel = null;
	                    oldPort.IsActive = false;
	                    oldPort.IsAttached = false;
	                    oldPort.PanelHWID = 0;
	                    oldPort.PanelFW = 0;
	                    oldPort.PanelHW = 0;
	                    oldPort.PanelHWType = (int) PanelHWType.None;
	                    oldPort.PanelVersion = (int) PanelVersion.Undefined;
	                    oldPort.PanelNumOfPort = 0;
	                    oldPort.BoxType = (byte) BoxType.Undefined;

	                    if (panel != null)
	                    {
	                        // The panel moves only if it is found again with its ports and rack;
	                        // the old port's link is already cleared above.
	                        newPort.BasePanelReference.Value = panel;
	                    }
	                    // move the commands from one port to another
	                    WebEntities.LoadReference(oldPort.ScannerReference);
	                    // Both ports were looked up with the same scannerID, so the commands move
	                    // within one scanner.
	                    oldPort.Scanner.MoveScannerPortCommands(m_oldPort, m_newPort, m_scannerPortType);
	                    // reload the new port commands
	                    newPort.Scanner.LoadCommands();

	                    ChangeMonitor.Instance.SetChange(context, oldPort, ChangeStatus.Update);
	                    ChangeMonitor.Instance.SetChange(context, newPort, ChangeStatus.Update);
	                    if (panel != null)
	                    {
	                        ChangeMonitor.Instance.SetChange(context, panel, ChangeStatus.Update);
	                    }

	                    // A single save commits both ports, the panel and their change records
	                    // together.
	                    context.SaveChanges();
	                }
	            }
	        }
	    }
	}
    #endregion
}
