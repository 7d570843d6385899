/*
 * Screens that ask cards and sections for their element type.
 */
namespace BackendLibrary.Backend.ModelFolder
{
    public enum ApplicationScreenType
    {
        MainScreen,
        DeliveryMainMenuScreen,
        DeliveryCategoryScreen
    }
}
