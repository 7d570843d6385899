/*
 * Base for all client requests, building their XML into a string. Generate calls StartRequest,
 * which opens a root "request" element with the common header attributes, lets a subclass add its
 * content, then calls EndRequest, which closes the root and stores the text.
 * GenerateRequestAndCatchExceptions runs this and returns the XML, or null after logging on
 * failure. Writer is only usable between StartRequest and EndRequest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public abstract class Request
    {
        private readonly string _type;
        /// <summary>
        /// Backs Writer; EndRequest reads the finished text from it.
        /// </summary>
        private StringWriter _output;
        /// <summary>
        /// The finished XML, set only by EndRequest.
        /// </summary>
        private string _result;

        protected Request(string type)
        {
            _type = type;
        }

        protected XmlWriter Writer { get; private set; }

        protected Model Model => Engine.Instance.Model;

        protected virtual string ClientId => Model.ClientId;

        /// <summary>
        /// The default sends just the header; subclasses override it to add attributes or elements
        /// between the two calls.
        /// </summary>
        public virtual void Generate()
        {
            StartRequest();
            EndRequest();
        }

        protected void StartRequest()
        {
            // A new buffer and writer are made on each call, so each Generate starts from an empty
            // document.
            _output = new StringWriter();
            Writer = XmlWriter.Create(_output, new XmlWriterSettings { OmitXmlDeclaration = true });
            Writer.WriteStartElement("request");
            // The protocol version is a fixed value sent on every request.
            WriteAttribute("protocol-version", "9");
            WriteAttribute("type", _type);
            // Uses the virtual ClientId, so a subclass such as LogRequest can send another id.
            WriteAttribute("client-id", ClientId);
            // The current client time goes out as total milliseconds from LpDateTime.
            WriteAttribute("current-client-timestamp", LpDateTime.DateTimeTotalMillis(LpDateTime.Now));
            WriteAttribute("partner-id", LpBackend.Instance.PlatformConfiguration.PartnerId);
        }

        protected void EndRequest()
        {
            // Closes the root "request" element opened in StartRequest.
            Writer.WriteEndElement();
            // Flushing is needed before reading the StringWriter, or buffered output would be
            // missing from the result.
            Writer.Flush();
            _result = _output.ToString();
        }

        protected void WriteAttribute(string name, object value)
        {
            // The value is turned to text with ToString, and a null value passes on as null
            // without throwing.
            Writer.WriteAttributeString(name, value?.ToString());
        }

        protected void WriteAnswers(IEnumerable<Question> questions)
        {
            // The "answers" element is always written, even when no question has an answer.
            Writer.WriteStartElement("answers");
            foreach (Question question in questions)
            {
                // Questions whose answer is null, empty or whitespace are skipped.
                if (question.HasAnswer())
                {
                    Writer.WriteStartElement("answer");
                    WriteAttribute("question-id", question.Id);
                    Writer.WriteCData(question.Answer);
                    Writer.WriteEndElement();
                }
            }
            Writer.WriteEndElement();
        }

        protected void WriteCDataElement(string name, string text)
        {
            Writer.WriteStartElement(name);
            Writer.WriteCData(text);
            Writer.WriteEndElement();
        }

        /// <summary>
        /// Any exception from Generate is logged with the request type and turns into a null
        /// result.
        /// </summary>
        public string GenerateRequestAndCatchExceptions()
        {
            try
            {
                Generate();
                // _result is only set if the override reached EndRequest.
                return _result;
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cannot generate request " + _type, e);
                return null;
            }
        }
    }
}
