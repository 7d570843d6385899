/*
 * Lets each element choose its card layout kind for a given screen.
 */
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.UserInterface
{
    public interface IMainScreenElement
    {
        MainScreenElementType GetScreenCardType(ApplicationScreenType screen);
    }
}
