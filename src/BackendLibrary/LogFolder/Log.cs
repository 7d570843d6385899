/*
 * One cached log line. The DataMembers let LogCacheBoxes store arrays of it through CacheFile;
 * Timestamp is in milliseconds.
 */
using System.Runtime.Serialization;

namespace BackendLibrary.LogFolder
{
    [DataContract]
    public class Log
    {
        [DataMember] public string Level { get; set; }
        [DataMember] public long Timestamp { get; set; }
        [DataMember] public string Tag { get; set; }
        [DataMember] public string Message { get; set; }
        [DataMember] public string ClientId { get; set; }
    }
}
