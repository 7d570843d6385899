/*
 * Reads the full content of a sync reply: the section tree, an optional delivery menu, an optional
 * feedback card and the server messages. Lists come back empty when their wrapper is missing, but
 * Menu and FeedbackCard are null when absent, so readers must check them.
 */
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.Network.Responses
{
    public class SyncResponse : Response
    {
        public List<ParentSection> Sections { get; }
        public DeliveryMenu Menu { get; }
        public FeedbackMessageCard FeedbackCard { get; }
        public List<ServerMessage> ServerMessages { get; }

        public SyncResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Sections = root.GetElementsList("sections", "section").Select(e => new ParentSection(e)).ToList();
            // Contains tests for the child first, so no null element reaches the constructor.
            Menu = root.Contains("menu") ? new DeliveryMenu(root.Element("menu")) : null;
            FeedbackCard = root.Contains("feedback-card") ? new FeedbackMessageCard(root.Element("feedback-card")) : null;
            ServerMessages = root.GetElementsList("messages", "message").Select(e => new ServerMessage(e)).ToList();
        }
    }
}
