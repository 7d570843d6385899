/*
 * Builds a "log" request carrying log entries and optional black-box records under a given client
 * id. Each log becomes a "log" element with level, timestamp and tag attributes and the message as
 * CDATA; records follow the same pattern.
 */
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class LogRequest : Request
    {
        private readonly Log[] _logs;
        private readonly BlackBoxRecord[] _records;
        private readonly string _clientId;

        public LogRequest(Log[] logs, BlackBoxRecord[] records, string clientId) : base("log")
        {
            _logs = logs;
            _records = records;
            _clientId = clientId;
        }

        /// <summary>
        /// Overriding ClientId makes the header carry the passed id instead of Model.ClientId.
        /// </summary>
        protected override string ClientId => _clientId;

        public override void Generate()
        {
            StartRequest();
            Writer.WriteStartElement("logs");
            // _logs has no null check, so callers must pass an array; an empty one still writes an
            // empty "logs" element.
            foreach (Log log in _logs)
            {
                Writer.WriteStartElement("log");
                WriteAttribute("level", log.Level);
                WriteAttribute("timestamp", log.Timestamp);
                WriteAttribute("tag", log.Tag);
                // CDATA keeps message text with markup characters intact.
                Writer.WriteCData(log.Message);
                Writer.WriteEndElement();
            }
            Writer.WriteEndElement();
            // With no records the "blackbox-records" element is left out entirely rather than
            // written empty.
            if (_records != null)
            {
                Writer.WriteStartElement("blackbox-records");
                foreach (BlackBoxRecord record in _records)
                {
                    Writer.WriteStartElement("record");
                    WriteAttribute("timestamp", record.RecordTimestamp);
                    Writer.WriteCData(record.RecordContent);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
            EndRequest();
        }
    }
}
