/*
 * Models a LAN port on rack equipment that is expected to be a scanner, specialising the
 * end-device port with its own front-side attach and detach rules. Attaching checks that neither
 * end already has a front connection, links the two ports through PortConnectionManager and then
 * completes the related data. Detaching finds the other end of the existing front connection,
 * unlinks it and completes the data for both sides. The Scanner property reads and writes the
 * owning RackEquipment, loading it on demand, and a Timestamp that is not mapped is set to the
 * current UTC time on construction and after deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Data.EntityClient;
using System.Data.Objects.DataClasses;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix 
{ 
   [Serializable]
   [EdmEntityType(NamespaceName = "ObnoLix", Name = "LanPort")]
   [DataContract(IsReference = true)]
    public class LanPort : RackEndDevicePort
    {
       private DateTime m_timestamp;

       public static LanPort CreateLanPort(int portId, int hwType, int connectorType, int portNum, int orientation, bool isCompatible)
       {
           return new LanPort() { PortId = portId, HwType = hwType, ConnectorType = connectorType, PortNum = portNum, Orientation = orientation, IsCompatible = isCompatible };
       }

       [DataMember]
       public DateTime Timestamp
       {
           get { return m_timestamp; }
           set
           {
               m_timestamp = value;
           }
       }


       public LanPort()
       {
           //Timestamp equals DateTime.Now converted to UTC
           m_timestamp = DateTime.Now.ToUniversalTime();
       }

       /// <summary>
       /// The getter loads the equipment reference when it is not yet present. Any failure,
       /// including equipment that is not a Scanner, comes out as a NullReferenceException with the
       /// message DB ERROR.
       /// </summary>
       public Scanner Scanner
       {
           get
           {
               try
               {
                   if (RackEquipment == null)
                   {
                       WebEntities.LoadReference(RackEquipmentReference);
                   }

                   var scanner = RackEquipment as Scanner;
                   if (scanner == null)
                       throw new NullReferenceException("DB ERROR");
                   return scanner;
               }
               catch (Exception)
               {
                   throw new NullReferenceException("DB ERROR");
               }
           }
           set
           {
               try
               {
                   RackEquipment = value;
               }
               catch (Exception)
               {
                   throw new NullReferenceException("DB ERROR");
               }
           }
       }


       [OnDeserialized()]
       private void OnDeserialized(StreamingContext context)
       {
           //Timestamp equals DateTime.Now converted to UTC
           m_timestamp = DateTime.Now.ToUniversalTime();
       }

       internal override void AttachFrontPort(Port panelPort, Side panelPortSide, WebEntities context, bool isWo, bool isPreloaded = false)
       {
           // This port's front side and the panel port's given side must both be free; if either
           // is in use the call throws before anything is linked.
           if (GetPortConnection(Side.Front, isPreloaded) != null)
           {
               throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, panelPort.PortId));
           }
           if (panelPort.GetPortConnection(panelPortSide, isPreloaded) != null)
           {
               throw new ArgumentNullException(string.Format(ExceptionsResources.Port_AttachedAlready, PortId));
           }
        
           PortConnectionManager.AttachPorts(this, Side.Front, panelPort, panelPortSide, isWo, false);
           // Data completion always follows an attach that is not a work order, but follows a
           // work-order attach only when the panel side is Unknown.
           if (!isWo || panelPortSide == Side.Unknown)
           {
               CompleteDataOnAttachFront(panelPort, panelPortSide, context, isPreloaded);
           }
       }

       internal override void DetachFrontPort(WebEntities context, bool isWo, bool isPreloaded = false)
       {
            PortConnection pc = GetPortConnection(Side.Front, isPreloaded);
            
            if(pc == null)
            {
                return;
            }
            
            // The connection may list this port as either end, so the other end is picked by
            // comparing ids; the same comparison picks that end's side below.
            var panelPort = (pc.Port1.PortId == PortId) ? pc.Port2 : pc.Port1;
            
            // A work-order detach from a cross-connect panel port returns without touching the
            // connection.
            if(isWo && panelPort != null && panelPort is BasePanelPort && (panelPort as BasePanelPort).Architecture == (int)ConnectType.CrossConnect)
            {
                return;
            }

            Side panelPortSide = (Side)((pc.Port1.PortId == PortId) ? pc.Port2Side : pc.Port1Side);

            PortConnectionManager.DetachPorts(pc, context, isWo);

            CompleteDataOnDetachFront(panelPort, panelPortSide, isWo, context, isPreloaded);
       }
    }
}
