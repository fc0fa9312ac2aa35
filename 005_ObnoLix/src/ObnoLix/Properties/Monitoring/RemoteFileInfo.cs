/*
 * Data contract that carries a file name together with its raw bytes.
 */
using System.Runtime.Serialization;


namespace ObnoLix
{
	[DataContract]
	public class RemoteFileInfo
	{
		[DataMember]
		public string FileName;
    [DataMember]
		public byte[] BinaryBuffer;
	}

}
