/*
 * A from-side and to-side pair of Port.Side values, stored as one entry of Channel.Connections and
 * serialized with it.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace ObnoLix
{
    [DataContract]
    public class ChannelConnection
    {
        [DataMember]
        public Port.Side FromSide;
        [DataMember]
        public Port.Side ToSide;

        public ChannelConnection(Port.Side from, Port.Side to)
        {
            FromSide = from;
            ToSide = to;
        }
    }
}
