namespace ObnoLix
{
    using System;
    using System.ComponentModel;
    using System.Data.EntityClient;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(IsReference=true)]
    [Serializable()]
    [EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="Address")]
    public class Address : EntityObject
    {
        public static Address CreateAddress(int addressID)
        {
            return new Address { AddressID = addressID };
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int AddressID
        {
            get
            {
                return this._AddressID;
            }
            set
            {
                if (this._AddressID != value)
                {
                    this.ReportPropertyChanging("AddressID");
                    this._AddressID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("AddressID");
                }
            }
        }
        private int _AddressID;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Country
        {
            get
            {
                return this._Country;
            }
            set
            {
                this.ReportPropertyChanging("Country");
                this._Country = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Country");
            }
        }
        private string _Country;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string City
        {
            get
            {
                return this._City;
            }
            set
            {
                this.ReportPropertyChanging("City");
                this._City = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("City");
            }
        }
        private string _City;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string State
        {
            get
            {
                return this._State;
            }
            set
            {
                this.ReportPropertyChanging("State");
                this._State = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("State");
            }
        }
        private string _State;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Street
        {
            get
            {
                return this._Street;
            }
            set
            {
                this.ReportPropertyChanging("Street");
                this._Street = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Street");
            }
        }
        private string _Street;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Number
        {
            get
            {
                return this._Number;
            }
            set
            {
                this.ReportPropertyChanging("Number");
                this._Number = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Number");
            }
        }
        private string _Number;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string PoBox
        {
            get
            {
                return this._PoBox;
            }
            set
            {
                this.ReportPropertyChanging("PoBox");
                this._PoBox = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("PoBox");
            }
        }
        private string _PoBox;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string ZipCode
        {
            get
            {
                return this._ZipCode;
            }
            set
            {
                this.ReportPropertyChanging("ZipCode");
                this._ZipCode = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("ZipCode");
            }
        }
        private string _ZipCode;

        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string MapUrl
        {
            get
            {
                return this._MapUrl;
            }
            set
            {
                this.ReportPropertyChanging("MapUrl");
                this._MapUrl = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("MapUrl");
            }
        }
        private string _MapUrl;

        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Address_Location", "Location")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        public Location Location
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Address_Location", "Location").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Address_Location", "Location").Value = value;
            }
        }

        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Location> LocationReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Location>("ObnoLix.FK_Address_Location", "Location");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Location>("ObnoLix.FK_Address_Location", "Location", value);
                }
            }
        }

        internal static System.Data.EntityKey BuildEntityKey(int addressId)
        {
            return WebEntities.BuildEntityKey(addressId, "WebEntities.Addresses", "AddressID");
        }

        #region Helpers

        internal static Address GetAddressById(int addressId, System.Data.Objects.ObjectContext context)
        {
            object entity;
            System.Data.EntityKey key = Address.BuildEntityKey(addressId);
            if (!context.TryGetObjectByKey(key, out entity))
                throw new System.InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.Address_NotExists, addressId));
            return (Address)entity;
        }

        #endregion
    }
}
