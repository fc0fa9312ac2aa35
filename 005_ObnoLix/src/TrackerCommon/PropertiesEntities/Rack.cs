namespace ObnoLix {
    using System;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// There are no comments for Rack in the schema.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="Rack")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Rack : Location {
        /// <summary>
        /// Create a new Rack object.
        /// </summary>
        /// <param name="locationID">Initial value of LocationID.</param>
        /// <param name="name">Initial value of Name.</param>
        /// <param name="type">Initial value of Type.</param>
        /// <param name="sequentialNum">Initial value of SequentialNum.</param>
        /// <param name="numberOfU">Initial value of NumberOfU.</param>
        public static Rack CreateRack(global::System.Int32 locationID, global::System.String name, global::System.Int32 type, global::System.Int32 sequentialNum, global::System.Int32 numberOfU) {
            // All five values are required. NumberOfU is the highest U number that CheckUnum
            // accepts.
            Rack rack = new Rack();
            rack.LocationID = locationID;
            rack.Name = name;
            rack.Type = type;
            rack.SequentialNum = sequentialNum;
            rack.NumberOfU = numberOfU;
            return rack;
        }
        /// <summary>
        /// There are no comments for Property NumberOfU in the schema.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 NumberOfU {
            get {
                return _NumberOfU;
            }
            set {
                OnNumberOfUChanging(value);
                ReportPropertyChanging("NumberOfU");
                _NumberOfU = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("NumberOfU");
                OnNumberOfUChanged();
            }
        }
        private global::System.Int32 _NumberOfU;
        partial void OnNumberOfUChanging(global::System.Int32 value);
        partial void OnNumberOfUChanged();
        /// <summary>
        /// There are no comments for ObnoLix.FK_RackEquipment_Rack in the schema.
        /// </summary>
        /// <summary>
        /// There are no comments for RackEquipment in the schema.
        /// </summary>
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_RackEquipment_Rack", "RackEquipment")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        public EntityCollection<RackEquipment> RackEquipment {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<RackEquipment>("ObnoLix.FK_RackEquipment_Rack", "RackEquipment");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<RackEquipment>("ObnoLix.FK_RackEquipment_Rack", "RackEquipment", value);
                }
            }
        }
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // A rack arriving with LocationID 0 is given Type 7. One with any other ID keeps the
            // Type it was sent with.
            if (this.LocationID == 0)
            {
                this.Type = 7;
            }
        }

        #region public functions
         /* Check if a specific rack has free space
         * for adding new device.  
         * in: the first unum to insert to, the number of U the device needs, the device if it moves (not counted).
         * out: True if new device can be inserted
         */
        public bool CheckUnum(int? uNum, int? uSize, RackEquipment moving = null)
        {
            // uSize becomes the offset from the first U to the last. For example, uNum 5 and uSize
            // 3 occupy U 5 to 7, since 5 + 2 = 7.
            uSize = uSize - 1;

            // A null uNum or uSize makes every lifted comparison below false, so nothing throws
            // and the method returns true.
            if (uNum == 0)
            {
                throw (new InvalidOperationException("U num - 0"));
            }
            else
            {
                // The last U must fit as well. With NumberOfU 42, uNum 41 and uSize 3 the last U
                // is 43, which throws.
                if ((uNum > NumberOfU) || ((uNum + uSize) > NumberOfU))
                {
                    throw (new InvalidOperationException("U num - not in rack"));
                }
            }

            // Loads from the store first; otherwise the overlap test would see only equipment
            // already attached.
            if (!this.RackEquipment.IsLoaded)
            {
                this.RackEquipment.Load();
            }

            // Matches equipment whose Unum lies in uNum..uNum+uSize. The moving item is skipped,
            // so it can be placed over its own old position.
            if (RackEquipment.Where(
                    r =>
                    r != moving && r.Unum >= uNum && r.Unum <= uNum + uSize).Count() > 0)
            {
                // uSize is back to the requested size. Sizes 1 and 2 throw with a message, and
                // size 2 names the second U: uNum 10 reports "U 11". Other sizes return false.
                uSize = uSize + 1;
                if (uSize == 2)
                {
                    throw (new InvalidOperationException
                        ("Insufficient space in rack " + Name + " U " + (uNum + uSize - 1) + " ,please choose a different location."));
                }
                else if (uSize == 1)
                {
                    throw (new InvalidOperationException("U num " + uNum + " is not available in rack " + Name));
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion
    }
}
