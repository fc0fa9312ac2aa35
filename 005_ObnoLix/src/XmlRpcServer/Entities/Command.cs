/*
 * Maps a queued scanner command row: an integer key, a string time stamp, an optional status,
 * optional command XML and type, and the scanner the row belongs to. It also turns ScannerCommand
 * objects into Base64 text with BinaryFormatter and back, and builds and parses command IDs of the
 * form ID_TimeStamp. DeserializeCommand is an instance method because it stamps the restored
 * command with this row's ID, so it must be called on the Command whose ID and TimeStamp should
 * tag the result.
 */
using System;
using System.Linq;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using ObnoLix.Managers;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Data.Linq;

namespace ObnoLix
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "ObnoLix", Name = "Command")]
    public class Command : EntityObject
    {
        #region Private fields

        private Int32 _ID;
        private String _TimeStamp;
        private Nullable<Int32> _Status;
        private String _CommandXml;
        private String _CommandType;
        #endregion

        #region Factory Method

        /// <summary>
        /// Only the two required fields are set; Status, CommandXml, CommandType and Scanner stay
        /// null.
        /// </summary>
        public static Command CreateCommand(Int32 id, String timeStamp)
        {
            return new Command()
            {
                ID = id,
                TimeStamp = timeStamp,
            };
        }
        #endregion

        #region Serializable Propreties

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        public Int32 ID
        {
            get
            {
                return _ID;
            }
            set
            {
                if (_ID != value)
                {
                    this.ReportPropertyChanging("ID");
                    _ID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ID");
                }
            }
        }

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        public String TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                this.ReportPropertyChanging("TimeStamp");
                // TimeStamp is a string, not a date, and SetValidValue with false rejects null.
                _TimeStamp = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("TimeStamp");
            }
        }

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public Nullable<Int32> Status
        {
            get
            {
                return _Status;
            }
            set
            {
                this.ReportPropertyChanging("Status");
                // Status may be null, and change events fire on every assignment.
                _Status = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Status");
            }
        }

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public String CommandXml
        {
            get
            {
                return _CommandXml;
            }
            set
            {
                this.ReportPropertyChanging("CommandXml");
                // Passing true lets CommandXml be null; CommandType below follows the same rule.
                _CommandXml = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CommandXml");
            }
        }

        [DataMember()]
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        public String CommandType
        {
            get
            {
                return _CommandType;
            }
            set
            {
                this.ReportPropertyChanging("CommandType");
                _CommandType = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("CommandType");
            }
        }

        #endregion

        #region Navigation Properties

        [System.Xml.Serialization.SoapIgnore()]
        [System.Xml.Serialization.XmlIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("ObnoLix", "FK_ScannerCommands_Scanner", "Scanner")]
        public Scanner Scanner
        {
            get
            {
                // Scanner and ScannerReference read the same end of FK_ScannerCommands_Scanner;
                // Value is null when no scanner is related or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_ScannerCommands_Scanner", "Scanner").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_ScannerCommands_Scanner", "Scanner").Value = value;
            }
        }
        [DataMember()]
        [Browsable(false)]
        public EntityReference<Scanner> ScannerReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Scanner>("ObnoLix.FK_ScannerCommands_Scanner", "Scanner");
            }
            set
            {
                // A null reference is ignored rather than clearing the relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Scanner>("ObnoLix.FK_ScannerCommands_Scanner", "Scanner", value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Binary-serializes the command into memory, copies the bytes through a Binary wrapper,
        /// and returns them as Base64 so they fit in a string field; DeserializeCommand reverses
        /// these steps.
        /// </summary>
        internal static String SerializeCommand(ScannerCommand command)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            bf.Serialize(ms, command);

            Binary commandBinary = new Binary(ms.ToArray());
            Byte[] commandByteArray = commandBinary.ToArray();

            string commandStr = System.Convert.ToBase64String(commandByteArray);
            return commandStr;
        }

        internal ScannerCommand DeserializeCommand(string command)
        {
            Byte[] commandByteArray = System.Convert.FromBase64String(command);

            MemoryStream ms = new MemoryStream(commandByteArray);
            ms.Position = 0;

            BinaryFormatter bf = new BinaryFormatter();
            // The cast throws if the stored bytes hold a type other than ScannerCommand.
            ScannerCommand deserCommand = (ScannerCommand)bf.Deserialize(ms);

            // The restored command's ID is overwritten with this row's ID and TimeStamp, so
            // whatever ID was serialized is replaced.
            deserCommand.m_commandID = CreateCommandId();

            return deserCommand;
        }

        internal static Int32 GetId(string commandId)
        {
            // Takes the text before the first underscore, e.g. 12_abc gives 12. A string with no
            // underscore makes Substring throw, and a non-numeric prefix makes int.Parse throw.
            return int.Parse(commandId.Substring(0, commandId.IndexOf("_")));
        }

        internal static string GetTimeStamp(string commandId)
        {
            // Returns everything after the first underscore. For 12_abc, IndexOf gives 2, so the
            // substring starts at 3 with length (6 - 1) - 2 = 3 and returns abc. Later underscores
            // stay in the result, and a string with no underscore is returned whole.
            return commandId.Substring(commandId.IndexOf("_") + 1, (commandId.Length - 1) - commandId.IndexOf("_"));
        }

        internal string CreateCommandId()
        {
            // Joins ID and TimeStamp with an underscore, e.g. ID 12 and TimeStamp abc give 12_abc;
            // GetId and GetTimeStamp split this format back apart.
            return ID.ToString() + "_" + TimeStamp;
        }
    }
}
