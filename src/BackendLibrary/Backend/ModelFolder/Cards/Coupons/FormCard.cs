/*
 * A card whose questions are read from questions/question elements in XML order, each built by the
 * Question constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    [DataContract]
    public class FormCard : AbstractCard
    {
        [DataMember] public List<Question> Questions { get; set; }

        public FormCard(XElement e) : base(e)
        {
            Questions = e.GetElementsList("questions", "question").Select(q => new Question(q)).ToList();
        }
    }
}
