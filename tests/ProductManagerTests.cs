using System;
using System.Data;
using System.Linq;
using Tiger.Common;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>ProductManager: the rules its jobs rest on (on hand and stock control, level prices, packages, splitting, new arrivals).</summary>
    public class ProductManagerTests
    {

        /// <summary>a new id of the given length (a style is 11 characters)</summary>
        private static string NewID(int length)
        {
            return Guid.NewGuid().ToString("N").Substring(0, length).ToUpper();
        }

        [Fact]
        public void OnHand_StockControlLessHoldingAndStylesOnHandMergeSplitSkus()
        {
            string market = "CN", style = NewID(11);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 5), (@p0, @p1, '01', 'M1', 0)", market, style);
            Sql("INSERT INTO HoldingInventory VALUES (@p0, @p1, 2)", market, style + "01S1");
            Assert.Equal(3, ProductManager.Instance.GetSkuInvy(style + "01S1"));
            Assert.Equal(0, ProductManager.Instance.GetSkuInvy(style + "01M1"));
            Assert.Equal(3, ProductManager.Instance.GetDTControllingInventory(market, style + "01S1").Single().Onhand);

            string m2 = NewID(8), original = NewID(11), split = NewID(11), none = NewID(11);
            Sql("INSERT INTO SplitedProduct VALUES (@p0, @p1, @p2, @p3)", original + "01S1", split + "01S1", original, split);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 4), (@p0, @p2, '01', 'S1', 1), (@p0, @p3, '01', 'S1', 0)", m2, original, split, none);
            Assert.True(ProductManager.Instance.InOnhand(original, m2));
            Assert.False(ProductManager.Instance.InOnhand(split, m2));      // stock of a split SKU counts for its original
            Assert.False(ProductManager.Instance.InOnhand(none, m2));
            Assert.Equal(5, ProductManager.Instance.GetDTProductOnhand(original, m2).Single().Onhand);
        }

        [Fact]
        public void SavedCategoriesAndFitDetails_AreReadAnew()
        {
            string market = NewID(8), category = NewID(10);
            int fit = new Random().Next(1000000, int.MaxValue);
            Sql("INSERT INTO Category (CategoryID, MarketID, NameLKey, OrderBy) VALUES (@p0, @p1, 'old', 1)", category, market);
            Sql("INSERT INTO FitDetail VALUES (@p0, @p0, 'K', 'S', 'old', 1)", fit);
            Assert.Equal("old", ProductManager.Instance.GetDTCategory(market, "en").Single().Name);
            Assert.Equal("old", ProductManager.Instance.GetDTFitDetail(fit).Single().Value);

            ProductDS.CategoryDataTable categories = new Tiger.EShop.Entity.ProductDSTableAdapters.CategoryTableAdapter().GetDataByMarketIDWithLang(market);
            categories[0].NameLKey = "new";
            Assert.True(ProductManager.Instance.SaveDTCategory(categories, "zh"));
            Assert.Equal("new", ProductManager.Instance.GetDTCategory(market, "en").Single().Name);   // the market's list in another language too
            ProductDS.FitDetailDataTable details = new Tiger.EShop.Entity.ProductDSTableAdapters.FitDetailTableAdapter().GetDataByFitID(fit);
            details[0].Value = "new";
            ProductManager.Instance.UpdateFitDetail(details, "");
            Assert.Equal("new", ProductManager.Instance.GetDTFitDetail(fit).Single().Value);
        }

        [Fact]
        public void LevelPrice_SetFromBasePriceFallsBackToBaseAndIsDeleted()
        {
            string market = NewID(8), level = NewID(4), a = NewID(11), b = NewID(11);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice) VALUES (@p1, @p0, '', 100, 80), (@p2, @p0, '', 50, 40)", market, a, b);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 1), (@p0, @p2, '01', 'S1', 1)", market, a, b);

            ProductManager.Instance.UpdateLevelPrice(market, a, level, 60m);
            Assert.Equal(60m, ProductManager.Instance.GetUmPrice(a, level, market).Single().CurPrice);
            Assert.Equal(100m, ProductManager.Instance.GetUmPrice(a, level, market).Single().OriPrice);

            ProductDS.PriceDataTable withLevel = ProductManager.Instance.GetDTPriceByUserLevel(a, market, level);
            Assert.Contains(withLevel, r => (string)r["UserLevelID"] == level && r.CurPrice == 60m);
            ProductDS.PriceDataTable noLevel = ProductManager.Instance.GetDTPriceByUserLevel(b, market, level);
            Assert.Equal(40m, noLevel.Single().CurPrice);                     // no level price: the base price

            ProductManager.Instance.DelLevelPrice(market, a, level, 60m);
            Assert.Empty(ProductManager.Instance.GetUmPrice(a, level, market));
        }

        [Fact]
        public void Packages_ByLevelOnHandDetailsAndDiscounts()
        {
            string market = NewID(8), brand = NewID(4), level = NewID(4), all = NewID(10), vip = NewID(10), style = NewID(11), gone = NewID(11);
            Sql("INSERT INTO ProductPackage (PackageID, MarketID, Description, PackagePrice, `Level`) VALUES (@p0, @p2, 'A', '199', ''), (@p1, @p2, 'B', '99', @p3)", all, vip, market, level);
            Sql("INSERT INTO ProductPackageDetail VALUES (@p0, @p1, '01', 1), (@p0, @p2, '01', 1)", all, style, gone);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 2), (@p0, @p2, '01', 'S1', 0)", market, style, gone);

            Assert.Single(ProductManager.Instance.GetDTProductPackage(all, market, level, "SC"));
            Assert.Single(ProductManager.Instance.GetDTProductPackage(vip, market, level, "SC"));
            Assert.Empty(ProductManager.Instance.GetDTProductPackage(vip, market, "", "SC"));  // a level's package is not for others
            Assert.Equal(new[] { style }, ProductManager.Instance.GetDTProductPackageDetailByPackageID(all).Select(r => r.StyleID).ToArray());
            Assert.Equal(2, ProductManager.Instance.GetDTProductPackageDetailIgnoreInventory(all).Count);

            Assert.Empty(ProductManager.Instance.GetDTPackageDiscount(brand, market, all));
            ProductManager.Instance.UpdatePackageDiscount(brand, market, all, level, style, 120m, 80, gone, 79m, 90, "", 0m, 0, "", 0m, 0);
            ProductManager.Instance.UpdatePackageDiscount(brand, market, all, level, style, 110m, 70, gone, 79m, 90, "", 0m, 0, "", 0m, 0);
            ProductDS.PackageDiscountRow discount = ProductManager.Instance.GetDTPackageDiscount(brand, market, all).Single();
            Assert.Equal(110m, discount["Price1"]);
            Assert.Equal((short)70, discount["Discount1"]);
        }

        [Fact]
        public void SplitProduct_ChecksThenMapsEachSizeAndShelfStock()
        {
            string style = NewID(11), newStyle = NewID(11), other = NewID(11);
            Sql("INSERT INTO ProductSkun (ProductID, StyleID, ColorID, SizeID) VALUES (@p0, @p1, '01', 'S1'), (@p2, @p1, '01', 'M1'), (@p3, @p4, '01', 'S1')",
                style + "01S1", style, style + "01M1", other + "01S1", other);
            Sql("INSERT INTO ShelfProductOnhand VALUES (@p0, '01', 'S1', 3), (@p0, '01', 'M1', 2)", style);

            // the SQL that CheckSplit and SplitProduct pass to DBClient (their own connection string names another server)
            Func<string, string, string, string, string> check = (s, c, os, oc) =>
                DBClient.GetDBData(string.Format("EshopOffice_Check_SplitProduct '{0}','{1}','{2}','{3}'", s, c, os, oc)).Tables[0].Rows[0][0].ToString();
            Assert.Equal("N", check(other, "01", style, "01"));            // the new product exists
            Assert.Equal("N", check(newStyle, "02", style, "09"));         // nothing to split
            Assert.Equal("Y", check(newStyle, "02", style, "01"));
            DBClient.GetDBData(string.Format("EShopOffice_SplitProduct '{0}','{1}','{2}','{3}'", style, "01", newStyle, "02"));
            Assert.Equal("N", check(newStyle, "03", style, "01"));         // already split

            ProductDS.SplitedProductDataTable splited = ProductManager.Instance.GetDTSplitedProductByStyleID(style);
            Assert.Equal(newStyle + "02M1", splited.FindByOriginalSku(style + "01M1").PresentSku);
            Assert.Equal(2, ProductManager.Instance.GetDTSplitedProductBySplitedStyleID(newStyle).Count);
            Assert.Equal(new[] { newStyle + "02M1:2", newStyle + "02S1:3" }, ProductManager.Instance.GetDTShelfProductOnhandBySplitStyle(newStyle)
                .Select(r => r["StyleID"] + "" + r["ColorID"] + r["SizeID"] + ":" + r["Onhand"]).OrderBy(x => x).ToArray());
        }

        [Fact]
        public void NewArrivals_ColorsCreatedInTheDateRangeNewestFirst()
        {
            string market = NewID(8), style = NewID(11);
            Sql("INSERT INTO ColorsInEshop (MarketID, StyleID, ColorID, `Name`, CreateDate) VALUES (@p0, @p1, '01', 'A', '2024-03-01 09:00'), (@p0, @p1, '02', '', '2024-03-10 20:00'), " +
                "(@p0, @p1, '03', 'C', '2024-02-29 23:59'), (@p0, @p1, '04', 'D', '2024-03-11 00:00')", market, style);

            ProductDS.ColorsInEshopDataTable dt = ProductManager.Instance.GetDTColorsInEshopByCreateDate(market, "SC", new DateTime(2024, 3, 1), new DateTime(2024, 3, 10));
            Assert.Equal(new[] { "02", "01" }, dt.Select(r => r.ColorID).ToArray());
            Assert.Equal("02色", dt[0].Name);                                 // no name: the color's id
        }

        [Fact]
        public void PosCrm_ShopPriceExpressSkuAndGrossProfit()
        {
            string market = NewID(8), shop = NewID(5), style = NewID(11), split = NewID(11);
            Sql("INSERT INTO ShopDS_Shop (ShopID, MarketID) VALUES (@p0, @p1)", shop, market);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, CurPrice, WWSPrice) VALUES (@p0, @p1, '', 100, 90), (@p0, 'ZZ', '', 70, 60), (@p0, @p1, 'V1', 50, 50)", style, market);
            Sql("INSERT INTO ProductWegtcost VALUES (@p0, @p1, 1, 40)", market, style);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 2), (@p0, @p1, '01', 'M1', 0)", market, style);
            Sql("INSERT INTO SplitedProduct VALUES (@p0, @p1, @p2, @p3)", style + "01S1", split + "01S1", style, split);

            Assert.Equal(100m, ProductManager.Instance.GetPrice(shop, style, 0));
            Assert.Equal(90m, ProductManager.Instance.GetPrice(shop, style + "01S1", 1));   // member price
            Assert.Equal("Y", ProductManager.Instance.GetExpressSku(split + "01S1"));       // a split SKU: its original's stock
            Assert.Equal("N", ProductManager.Instance.GetExpressSku(style + "01M1"));
            Assert.Equal(60m, ProductManager.Instance.GetGPPercent(style, 100m, 1, shop));
            Assert.Equal(0m, ProductManager.Instance.GetGPPercent(NewID(11), 100m, 1, shop));
        }
    }
}
