/*
 * Describes a settable shopping context of brand, language, market, customer identifier and
 * promotion code, released through IDisposable.
 */
namespace Tiger.EShop.Controller.NormalController
{
    using System;

    public interface INormalControllerSettings : IDisposable
    {
        string CurrentBrandID { get; set; }

        string CurrentLanguage { get; set; }

        string CurrentMarketID { get; set; }

        Guid CustomerGuid { get; set; }

        string PromotionCode { get; set; }
    }
}
