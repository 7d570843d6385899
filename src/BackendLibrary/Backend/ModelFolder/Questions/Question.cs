/*
 * A partner question parsed from XML, with its text, required flag and an answer that
 * Request.WriteAnswers sends back.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder.Questions
{
    [DataContract]
    public class Question
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public bool Required { get; set; }
        [DataMember] public string Answer { get; set; }

        public Question(XElement e)
        {
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            Text = e.GetCData("text");
            Required = Convert.ToBoolean(e.GetAttributeValue("required"));
            // The answer comes from the XML too, so a stored answer can arrive with the question.
            Answer = e.GetCData("answer");
        }

        /// <summary>
        /// Whitespace-only answers count as unanswered, so WriteAnswers leaves them out.
        /// </summary>
        public bool HasAnswer() => !string.IsNullOrWhiteSpace(Answer);
    }
}
