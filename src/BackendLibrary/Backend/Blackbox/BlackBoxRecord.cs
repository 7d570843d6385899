/*
 * A serializable record holding a piece of text and the server-based UTC time, in milliseconds, at
 * which it was created. Only the two DataMember properties take part in data-contract
 * serialization.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.Blackbox
{
	[Serializable][DataContract]
	public class BlackBoxRecord
	{
		[DataMember]
		public long RecordTimestamp { get; set; }

		[DataMember]
		public String RecordContent { get; set; }

		public BlackBoxRecord(String recordContent)
		{
			RecordTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.ServerUtcNow);
			RecordContent = recordContent;
		}
	}
}
