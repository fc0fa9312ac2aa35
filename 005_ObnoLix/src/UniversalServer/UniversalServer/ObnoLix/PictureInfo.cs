/*
 * Holds a picture's ID, file name, description and in-use flag as a serializable data contract.
 */
using System.Runtime.Serialization;

namespace ObnoLix
{
    /// <summary>
    /// With DataContract, only fields marked DataMember are serialized.
    /// </summary>
    [DataContract]
    public class PictureInfo
    {
        [DataMember]
        public int ID;

        [DataMember]
        public string FileName;

        [DataMember]
        public string Description;

        [DataMember]
        public bool IsUsed;
    }
}
