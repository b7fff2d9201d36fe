/*
 * Promotion kinds, each a distinct single-bit value from 1 to 0x20.
 */
namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    public enum Promotion
    {
        AliPrice = 2,
        BackOrder = 0x20,
        FreeShipping = 0x10,
        MarkDown = 1,
        PointsRedeem = 8,
        WWSPrice = 4
    }
}
