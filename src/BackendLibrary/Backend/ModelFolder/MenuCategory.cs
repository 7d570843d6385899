/*
 * A delivery menu category section: it sums its cards' order counts, finds a category by id and
 * picks its display type by screen.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.UserInterface;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class MenuCategory : AbstractSection
    {
        public MenuCategory(XElement e) : base(e)
        {
        }

        public static MenuCategory FindCategoryById(int id)
        {
            // Searches the menu held by the global Engine model; returns null when no category has
            // the id.
            return Engine.Instance.Model.Menu.Categories.FirstOrDefault(c => c.Id == id);
        }

        /// <summary>
        /// Only MenuCard items count; other card kinds in the category are ignored.
        /// </summary>
        public int GetOrderCount() => Cards.OfType<MenuCard>().Sum(c => c.OrderCount);

        public override MainScreenElementType GetScreenCardType(ApplicationScreenType screen)
        {
            // On the delivery category screen the category is a header; on any other screen it is
            // a simple card.
            return screen == ApplicationScreenType.DeliveryCategoryScreen ? MainScreenElementType.SectionHeaderElement : MainScreenElementType.SimpleCardElement;
        }
    }
}
