/*
 * Serializable data contract carrying a single integer Id set by the constructor.
 */
using System.Runtime.Serialization;

namespace ObnoLix
{
    [DataContract]
    public class WoId
    {
        [DataMember]
        public int Id { get; set; }

        public WoId(int id)
        {
            Id = id;
        }
    }
}
