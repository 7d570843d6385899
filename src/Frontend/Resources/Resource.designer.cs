// Written by hand in the form Xamarin generates: each resource of Resources/ by its name.
[assembly: Android.Runtime.ResourceDesigner("Frontend.Resource", IsApplication = true)]

namespace Frontend
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int base_gradient_background = 0x7F020000;
            public const int delivery_header_bg = 0x7F020001;
            public const int ic_maestro = 0x7F020002;
            public const int ic_mastercard = 0x7F020003;
            public const int ic_visa_card = 0x7F020004;
            public const int Icon = 0x7F020005;
            public const int ImageV2PayMaestro = 0x7F020006;
            public const int ImageV2PayMastercard = 0x7F020007;
            public const int ImageV2PayVisa = 0x7F020008;
            public const int PushIcon = 0x7F020009;
        }

        public partial class Layout
        {
            public const int activity_select_card = 0x7F030000;
            public const int BankCardInputInformationPage = 0x7F030001;
            public const int BankCardListPage = 0x7F030002;
            public const int bill_screen = 0x7F030003;
            public const int billings_list = 0x7F030004;
            public const int card_container = 0x7F030005;
            public const int card_screen = 0x7F030006;
            public const int external_registration_entry = 0x7F030007;
            public const int external_registration_register_screen = 0x7F030008;
            public const int external_registration_sms = 0x7F030009;
            public const int item_credit_card = 0x7F03000A;
            public const int item_credit_card_choose = 0x7F03000B;
            public const int item_payment_card = 0x7F03000C;
            public const int item_payment_new_card = 0x7F03000D;
            public const int list_item = 0x7F03000E;
            public const int main_screen = 0x7F03000F;
            public const int navigation_drawer_item = 0x7F030010;
            public const int NavigationButtonsViewLayout = 0x7F030011;
            public const int slideshow_fragment = 0x7F030012;
            public const int start_application = 0x7F030013;
            public const int super_points = 0x7F030014;
            public const int v2_element_card = 0x7F030015;
            public const int v2_element_card_bill = 0x7F030016;
            public const int v2_element_child_section = 0x7F030017;
            public const int v2_element_divider = 0x7F030018;
            public const int v2_element_image = 0x7F030019;
            public const int v2_element_section_header = 0x7F03001A;
            public const int v2_element_section_heading = 0x7F03001B;
            public const int v2_element_text = 0x7F03001C;
        }

        public partial class Animation
        {
            public const int dialog_animation_in = 0x7F040000;
            public const int dialog_animation_out = 0x7F040001;
            public const int scale_points_in = 0x7F040002;
            public const int scale_points_out = 0x7F040003;
        }

        public partial class Color
        {
            public const int base_blue_grey_50_color = 0x7F050000;
            public const int primary = 0x7F050001;
            public const int white = 0x7F050002;
        }

        public partial class Id
        {
            public const int aboutCvvText = 0x7F060000;
            public const int action_links_container = 0x7F060001;
            public const int actualityPeriodInput = 0x7F060002;
            public const int bankCardList = 0x7F060003;
            public const int BankCardsListView = 0x7F060004;
            public const int bill_details = 0x7F060005;
            public const int bill_number = 0x7F060006;
            public const int bill_total = 0x7F060007;
            public const int billings_list_view = 0x7F060008;
            public const int bottom_separator = 0x7F060009;
            public const int card_coin = 0x7F06000A;
            public const int card_digital_code = 0x7F06000B;
            public const int card_digital_code_button = 0x7F06000C;
            public const int card_gift_items = 0x7F06000D;
            public const int card_image = 0x7F06000E;
            public const int card_items = 0x7F06000F;
            public const int card_price = 0x7F060010;
            public const int card_price_container = 0x7F060011;
            public const int card_qr_code = 0x7F060012;
            public const int card_qr_code_button = 0x7F060013;
            public const int card_question = 0x7F060014;
            public const int card_send_button = 0x7F060015;
            public const int card_text = 0x7F060016;
            public const int CardImageView = 0x7F060017;
            public const int CardMaskTextView = 0x7F060018;
            public const int CardNotOfferDateLabel = 0x7F060019;
            public const int cardNumberInput = 0x7F06001A;
            public const int CardOnlyOnSiteTextView = 0x7F06001B;
            public const int CardOrderBadgeContainer = 0x7F06001C;
            public const int CardOrderBadgeTextView = 0x7F06001D;
            public const int CardOverlayView = 0x7F06001E;
            public const int CardPriceBonusTextView = 0x7F06001F;
            public const int CardPriceTextView = 0x7F060020;
            public const int CardTextView = 0x7F060021;
            public const int certifiedText = 0x7F060022;
            public const int ChildSectionElementArrowImageView = 0x7F060023;
            public const int ChildSectionElementText = 0x7F060024;
            public const int CreditCardChooseListItem = 0x7F060025;
            public const int CreditCardListItem = 0x7F060026;
            public const int cvvInput = 0x7F060027;
            public const int deleteIcon = 0x7F060028;
            public const int drawer_layout = 0x7F060029;
            public const int external_registration_asking_for_personal_data_text = 0x7F06002A;
            public const int external_registration_asking_for_phone_text = 0x7F06002B;
            public const int external_registration_enter_personal_name_edit_text = 0x7F06002C;
            public const int external_registration_enter_personal_surname_edit_text = 0x7F06002D;
            public const int external_registration_enter_phone_edit_text = 0x7F06002E;
            public const int external_registration_entry_checkbox = 0x7F06002F;
            public const int external_registration_entry_checkbox_container = 0x7F060030;
            public const int external_registration_entry_checkbox_text = 0x7F060031;
            public const int external_registration_eula_link = 0x7F060032;
            public const int external_registration_name_edittext_wrapper = 0x7F060033;
            public const int external_registration_phone_edittext_wrapper = 0x7F060034;
            public const int external_registration_surname_edittext_wrapper = 0x7F060035;
            public const int external_registration_welcome_text = 0x7F060036;
            public const int FeedbackCardDismissButton = 0x7F060037;
            public const int FeedbackCardRating = 0x7F060038;
            public const int FeedbackCardText = 0x7F060039;
            public const int image_separator = 0x7F06003A;
            public const int imageview = 0x7F06003B;
            public const int infobutton = 0x7F06003C;
            public const int infobutton_container = 0x7F06003D;
            public const int internalView = 0x7F06003E;
            public const int item_button_load_sections = 0x7F06003F;
            public const int item_category_title = 0x7F060040;
            public const int item_square_card_simple = 0x7F060041;
            public const int key_card_key = 0x7F060042;
            public const int left_navi_button = 0x7F060043;
            public const int llDialogParent = 0x7F060044;
            public const int load_other_section_cards_button = 0x7F060045;
            public const int loading_progress = 0x7F060046;
            public const int logo = 0x7F060047;
            public const int main_cards_list = 0x7F060048;
            public const int MainScreenRowCardWide = 0x7F060049;
            public const int MainScreenRowChildSection = 0x7F06004A;
            public const int MainScreenRowChildSectionImage = 0x7F06004B;
            public const int MainScreenRowChildSectionText = 0x7F06004C;
            public const int MainScreenSectionHeaderMoreButton = 0x7F06004D;
            public const int MainScreenSectionHeaderTextView = 0x7F06004E;
            public const int menu_cards_recycle_view = 0x7F06004F;
            public const int name = 0x7F060050;
            public const int navigation_buttons_linearlayout = 0x7F060051;
            public const int navigation_buttons_panel = 0x7F060052;
            public const int navigation_drawer_list = 0x7F060053;
            public const int navigation_menu_container = 0x7F060054;
            public const int NavigationButtons = 0x7F060055;
            public const int navigationButtons = 0x7F060056;
            public const int NewCardAddTextView = 0x7F060057;
            public const int offer_separator = 0x7F060058;
            public const int OfferDateFromDateIcon = 0x7F060059;
            public const int OfferDateFromDateTextView = 0x7F06005A;
            public const int OfferDateFromLabel = 0x7F06005B;
            public const int OfferDateToDateIcon = 0x7F06005C;
            public const int OfferDateToDateTextView = 0x7F06005D;
            public const int OfferDateToLabel = 0x7F06005E;
            public const int PayButton = 0x7F06005F;
            public const int payment_card_item = 0x7F060060;
            public const int payment_new_card_button = 0x7F060061;
            public const int paymentSum = 0x7F060062;
            public const int PaymentSystemLogoImageView = 0x7F060063;
            public const int PaymentSystemLogoView = 0x7F060064;
            public const int rating_star = 0x7F060065;
            public const int right_navi_button = 0x7F060066;
            public const int section_header = 0x7F060067;
            public const int section_links_container = 0x7F060068;
            public const int SectionHeaderOverlayView = 0x7F060069;
            public const int single_navi_button = 0x7F06006A;
            public const int slideshow = 0x7F06006B;
            public const int slideshow_button = 0x7F06006C;
            public const int slideshow_page = 0x7F06006D;
            public const int sms_code_edit_text = 0x7F06006E;
            public const int sms_code_wrapper = 0x7F06006F;
            public const int sms_request_again_button = 0x7F060070;
            public const int sms_timer_text = 0x7F060071;
            public const int SpecialCardImageView = 0x7F060072;
            public const int SpecialCardTextView = 0x7F060073;
            public const int SpecialCardView = 0x7F060074;
            public const int square_card_container = 0x7F060075;
            public const int SumToPayTextType = 0x7F060076;
            public const int TextElementTextView = 0x7F060077;
            public const int textviewContainer = 0x7F060078;
            public const int tvDialogPoints = 0x7F060079;
            public const int tvDialogText = 0x7F06007A;
            public const int useAgain = 0x7F06007B;
            public const int useAgainText = 0x7F06007C;
            public const int v2_element_card_bill = 0x7F06007D;
            public const int v2_element_child_section = 0x7F06007E;
            public const int v2_element_divider = 0x7F06007F;
            public const int v2_element_image = 0x7F060080;
            public const int v2_element_section_header = 0x7F060081;
            public const int v2_element_section_heading = 0x7F060082;
            public const int v2_element_simple_card = 0x7F060083;
            public const int v2_element_text = 0x7F060084;
            public const int v2_element_wide_card = 0x7F060085;
        }

        public partial class String
        {
            public const int app_name = 0x7F070000;
            public const int connectivity_check_url = 0x7F070007;
            public const int crypto_iv = 0x7F070001;
            public const int crypto_key = 0x7F070002;
            public const int partner_id = 0x7F070003;
            public const int server_url = 0x7F070004;
            public const int Tag = 0x7F070005;
            public const int tag_service_field_key = 0x7F070006;
        }
    }
}
