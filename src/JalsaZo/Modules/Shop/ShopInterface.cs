/*
 * Interfaces through which shop controllers and shop items expose a settable core object.
 */
namespace JalsaZo.Modules.Shop
{
    public interface IShopController
    {
        ShopControllerCore MyCore { get; set; }
    }

    public interface IShopItem
    {
        ShopItemCore MyCore { get; set; }
    }
}
