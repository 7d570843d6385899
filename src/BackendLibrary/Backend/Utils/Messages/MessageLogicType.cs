/*
 * Tells the frontend and analytics what a dialog is about. NecessaryTaskFailed, NoInternet,
 * ServiceUnavailable and ErrorResponse get a RETRY button when they carry an OK action. Type is a
 * DataMember, so renaming a value affects stored messages.
 */
namespace BackendLibrary.Backend.Utils.Messages
{
    public enum MessageLogicType
    {
        PaymentIntentStatusError,
        PaymentIntentStatusSuccess,
        InternetRequiredToContinue,
        SorryFunctionUnvailable,
        ExternalRegistrationInfo,
        Debug,
        WrongSmsCode,
        SubmitFormResult,
        NecessaryTaskFailed,
        NoInternet,
        ServiceUnavailable,
        ErrorResponse,
        SelectLanguage,
        SelectCity,
        FirstLaunchFailed,
        PhoneNotFound,
        CallToTechsupport,
        CvvHint,
        ServerMessage,
        Feedback,
        PromoCode,
        PushMessage
    }
}
