/*
 * Dialogs the backend asks the frontend to show, with actions run when the user answers. Every
 * factory method ends in Show, which gives the message the next negative id, registers it in the
 * static Messages map and passes it to IFrontend.ShowMessage. The frontend later calls
 * OkButtonClicked, CancelButtonClicked or ItemSelected on the same object, and each runs its
 * stored action if there is one. LpBackend.GetMessageById looks in this registry first and then
 * falls back to the model's pending ServerMessage list, which holds the positive server ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.Utils.Messages
{
    /// <summary>
    /// A dialog for the frontend. Every Create* keeps the message by Id and shows it. When Items is
    /// set, tapping an item calls ItemSelected(item key).
    /// </summary>
    [DataContract]
    public class ApplicationMessage
    {
        /// <summary>
        /// Shared across threads, so every read and write takes a lock on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<long, ApplicationMessage> Messages = new Dictionary<long, ApplicationMessage>();
        // Own ids are negative so they never meet the server's (positive) message ids.
        private static long _lastId;

        /// <summary>
        /// Callbacks live only in memory. CancelText and Items have no DataMember either, so a
        /// serialized copy keeps only Id, Type, Text and OkText.
        /// </summary>
        private Action _onOk;
        private Action _onCancel;
        private Action<int> _onItemSelected;

        [DataMember] public long Id { get; set; }
        [DataMember] public MessageLogicType Type { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public string OkText { get; set; }
        public string CancelText { get; set; }
        public List<KeyValuePair<int, string>> Items { get; set; }

        public void OkButtonClicked()
        {
            // With no action set, as for a plain OK message or a ServerMessage, clicking the
            // button does nothing here.
            _onOk?.Invoke();
        }

        public void CancelButtonClicked()
        {
            _onCancel?.Invoke();
        }

        public void ItemSelected(int id)
        {
            _onItemSelected?.Invoke(id);
        }

        public static ApplicationMessage GetMessageById(long id)
        {
            lock (Messages)
            {
                ApplicationMessage message;
                return Messages.TryGetValue(id, out message) ? message : null;
            }
        }

        private static ApplicationMessage Show(MessageLogicType type, string text, string okText, Action onOk = null,
            string cancelText = null, Action onCancel = null, List<KeyValuePair<int, string>> items = null, Action<int> onItemSelected = null)
        {
            // Interlocked.Decrement starting from zero gives -1, then -2 and so on, so two threads
            // showing messages at once still get distinct ids.
            var message = new ApplicationMessage
            {
                Id = Interlocked.Decrement(ref _lastId),
                Type = type,
                Text = text,
                OkText = okText,
                CancelText = cancelText,
                Items = items,
                _onOk = onOk,
                _onCancel = onCancel,
                _onItemSelected = onItemSelected
            };
            lock (Messages)
            {
                Messages[message.Id] = message;
            }
            // The message is registered before the frontend hears of it, so a lookup by Id made
            // while ShowMessage runs already finds it.
            LpBackend.Instance.Frontend.ShowMessage(message);
            return message;
        }

        /// <summary>
        /// The failure types with an OK action are offered as a retry.
        /// </summary>
        public static ApplicationMessage CreateOkMessage(MessageLogicType type, string text, Action onOk = null)
        {
            // With NoInternet and a retry action the button reads RETRY. With NoInternet and no
            // action, or with Debug and an action, it reads OK.
            bool retry = onOk != null && (type == MessageLogicType.NecessaryTaskFailed || type == MessageLogicType.NoInternet ||
                                          type == MessageLogicType.ServiceUnavailable || type == MessageLogicType.ErrorResponse);
            return Show(type, text, retry ? I18N.RETRY : I18N.OK, onOk);
        }

        public static ApplicationMessage CreateOkCancelMessage(MessageLogicType type, string text, Action onOk)
        {
            // No cancel action is passed, so Cancel only closes the dialog and onOk runs only on
            // OK.
            return Show(type, text, I18N.OK, onOk, I18N.CANCEL);
        }

        public static ApplicationMessage CreateCVVHintMessage()
        {
            return CreateOkMessage(MessageLogicType.CvvHint, I18N.CVV_HINT);
        }

        public static ApplicationMessage CreateFirstLaunchFailedUpMessage()
        {
            return CreateOkMessage(MessageLogicType.FirstLaunchFailed, I18N.FIRST_LAUNCH_FAILED);
        }

        public static ApplicationMessage CreateExternalRegistrationPhoneNotFoundMessage(string phoneToShow)
        {
            return CreateOkMessage(MessageLogicType.PhoneNotFound, string.Format(I18N.PHONE_NOT_FOUND, phoneToShow));
        }

        public static ApplicationMessage CreateCallToTechsupportMessage(string serverMessage)
        {
            // A non-blank server message is shown on its own line above the standard tech-support
            // text; a blank one is replaced by that text alone.
            return CreateOkMessage(MessageLogicType.CallToTechsupport,
                string.IsNullOrWhiteSpace(serverMessage) ? I18N.CALL_TECHSUPPORT : serverMessage + "\n" + I18N.CALL_TECHSUPPORT);
        }

        public static ApplicationMessage CreateSelectLanguageMessage(string text, IEnumerable<Language> languages, string okText, string cancelText, Action onCancel)
        {
            // Each language becomes an item keyed by its Id. The chosen key goes to LpBackend,
            // which stores it and moves on to downloading cities.
            return Show(MessageLogicType.SelectLanguage, text, okText, null, cancelText, onCancel,
                languages.Select(l => new KeyValuePair<int, string>(l.Id, l.Name)).ToList(),
                id => LpBackend.Instance.OnSelectedOnSelectLanguageMessage(id));
        }

        public static ApplicationMessage CreateOldSelectCityMessage(string text, IEnumerable<City> cities, string okText, string cancelText, Action onCancel)
        {
            return Show(MessageLogicType.SelectCity, text, okText, null, cancelText, onCancel,
                cities.Select(c => new KeyValuePair<int, string>(c.Id, c.Name)).ToList(),
                id => LpBackend.Instance.OnSelectedOnSelectCityMessage(id));
        }

        /// <summary>
        /// The chosen district's id is kept as the selected city id.
        /// </summary>
        public static ApplicationMessage CreateSelectCityMessage(string text, IEnumerable<District> districts, string cancelText, Action onCancel, bool withDistricts)
        {
            // The OK button always reads CONTINUE here, unlike the older city dialog, which takes
            // its label from the caller.
            return Show(MessageLogicType.SelectCity, text, I18N.CONTINUE, null, cancelText, onCancel,
                districts.Select(d => new KeyValuePair<int, string>(d.Id, d.Name)).ToList(),
                id => LpBackend.Instance.OnSelectedOnSelectCityMessage(id));
        }
    }
}
