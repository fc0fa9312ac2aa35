namespace ObnoLix
{
    using System;
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// There are no comments for PortOutletWorkOrder in the schema.
    /// </summary>
    /// <KeyProperties>
    /// None
    /// </KeyProperties>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="PortOutletWorkOrder")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class PortOutletWorkOrder : WorkOrder
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new PortOutletWorkOrder object.
        /// </summary>
        /// <param name="woID">Initial value of the WoID property.</param>
        /// <param name="status">Initial value of the Status property.</param>
        /// <param name="startDate">Initial value of the StartDate property.</param>
        public static PortOutletWorkOrder CreatePortOutletWorkOrder(global::System.Int32 woID, global::System.Int32 status, global::System.DateTime startDate)
        {
            PortOutletWorkOrder portOutletWorkOrder = new PortOutletWorkOrder();
            portOutletWorkOrder.WoID = woID;
            portOutletWorkOrder.Status = status;
            portOutletWorkOrder.StartDate = startDate;
            return portOutletWorkOrder;
        }

        #endregion
    }
}
