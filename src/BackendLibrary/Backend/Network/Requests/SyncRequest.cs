/*
 * Writes the main sync request from the shared Model. Language and city ids are always written;
 * the optional parts are written only when they hold something, so an unset value is left out
 * rather than sent as empty or zero.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class SyncRequest : Request
    {
        public SyncRequest() : base("sync")
        {
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("language-id", Model.SelectedLanguageId);
            WriteAttribute("city-id", Model.SelectedCityId);
            if (!string.IsNullOrEmpty(Model.DeviceToken))
            {
                WriteAttribute("push-token", Model.DeviceToken);
            }
            // Zero stands for no trigger card, so nothing is sent.
            if (Model.OpenUrlTriggerCardId != 0)
            {
                WriteAttribute("open-url-trigger-card-id", Model.OpenUrlTriggerCardId);
            }
            if (Model.PendingFeedbackRating != 0)
            {
                Writer.WriteStartElement("feedback");
                WriteAttribute("rating", Model.PendingFeedbackRating);
                Writer.WriteEndElement();
            }
            // Each shown message id becomes its own message element inside shown-messages; with no
            // ids the wrapper element is left out.
            if (Model.ShownServerMessageIds.Count > 0)
            {
                Writer.WriteStartElement("shown-messages");
                foreach (long id in Model.ShownServerMessageIds)
                {
                    Writer.WriteStartElement("message");
                    WriteAttribute("id", id);
                    Writer.WriteEndElement();
                }
                Writer.WriteEndElement();
            }
            EndRequest();
        }
    }
}
