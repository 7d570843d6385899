/*
 * Instance-side API that the platform UI calls into. Initialize must run once first: it sets
 * Instance, configures Crypto and starts the Engine. The getters read whatever model
 * Engine.Instance holds at that moment. The click handlers typically record analytics, check
 * connectivity with IsOnline, show the loading indicator and schedule an Engine task. Dialogs go
 * through ApplicationMessage, whose callbacks come back into methods such as
 * OnSelectedOnSelectCityMessage. Gift-certificate payment state lives in PaymentProcessingModel,
 * which is set when an item is chosen and read by the bank-card handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.PaymentProcessing.GetBoundBankCards;
using BackendLibrary.Backend.PaymentProcessing.Internal;
using BackendLibrary.Backend.PaymentProcessing.PaymentIntent;
using BackendLibrary.Backend.PaymentProcessing.UnbindBankCard;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.Backend.Utils;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.config;
using BackendLibrary.Frontend.Abstract;
using BackendLibrary.SocialNetworks;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        // Values of IFrontend.UpdateContent.
        public const int UpdateTypeMainScreen = 101;
        public const int UpdateTypeCart = 102;
        public const int UpdateTypeBankCards = 103;

        private int requestSmsCurrentCount = -1;

        /// <summary>
        /// Null until Initialize runs; LpLogger and IsEngineRunning check this.
        /// </summary>
        public static LpBackend Instance { get; private set; }

        public static void Initialize(IPlatformConfiguration platformConfiguration, IFrontend frontend)
        {
            // Instance and Crypto are set before the engine starts, so work started by
            // Engine.Instance.Start can already reach the configuration and the frontend and can
            // encrypt and decrypt.
            Instance = new LpBackend { PlatformConfiguration = platformConfiguration, Frontend = frontend };
            Crypto.Configure(platformConfiguration.CryptoKey, platformConfiguration.CryptoIv);
            Engine.Instance.Start();
        }

        public static bool IsEngineRunning() => Instance != null && Engine._state == EngineState.Running;

        public IFrontend Frontend { get; private set; }
        public IPlatformConfiguration PlatformConfiguration { get; private set; }
        public ILpGoogleAnalyticsTracker LpGoogleAnalyticsTracker => Frontend.GetLpGoogleAnalyticsTracker();
        public Analytics Analytics { get; } = new Analytics();

        /// <summary>
        /// Read fresh on each use. The PartnerInfo getters below don't check for null, unlike
        /// IsFeatureActive.
        /// </summary>
        private static Model Model => Engine.Instance.Model;

        public string PhonePrefix => Model.PartnerInfo.PhonePrefix;
        public string CurrencyString => Model.PartnerInfo.Currency;
        public string EulaText => Model.PartnerInfo.Eula;
        public ExternalRegistrationSettings ExternalRegistrationSettings => Model.PartnerInfo.ExternalIntegration.ExternalRegistrationSettings;
        public ExternalSmsValidationSettings ExternalSmsValidationSettings => Model.PartnerInfo.ExternalIntegration.ExternalSmsValidationSettings;
        public DeliveryMenu Menu => Model.Menu;
        public PaymentProcessingModel PaymentProcessingModel => Engine.Instance.PaymentProcessingModel;

        public string ServerUrl
        {
            get
            {
                var server = Server.GetServerByUrl(PlatformConfiguration.ServerUrl);
                // PersistenceFields.UseIpAddress switches between the IP form and the host form of
                // the configured server.
                return Engine.Instance.PersistenceFields.UseIpAddress ? server.IpUrl : server.Url;
            }
        }

        public AbstractCard GetCard(int cardId) => Model.FindCard(cardId);

        public bool IsBlackBerry() => PlatformConfiguration.GetManufacturer() == "BlackBerry";

        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsLoggedIn(SocialNetworkType networkType) => false;

        /// <summary>
        /// False while partner info has not been loaded yet.
        /// </summary>
        public bool IsFeatureActive(string key) => Model.PartnerInfo != null && Model.PartnerInfo.Features.Contains(key);

        public ApplicationMessage GetMessageById(long id)
        {
            // Negative ids come from the ApplicationMessage registry and positive ones from
            // pending server messages; after OnMessageEndShowing removes a server message, its id
            // returns null.
            return ApplicationMessage.GetMessageById(id) ?? Model.ServerMessages.FirstOrDefault(m => m.Id == id);
        }

        public void OnPartnerInfoChanged()
        {
            // The partner id comes from the platform configuration, not from the loaded partner
            // info.
            Analytics.SET_VALUE(AnalyticsOption.AnalyticsValues.PartnerId, PlatformConfiguration.PartnerId);
        }

        public void OnSelectedOnSelectLanguageMessage(int languageId)
        {
            // The chained assignment sets the persisted field and the model to the same id; the
            // next first-launch step is downloading cities.
            Engine.Instance.PersistenceFields.SelectedLanguageId = Model.SelectedLanguageId = languageId;
            Engine.ScheduleTaskImmediately(new SetProgressBarTask(30));
            Engine.ScheduleTaskImmediately(new DownloadAvailableCitiesTask());
        }

        public void OnSelectedOnSelectCityMessage(int cityId)
        {
            Engine.Instance.PersistenceFields.SelectedCityId = Model.SelectedCityId = cityId;
            // Choosing a city finishes the language-then-city choice, and the first-launch tasks
            // are then scheduled.
            Engine.ScheduleFirstLaunchNecessaryTasks();
        }

        /// <summary>
        /// Each section by priority with its cards (only CardsCountToShow of them unless expanded or
        /// it has child sections), then each child section with its cards when expanded; the
        /// feedback card goes second.
        /// </summary>
        public IList<IMainScreenElement> GetMainScreenCards()
        {
            // Example: a section with 5 cards, CardsCountToShow 2, not expanded and without
            // children adds its header and its two lowest-priority cards. A collapsed child
            // section adds only its header.
            var elements = new List<IMainScreenElement>();
            foreach (var section in Model.Sections.OrderBy(s => s.Priority))
            {
                elements.Add(section);
                var cards = section.Cards.OrderBy(c => c.Priority);
                // A parent with child sections always shows all of its own cards, so only a
                // childless section is trimmed.
                elements.AddRange(section.Expanded || section.ChildSections.Count > 0 ? cards : cards.Take(section.CardsCountToShow));
                foreach (var child in section.ChildSections.OrderBy(s => s.Priority))
                {
                    elements.Add(child);
                    if (child.Expanded)
                        elements.AddRange(child.Cards.OrderBy(c => c.Priority));
                }
            }

            if (Model.FeedbackCard != null && !Model.FeedbackDismissed)
                elements.Insert(Math.Min(1, elements.Count), Model.FeedbackCard);

            return elements;
        }

        public IList<IMainScreenElement> GetMenuCategoriesCards()
        {
            var elements = new List<IMainScreenElement>();
            // Returns an empty list while no menu is loaded.
            if (Menu != null)
            {
                elements.Add(Menu);
                elements.AddRange(Menu.Categories.OrderBy(c => c.Priority));
            }
            return elements;
        }

        public IList<IMainScreenElement> GetMenuItemsCards(int categoryId)
        {
            var category = MenuCategory.FindCategoryById(categoryId);
            // The category itself comes first, as the header, followed by its cards by priority.
            var elements = new List<IMainScreenElement> { category };
            elements.AddRange(category.Cards.OrderBy(c => c.Priority));
            return elements;
        }

        private static AbstractCard FindMainScreenCardByKind(string kind)
        {
            // Searches each section's own cards and then its children's cards, in stored order
            // rather than by priority; the first card of that kind wins.
            return Model.Sections.SelectMany(s => s.Cards.Concat(s.ChildSections.SelectMany(c => c.Cards)))
                .FirstOrDefault(c => c.Kind == kind);
        }

        public AbstractCard GetShowMenuCard() => FindMainScreenCardByKind("show-menu");

        public AbstractCard GetSplitOrderCard() => FindMainScreenCardByKind("split-order");

        /// <summary>
        /// The drawer entries appear only while a matching card exists among the main-screen
        /// sections.
        /// </summary>
        public bool NeedToShowNavigationDrawerShowMenu() => GetShowMenuCard() != null;

        public bool NeedToShowNavigationDrawerSplitOrder() => GetSplitOrderCard() != null;

        /// <summary>
        /// Shows the no-internet message when offline.
        /// </summary>
        private static bool IsOnline()
        {
            // Any state other than NormalConnection counts as offline; the message that follows
            // has no retry action.
            if (Engine.NetworkState == NetworkState.NormalConnection)
                return true;

            ApplicationMessage.CreateOkMessage(MessageLogicType.InternetRequiredToContinue, I18N.INET_REQUIRED_TO_CONTINUE);
            return false;
        }

        public void OnClickedCardOnMainScreen(int cardId)
        {
            var card = GetCard(cardId);
            Analytics.CARD_OPENED(card);

            // The kind check comes first, so a "show-menu" card opens the menu even if it would
            // also match a later branch.
            if (card.Kind == "show-menu")
            {
                Frontend.ShowDeliveryMenuScreen();
            }
            else if (card.IsBillsCard)
            {
                if (!IsOnline())
                    return;

                Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
                Engine.ScheduleTaskImmediately(new GetBillsTask(cardId));
            }
            else if (card is OpenUrlCard urlCard)
            {
                OnOpenUrlCardTriggered(cardId);
                // With NeedPaymentToken the task receives the URL and browser flag; otherwise the
                // URL opens at once.
                if (urlCard.NeedPaymentToken)
                    Engine.ScheduleTaskImmediately(new GetBest2PayTokenTask(urlCard.Url, urlCard.OpenInFullBrowser));
                else
                    Frontend.OpenUrl(urlCard.Url, urlCard.OpenInFullBrowser);
            }
            else
            {
                Frontend.ShowCardScreen(cardId);
            }
        }

        /// <summary>
        /// Toggles a parent section's hidden cards or a child section's cards.
        /// </summary>
        public void OnClickedMoreButtonOnMainScreenSectionAndroid(int sectionId)
        {
            // Searches top-level and child sections as one sequence of the base type; an unknown
            // id makes First throw.
            var section = Model.Sections.Concat<AbstractSection>(Model.Sections.SelectMany(s => s.ChildSections))
                .First(s => s.Id == sectionId);
            section.Expanded = !section.Expanded;
            Frontend.UpdateContent(UpdateTypeMainScreen);
        }

        public void OnClickedDismissButtonOnFeedbackMessageCard()
        {
            // Saved right away, and the redraw drops the feedback card from GetMainScreenCards.
            Model.FeedbackDismissed = true;
            Engine.ScheduleSaveModelImmediately();
            Frontend.UpdateContent(UpdateTypeMainScreen);
        }

        /// <summary>
        /// The rating is sent with the next sync once the message is confirmed. Resetting the stars
        /// reports 0, which is ignored.
        /// </summary>
        public void ShowFullFeedbackMessage(float rating)
        {
            // A rating of 0 or below does nothing.
            if (rating <= 0)
                return;

            ApplicationMessage.CreateOkCancelMessage(MessageLogicType.Feedback, Model.FeedbackCard.FullText, () =>
            {
                // The cast truncates, so 3.7 stars is stored as 3; Cancel leaves
                // PendingFeedbackRating unchanged.
                Model.PendingFeedbackRating = (int)rating;
                Engine.ScheduleUberSync();
            });
        }

        public void OnMessageStartShowing(long messageId)
        {
            var message = GetMessageById(messageId);
            if (message != null)
                Analytics.MESSAGE_OPENED(message.Type);
        }

        /// <summary>
        /// Moves a pending server message to the shown ones; may be called more than once.
        /// </summary>
        public void OnMessageEndShowing(long messageId)
        {
            // Only server messages are moved. A negative-id message, or a second call for the same
            // id, finds nothing and returns before saving.
            lock (Model.Lock)
            {
                var message = Model.ServerMessages.FirstOrDefault(m => m.Id == messageId);
                if (message == null)
                    return;

                Model.ServerMessages.Remove(message);
                Model.ShownServerMessageIds.Add(messageId);
            }
            // The save is scheduled after the lock is released.
            Engine.ScheduleSaveModelImmediately();
        }

        public void PushMessageReceivedWhileAppOpened(string message)
        {
            // Shown with OK and no action.
            ApplicationMessage.CreateOkMessage(MessageLogicType.PushMessage, message);
        }

        public void SetDeviceToken(string token)
        {
            Model.DeviceToken = token;
            Engine.ScheduleSaveModelImmediately();
        }

        public void OnNavigatedToDeliveryMenuScreen()
        {
            Analytics.GoogleAnalytics.OnScreenNavigatedForGoogleAnalytics("DeliveryMenuScreen");
        }

        public void OnClickedCategoryOnDeliveryMenuScreen(int categoryId)
        {
            Frontend.ShowDeliveryCategoryScreen(categoryId);
        }

        /// <summary>
        /// Each click adds one to the card's OrderCount and refreshes the cart; a card that is not
        /// a MenuCard makes the cast throw.
        /// </summary>
        public void OnClickedMenuItemOnDeliveryCategoryScreen(int cardId)
        {
            ((MenuCard)GetCard(cardId)).OrderCount++;
            Frontend.UpdateContent(UpdateTypeCart);
        }

        public void OnClickedShareWithFriend()
        {
            if (!IsOnline())
                return;

            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            // The lambda reads Model.InviteFriendPromoCode only when GeneratePromoCodeTask invokes
            // it, not when the task is scheduled.
            Engine.ScheduleTaskImmediately(new GeneratePromoCodeTask(() => ApplicationMessage.CreateOkMessage(MessageLogicType.PromoCode,
                string.Format(I18N.INVITE_FRIEND_CODE, Model.InviteFriendPromoCode.Code))));
        }

        public void OnClickedSendButtonOnFormCardScreen(int cardId, Dictionary<int, string> answers)
        {
            var card = (FormCard)GetCard(cardId);
            // Answers are written to the card before the online check, so they stay on the card
            // when offline. A question with no entry in the dictionary gets null, replacing any
            // earlier answer.
            foreach (var question in card.Questions)
            {
                string answer;
                question.Answer = answers.TryGetValue(question.Id, out answer) ? answer : null;
            }

            if (!IsOnline())
                return;

            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            Engine.ScheduleTaskImmediately(new SendFormCardAnswersTask(card));
        }

        public void OnClickedGiftCertificateItem(int itemId)
        {
            // Analytics is sent even when the online check then stops the purchase.
            Analytics.GoogleAnalytics.GIFT_CERTIFICATES_ITEM_SELECT(itemId.ToString());
            if (!IsOnline())
                return;

            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            // A new PaymentProcessingModel replaces the previous one before the bound cards are
            // fetched; the price comes from the item, and an unknown itemId makes First throw.
            Engine.Instance.PaymentProcessingModel = new PaymentProcessingModel(PaymentIntentTask.PaymentProcessType.BuyCertificate)
            {
                Amount = Model.GiftCertificateItems.First(i => i.Id == itemId).Price,
                GiftCertificateItemId = itemId
            };
            Engine.ScheduleTaskImmediately(new GetBoundBankCardsTask(PaymentIntentTask.PaymentProcessType.BuyCertificate));
        }

        public void OnSelectBankCardForPayment(BankCard bankCard)
        {
            Analytics.GoogleAnalytics.PAYMENT_PROCESSING_KNOWN_CARD_SELECTED();
            Frontend.ShowLoadingIndicator(I18N.PLEASE_WAIT);
            // Pays with a known card; the amount and purpose come from the PaymentProcessingModel
            // set when the item was chosen.
            Engine.ScheduleTaskImmediately(new PaymentIntentTask(bankCard, null, null, null, 0, 0, false));
        }

        public void OnClickedUseOtherBankCardForPayment()
        {
            Analytics.GoogleAnalytics.PAYMENT_PROCESSING_PAY_WITH_NEW_CARD();
            Frontend.ShowBankCardInputScreen(PaymentProcessingModel.Amount);
        }

        public void OnClickedDeleteBankCardButton(BankCard bankCard)
        {
            Analytics.GoogleAnalytics.PAYMENT_PROCESSING_KNOWN_CARD_DELETED();
            // The card leaves the local list and the screen before UnbindBankCardTask runs.
            PaymentProcessingModel.BankCards.Remove(bankCard);
            Frontend.UpdateContent(UpdateTypeBankCards);
            Engine.ScheduleTaskImmediately(new UnbindBankCardTask(bankCard));
        }
    }
}
