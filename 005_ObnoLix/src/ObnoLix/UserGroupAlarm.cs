/*
 * Maps an alarm-category row for an Entity Framework object context: an integer key Id, a required
 * CategoryId and a link to one PermGroup through association
 * "ObnoLix.FK_UserGroupAlarms_PermGroup". Scalar setters report each change to the change tracker
 * between partial hooks, and the navigation properties read and write through the relationship
 * manager.
 */
using System;
using System.ComponentModel;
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
	[EdmEntityTypeAttribute(NamespaceName="ObnoLix", Name="UserGroupAlarm")]
	public partial class UserGroupAlarm : EntityObject
	{
		#region Factory Method
		
		/// <summary>
		/// Create a new UserGroupAlarm object.
		/// </summary>
		/// <param name="id">Initial value of Id.</param>
		/// <param name="categoryId">Initial value of CategoryId.</param>
		public static UserGroupAlarm CreateUserGroupAlarm(global::System.Int32 id, global::System.Int32 categoryId)
		{
			// Sets both non-nullable columns through their setters, so each assignment is reported
			// to the change tracker; PermGroup is left unset.
			return new UserGroupAlarm
			{
				Id = id,
				CategoryId = categoryId
			};
		}
		#endregion
		#region Primitive Properties
		
		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		public global::System.Int32 Id
		{
			get
			{
				return _Id;
			}
			set
			{
				// Only the key setter compares first, so reassigning the same Id raises no hooks
				// or change notifications, while CategoryId always reports.
				if (_Id != value)
				{
					IdChanging(value);
					ReportPropertyChanging("Id");
					_Id = StructuralObject.SetValidValue(value);
					ReportPropertyChanged("Id");
					IdChanged();
				}
			}
		}
		private global::System.Int32 _Id;
		partial void IdChanging(global::System.Int32 value);
		partial void IdChanged();
		
		[DataMember()]
		[EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
		public global::System.Int32 CategoryId
		{
			get
			{
				return _CategoryId;
			}
			set
			{
				CategoryIdChanging(value);
				ReportPropertyChanging("CategoryId");
				_CategoryId = StructuralObject.SetValidValue(value);
				ReportPropertyChanged("CategoryId");
				CategoryIdChanged();
			}
		}
		private global::System.Int32 _CategoryId;
		partial void CategoryIdChanging(global::System.Int32 value);
		partial void CategoryIdChanged();
		#endregion
		#region Navigation Properties
		
		[DataMember()]
		[XmlIgnore]
		[SoapIgnore]
		[EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_UserGroupAlarms_PermGroup", "PermGroup")]
		public global::ObnoLix.PermGroup PermGroup
		{
			get
			{
				// Returns the Value of the reference that PermGroupReference exposes; assigning
				// sets that Value.
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup").Value;
			}
			set
			{
				((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup").Value = value;
			}
		}
		[BrowsableAttribute(false)]
		[DataMember()]
		public EntityReference<global::ObnoLix.PermGroup> PermGroupReference
		{
			get
			{
				return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup");
			}
			set
			{
				// Null is ignored, so an existing reference is never cleared through this setter.
				if ((value != null))
				{
					((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ObnoLix.PermGroup>("ObnoLix.FK_UserGroupAlarms_PermGroup", "PermGroup", value);
				}
			}
		}

		#endregion
	}
	
}
