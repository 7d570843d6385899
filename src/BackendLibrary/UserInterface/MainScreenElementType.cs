/*
 * Card layout kinds returned by GetScreenCardType. Default is the zero value.
 */
namespace BackendLibrary.UserInterface
{
    public enum MainScreenElementType
    {
        Default,
        ImageElement,
        FeedbackElement,
        SpecialCardElement,
        SectionHeaderElement,
        WideCardElement,
        SimpleCardElement,
        ChildSectionElement,
        TextElement,
        TextCardElement
    }
}
