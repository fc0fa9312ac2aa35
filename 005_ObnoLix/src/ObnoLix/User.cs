/*
 * Maps a user row for an Entity Framework object context. It covers scalar columns such as names,
 * login, contact details, notification flags and two binary blobs, plus links to a domain, a
 * permission group, logs, alarms and two work order collections. Each scalar setter passes the new
 * value to the change tracker between a pair of partial hooks, and each navigation property
 * resolves through the relationship manager by association name and role. A Timestamp that maps to
 * no column is stamped with the current UTC time on construction and again after deserialization.
 * Filter is decoded from the Filtering bytes, and GetUserById fetches a user by key or throws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using ObnoLix;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
namespace ObnoLix
{
	[Serializable,
	DataContract(IsReference=true)]
	[EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="User")]
	public partial class User : EntityObject
	{
		#region Factory Method
		
		/// <summary>
		/// Create a new User object.
		/// </summary>
		/// <param name="userID">Initial value of UserID.</param>
		/// <param name="firstName">Initial value of FirstName.</param>
		/// <param name="lastName">Initial value of LastName.</param>
		/// <param name="login">Initial value of Login.</param>
		/// <param name="showAlarm">Initial value of ShowAlarm.</param>
		/// <param name="sendEmail">Initial value of SendEmail.</param>
		/// <param name="sendSMS">Initial value of SendSMS.</param>
		/// <param name="isActiveDirectoryUser">Initial value of IsActiveDirectoryUser.</param>
		public static User CreateUser(global::System.Int32 userID, global::System.String firstName, global::System.String lastName, global::System.String login, global::System.Boolean showAlarm, global::System.Boolean sendEmail, global::System.Boolean sendSMS, global::System.Boolean isActiveDirectoryUser)
		{
			// Only the non-nullable columns are set here, and each goes through its property
			// setter, so change reporting runs for every one; Password, Email, Phone, Picture,
			// Active and Filtering stay null.
			return new User
			{
				UserID = userID,
				FirstName = firstName,
				LastName = lastName,
				Login = login,
				ShowAlarm = showAlarm,
				SendEmail = sendEmail,
				SendSMS = sendSMS,
				IsActiveDirectoryUser = isActiveDirectoryUser
			};
		}
		#endregion
		#region Primitive Properties
		
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[DataMember()]
		public global::System.Int32 UserID
		{
			get
			{
				return _UserID;
			}
			set
			{
				// Only the key setter skips unchanged values, so assigning the same UserID fires
				// no hooks and no change report, while the other setters report even when the
				// value is the same.
				if (_UserID != value)
				{
					// The order is partial hook, change-tracker notification, store, notification,
					// partial hook; keeping it lets the tracker and any partial handlers see the
					// value before and after the change.
					UserIDChanging(value);
					ReportPropertyChanging("UserID");
					_UserID = StructuralObject.SetValidValue(value);
					ReportPropertyChanged("UserID");
					UserIDChanged();
				}
			}
		}
		private global::System.Int32 _UserID;
		partial void UserIDChanging(global::System.Int32 value);
		partial void UserIDChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String FirstName
		{
			get
			{
				return _FirstName;
			}
			set
			{
				FirstNameChanging(value);
				ReportPropertyChanging("FirstName");
				// The false argument marks the column as non-nullable, so
				// StructuralObject.SetValidValue rejects a null FirstName with a
				// ConstraintException before the field changes; LastName and Login behave the
				// same.
				_FirstName = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged("FirstName");
				FirstNameChanged();
			}
		}
		private global::System.String _FirstName;
		partial void FirstNameChanging(global::System.String value);
		partial void FirstNameChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String LastName
		{
			get
			{
				return _LastName;
			}
			set
			{
				LastNameChanging(value);
				ReportPropertyChanging("LastName");
				_LastName = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged("LastName");
				LastNameChanged();
			}
		}
		private global::System.String _LastName;
		partial void LastNameChanging(global::System.String value);
		partial void LastNameChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.String Login
		{
			get
			{
				return _Login;
			}
			set
			{
				LoginChanging(value);
				ReportPropertyChanging("Login");
				_Login = StructuralObject.SetValidValue(value, false);
				ReportPropertyChanged("Login");
				LoginChanged();
			}
		}
		private global::System.String _Login;
		partial void LoginChanging(global::System.String value);
		partial void LoginChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public global::System.String Password
		{
			get
			{
				return _Password;
			}
			set
			{
				PasswordChanging(value);
				ReportPropertyChanging("Password");
				// Password is passed with isNullable true, so null is accepted and stored.
				_Password = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("Password");
				PasswordChanged();
			}
		}
		private global::System.String _Password;
		partial void PasswordChanging(global::System.String value);
		partial void PasswordChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public global::System.String Description
		{
			get
			{
				return _Description;
			}
			set
			{
				DescriptionChanging(value);
				ReportPropertyChanging("Description");
				_Description = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("Description");
				DescriptionChanged();
			}
		}
		private global::System.String _Description;
		partial void DescriptionChanging(global::System.String value);
		partial void DescriptionChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public global::System.Byte[] Picture
		{
			get
			{
				// Picture is a nullable binary column and is read through
				// StructuralObject.GetValidValue rather than returned directly.
				return StructuralObject.GetValidValue(_Picture);
			}
			set
			{
				PictureChanging(value);
				ReportPropertyChanging("Picture");
				_Picture = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("Picture");
				PictureChanged();
			}
		}
		private global::System.Byte[] _Picture;
		partial void PictureChanging(global::System.Byte[] value);
		partial void PictureChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public global::System.String Email
		{
			get
			{
				return _Email;
			}
			set
			{
				EmailChanging(value);
				ReportPropertyChanging("Email");
				_Email = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("Email");
				EmailChanged();
			}
		}
		private global::System.String _Email;
		partial void EmailChanging(global::System.String value);
		partial void EmailChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public global::System.String Phone
		{
			get
			{
				return _Phone;
			}
			set
			{
				PhoneChanging(value);
				ReportPropertyChanging("Phone");
				_Phone = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("Phone");
				PhoneChanged();
			}
		}
		private global::System.String _Phone;
		partial void PhoneChanging(global::System.String value);
		partial void PhoneChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Boolean ShowAlarm
		{
			get
			{
				return _ShowAlarm;
			}
			set
			{
				ShowAlarmChanging(value);
				ReportPropertyChanging("ShowAlarm");
				_ShowAlarm = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("ShowAlarm");
				ShowAlarmChanged();
			}
		}
		private global::System.Boolean _ShowAlarm;
		partial void ShowAlarmChanging(global::System.Boolean value);
		partial void ShowAlarmChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Boolean SendEmail
		{
			get
			{
				return _SendEmail;
			}
			set
			{
				SendEmailChanging(value);
				ReportPropertyChanging("SendEmail");
				_SendEmail = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("SendEmail");
				SendEmailChanged();
			}
		}
		private global::System.Boolean _SendEmail;
		partial void SendEmailChanging(global::System.Boolean value);
		partial void SendEmailChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Boolean SendSMS
		{
			get
			{
				return _SendSMS;
			}
			set
			{
				SendSMSChanging(value);
				ReportPropertyChanging("SendSMS");
				_SendSMS = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("SendSMS");
				SendSMSChanged();
			}
		}
		private global::System.Boolean _SendSMS;
		partial void SendSMSChanging(global::System.Boolean value);
		partial void SendSMSChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public global::System.Nullable<global::System.Boolean> Active
		{
			get
			{
				return _Active;
			}
			set
			{
				ActiveChanging(value);
				ReportPropertyChanging("Active");
				_Active = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("Active");
				ActiveChanged();
			}
		}
		private global::System.Nullable<global::System.Boolean> _Active;
		partial void ActiveChanging(global::System.Nullable<global::System.Boolean> value);
		partial void ActiveChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
		[DataMember()]
		public global::System.Byte[] Filtering
		{
			get
			{
				// Filtering holds the raw bytes that the Filter property decodes into a
				// TrapClientFilter.
				return StructuralObject.GetValidValue(_Filtering);
			}
			set
			{
				FilteringChanging(value);
				ReportPropertyChanging("Filtering");
				_Filtering = StructuralObject.SetValidValue(value, true);
				ReportPropertyChanged("Filtering");
				FilteringChanged();
			}
		}
		private global::System.Byte[] _Filtering;
		partial void FilteringChanging(global::System.Byte[] value);
		partial void FilteringChanged();
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		[DataMember()]
		public global::System.Boolean IsActiveDirectoryUser
		{
			get
			{
				return _IsActiveDirectoryUser;
			}
			set
			{
				IsActiveDirectoryUserChanging(value);
				ReportPropertyChanging("IsActiveDirectoryUser");
				_IsActiveDirectoryUser = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("IsActiveDirectoryUser");
				IsActiveDirectoryUserChanged();
			}
		}
		private global::System.Boolean _IsActiveDirectoryUser;
		partial void IsActiveDirectoryUserChanging(global::System.Boolean value);
		partial void IsActiveDirectoryUserChanged();
		#endregion
		#region Navigation Properties
		
		[XmlIgnore]
		[SoapIgnore]
		[DataMember()]
		[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_User_Domain", "Domain")]
		public global::ObnoLix.Domain Domain
		{
			get
			{
				// Reads the Value of the same EntityReference that DomainReference returns, found
				// by association "ObnoLix.FK_User_Domain" and role "Domain"; assigning Domain sets
				// that Value.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.Domain>("ObnoLix.FK_User_Domain", "Domain").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.Domain>("ObnoLix.FK_User_Domain", "Domain").Value = value;
			}
		}
		[BrowsableAttribute(false)]
		[DataMember()]
		public EntityReference<global::ObnoLix.Domain> DomainReference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.Domain>("ObnoLix.FK_User_Domain", "Domain");
			}
			set
			{
				// A null assignment is ignored, so the existing reference stays in place; a
				// non-null one is attached through InitializeRelatedReference.
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ObnoLix.Domain>("ObnoLix.FK_User_Domain", "Domain", value);
				}
			}
		}
		[XmlIgnore]
		[SoapIgnore]
		[DataMember()]
		[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Log_User", "Log")]
		public global::System.Data.Objects.DataClasses.EntityCollection<global::ObnoLix.Log> Logs
		{
			get
			{
				// Returns the live EntityCollection of logs for this user; adding to or removing
				// from it changes the relationship in the context.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ObnoLix.Log>("ObnoLix.FK_Log_User", "Log");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ObnoLix.Log>("ObnoLix.FK_Log_User", "Log", value);
				}
			}
		}
		[XmlIgnore]
		[SoapIgnore]
		[DataMember()]
		[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_User_PermGroup", "PermGroup")]
		public global::ObnoLix.PermGroup PermGroup
		{
			get
			{
				// Same pattern as Domain, through association "ObnoLix.FK_User_PermGroup".
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_User_PermGroup", "PermGroup").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_User_PermGroup", "PermGroup").Value = value;
			}
		}
		[BrowsableAttribute(false)]
		[DataMember()]
		public EntityReference<global::ObnoLix.PermGroup> PermGroupReference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_User_PermGroup", "PermGroup");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_User_PermGroup", "PermGroup", value);
				}
			}
		}
		[XmlIgnore]
		[SoapIgnore]
		[DataMember()]
		[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_UserAssigned", "WorkOrder")]
		public global::System.Data.Objects.DataClasses.EntityCollection<global::ObnoLix.WorkOrder> WorkOrders
		{
			get
			{
				// Work orders linked through the assigned-user association.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ObnoLix.WorkOrder>("ObnoLix.FK_WorkOrder_UserAssigned", "WorkOrder");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ObnoLix.WorkOrder>("ObnoLix.FK_WorkOrder_UserAssigned", "WorkOrder", value);
				}
			}
		}
		[XmlIgnore]
		[SoapIgnore]
		[DataMember()]
		[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_WorkOrder_UserCreated", "WorkOrder")]
		public global::System.Data.Objects.DataClasses.EntityCollection<global::ObnoLix.WorkOrder> WorkOrders1
		{
			get
			{
				// Work orders linked through the created-by association; the same WorkOrder type
				// reached by a different foreign key than WorkOrders.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ObnoLix.WorkOrder>("ObnoLix.FK_WorkOrder_UserCreated", "WorkOrder");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ObnoLix.WorkOrder>("ObnoLix.FK_WorkOrder_UserCreated", "WorkOrder", value);
				}
			}
		}
		[XmlIgnore]
		[SoapIgnore]
		[DataMember()]
		[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_Alarm_User", "Alarm")]
		public global::System.Data.Objects.DataClasses.EntityCollection<global::ObnoLix.Alarm> Alarms
		{
			get
			{
				// Alarms related through "ObnoLix.FK_Alarm_User"; the collection setter, like the
				// others, ignores null.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ObnoLix.Alarm>("ObnoLix.FK_Alarm_User", "Alarm");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ObnoLix.Alarm>("ObnoLix.FK_Alarm_User", "Alarm", value);
				}
			}
		}
		#endregion

		#region Additional partial implementation

		private TrapClientFilter m_filter;

		[DataMember()]
		public TrapClientFilter Filter
		{
			// Each read runs TrapClientFilter.DeserializeFilter on the current Filtering bytes.
			get { return TrapClientFilter.DeserializeFilter(Filtering); }
			set { m_filter = value; }
		}

		/// <summary>
		/// Not an EDM scalar property, so it maps to no column, but DataMember includes it when the
		/// entity is serialized.
		/// </summary>
		private System.DateTime m_timestamp;
		[DataMember()]
		public System.DateTime Timestamp
		{
			get 
			{
				return m_timestamp;
			}
			set
			{
				m_timestamp = value;
			}
		}

		/// <summary>
		/// Every new instance, including those the context materializes from queries, starts with
		/// the current UTC time.
		/// </summary>
		public User()
		{
			m_timestamp = DateTime.Now.ToUniversalTime();
		}

		[System.Runtime.Serialization.OnDeserialized]
		void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
		{
			// Runs after the serializer fills the members, so it replaces whatever Timestamp value
			// arrived in the serialized data with the current UTC time.
			m_timestamp = DateTime.Now.ToUniversalTime();
		}


		/// <summary>
		/// Resolves a user by primary key through the context; TryGetObjectByKey looks in the
		/// entities already tracked and then queries the store. For example, GetUserById(42,
		/// context) with no user 42 throws an InvalidOperationException whose resource message is
		/// formatted with 42.
		/// </summary>
		internal static User GetUserById(int userId, WebEntities context)
		{
			object result;

			EntityKey key = BuildEntityKey(userId);

			if (!context.TryGetObjectByKey(key, out result))
			{
				throw new InvalidOperationException(string.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.User_NotExists, userId));
			}

			// The cast is valid because the key is built for the Users entity set, so any object
			// found under it is a User.
			return (User)result;
		}


		/// <summary>
		/// Build an EntityKey for the instance of Users given its property [primary] key(s) value(s). 
		/// </summary>
		/// <param name="userId">Primary key.</param>
		/// <returns>EntityKey of the instance of Users with the supplied primary key.</returns>
		internal static global::System.Data.EntityKey BuildEntityKey(int userId)
		{
			// The entity set name "WebEntities.Users" and key member "UserID" must match the
			// context's model, or the key will not locate the entity.
			return WebEntities.BuildEntityKey(userId, "WebEntities.Users", "UserID");
		}
		#endregion
	}
	
}
