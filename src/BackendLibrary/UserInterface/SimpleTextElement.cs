/*
 * A plain text element that reports TextElement for every screen and ignores the screen argument.
 */
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.UserInterface
{
    public class SimpleTextElement : IMainScreenElement
    {
        public string Text { get; set; }

        public MainScreenElementType GetScreenCardType(ApplicationScreenType screen) => MainScreenElementType.TextElement;
    }
}
