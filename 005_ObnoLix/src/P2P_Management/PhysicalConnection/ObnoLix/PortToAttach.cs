/*
 * Carries, as a WCF data contract, the request to link a source port to a target port. It holds
 * the two port ids, the side used on each port, and the start and end of the link.
 */
using System;

namespace ObnoLix
{
    //used for create link with the given source and target ports and side, also the link start and end date.
    [System.Runtime.Serialization.DataContractAttribute()]
    public class PortToAttach
    {
        /// <summary>
        /// These ids are stored as given and not checked for existence or for source equal to
        /// target.
        /// </summary>
        private int _sourcePortId;
        private int _targetPortId;
        /// <summary>
        /// The side of each port is kept separately, so the same two ports can be linked through
        /// different side combinations.
        /// </summary>
        private Port.Side _sourcePortSide;
        private Port.Side _targetPortSide;
        /// <summary>
        /// When the sender leaves these out, both stay at DateTime.MinValue, and no ordering
        /// between Start and End is enforced here.
        /// </summary>
        private DateTime _start;
        private DateTime _end;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SourcePortId
        {
            get{
                return _sourcePortId;
            }
            set { 
                _sourcePortId = value; 
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TargetPortId
        {
            get{
                return _targetPortId;
            }
            set { 
                _targetPortId = value; 
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public Port.Side SourcePortSide
        {
            get
            {
                return _sourcePortSide;
            }
            set
            {
                _sourcePortSide = value;
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public Port.Side TargetPortSide
        {
            get{
                return _targetPortSide;
            }
            set { 
                _targetPortSide = value; 
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
            }
        }
    }
}
