/*
 * Defines a permission group as an Entity Framework entity: key GrpID, optional Name, Description
 * and Type, and collections of users, user-group alarms and permissions. Scalar setters report
 * changing and changed around each assignment so the object context tracks edits; the key setter
 * does so only when the value actually differs. Timestamp is set to the current UTC time on
 * construction and again after deserialization. GetPermGroupById builds a key through
 * BuildEntityKey and looks the group up in the caller's context, throwing when it is absent.
 */
namespace ObnoLix
{
	using System;
	using System.Data.Objects.DataClasses;
	using System.Runtime.Serialization;
	using System.Data;
	using System.Data.Objects;
	using System.Xml.Serialization;
	using System.ComponentModel;

	/// <summary>
	/// Represents a Permission group.(a group of applications types)
	/// </summary>
	[DataContract(IsReference = true), Serializable, EdmEntityType(NamespaceName = "ObnoLix", Name = "PermGroup")]
	public class PermGroup : EntityObject
	{
		#region Factory Method

		/// <summary>
		/// Create a new PermGroup object.
		/// </summary>
		/// <param name="grpID">Initial value of the GrpID property.</param>
		public static PermGroup CreatePermGroup(int grpID)
		{
			// Only the key is set, so Name, Description and Type start as null and Timestamp holds
			// the construction time.
			PermGroup permGroup = new PermGroup();
			permGroup.GrpID = grpID;
			return permGroup;
		}

		#endregion  Factory Method

		#region Primitive Properties

		private int _GrpID;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
		public int GrpID
		{
			get
			{
				return _GrpID;
			}
			set
			{
				// Assigning the value it already has raises no change notification, so rewriting
				// the same key leaves tracking untouched.
				if (_GrpID != value)
				{
					this.ReportPropertyChanging("GrpID");
					_GrpID = StructuralObject.SetValidValue(value);
					this.ReportPropertyChanged("GrpID");
				}
			}
		}

		private string _Name;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public string Name
		{
			get
			{
				return _Name;
			}
			set
			{
				this.ReportPropertyChanging("Name");
				// The true argument permits null, matching IsNullable = true on the attribute;
				// Description uses the same rule.
				_Name = StructuralObject.SetValidValue(value, true);
				this.ReportPropertyChanged("Name");
			}
		}

		private string _Description;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				this.ReportPropertyChanging("Description");
				_Description = StructuralObject.SetValidValue(value, true);
				this.ReportPropertyChanged("Description");
			}
		}

		private Nullable<int> _Type;
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[DataMember]
		[EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
		public Nullable<int> Type
		{
			get
			{
				return _Type;
			}
			set
			{
				this.ReportPropertyChanging("Type");
				_Type = StructuralObject.SetValidValue(value);
				this.ReportPropertyChanged("Type");
			}
		}

		#endregion  Primitive Properties

		#region Navigation Properties

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "FK_User_PermGroup", "User")]
		public EntityCollection<User> Members
		{
			get
			{
				// Users are linked through FK_User_PermGroup. The setter ignores null, so
				// assigning null neither clears nor replaces the collection; UserGroupAlarms and
				// Permissions behave the same way.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<User>("ObnoLix.FK_User_PermGroup", "User");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<User>("ObnoLix.FK_User_PermGroup", "User", value);
				}
			}
		}

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "FK_UserGroupAlarms_PermGroup", "UserGroupAlarm")]
		public EntityCollection<UserGroupAlarm> UserGroupAlarms
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<UserGroupAlarm>("ObnoLix.FK_UserGroupAlarms_PermGroup", "UserGroupAlarm");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<UserGroupAlarm>("ObnoLix.FK_UserGroupAlarms_PermGroup", "UserGroupAlarm", value);
				}
			}
		}

		[DataMember, XmlIgnore, SoapIgnore]
		[EdmRelationshipNavigationProperty("ObnoLix", "PermGroupNodes", "PermTree")]
		public EntityCollection<Permission> Permissions
		{
			get
			{
				// The relationship is PermGroupNodes with the role name PermTree, even though the
				// elements are Permission entities.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Permission>("ObnoLix.PermGroupNodes", "PermTree");
			}
			set
			{
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Permission>("ObnoLix.PermGroupNodes", "PermTree", value);
				}
			}
		}

		#endregion  Navigation Properties

		#region Timestamp

		private DateTime m_timestamp;
		[DataMember]
		public DateTime Timestamp
		{
			get { return m_timestamp; }
			set { m_timestamp = value; }
		}

		/// <summary>
		/// deserialization constructor
		/// </summary>
		public PermGroup()
		{
			m_timestamp = DateTime.Now.ToUniversalTime();
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			// Any Timestamp carried in serialized data is replaced by the time of deserialization.
			m_timestamp = DateTime.Now.ToUniversalTime();
		}

		#endregion Timestamp

		#region Professional Service Methods

		/// <summary>
		/// Gets the permgroup by id.
		/// </summary>
		/// <param name="groupId">The group id.</param>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		internal static PermGroup GetPermGroupById(int groupId, WebEntities context)
		{
			object result;
			// The key combines the set name WebEntities.PermGroup with the GrpID property, so it
			// only matches PermGroup entities.
			System.Data.EntityKey entityKey = BuildEntityKey(groupId);

			// TryGetObjectByKey first checks objects already tracked by the context and otherwise
			// queries the store. When no match exists, an InvalidOperationException naming the id
			// is thrown instead of returning null.
			if (!context.TryGetObjectByKey(entityKey, out result))
			{
				throw new InvalidOperationException(String.Format(PropertiesHelper.Resources.Exceptions.ExceptionsResources.PermGroup_NotExists, groupId));
			}

			return (PermGroup)result;
		}

		/// <summary>
		/// Builds the entity key.
		/// </summary>
		/// <param name="permGroupId">The perm group id.</param>
		/// <returns></returns>
		internal static EntityKey BuildEntityKey(int permGroupId)
		{
			// The same key is used by GetPermGroupById, so lookups depend on these set and
			// property names matching the model.
			return WebEntities.BuildEntityKey(permGroupId, "WebEntities.PermGroup", "GrpID");
		}

		#endregion
	}
}
