/*
 * A serializable main-screen element built from a server XML element. It reads its short and full
 * texts from the "text" and "full-text" children through GetCData, and it reports FeedbackElement
 * whatever the screen.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.UserInterface
{
    [DataContract]
    public class FeedbackMessageCard : IMainScreenElement
    {
        [DataMember] public string MessageText { get; set; }
        [DataMember] public string FullText { get; set; }

        public FeedbackMessageCard(XElement e)
        {
            MessageText = e.GetCData("text");
            FullText = e.GetCData("full-text");
        }

        public MainScreenElementType GetScreenCardType(ApplicationScreenType screen) => MainScreenElementType.FeedbackElement;
    }
}
