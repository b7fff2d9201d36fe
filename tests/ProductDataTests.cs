using System;
using System.Linq;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.ProductDSTableAdapters;
using Xunit;

using static Tiger.EShop.Tests.TestDb;

namespace Tiger.EShop.Tests
{
    /// <summary>ProductDS queries that compute: on hand, date range, level price, split products.</summary>
    public class ProductDataTests
    {

        /// <summary>a new id of the given length (a style is 11 characters)</summary>
        private static string NewID(int length)
        {
            return Guid.NewGuid().ToString("N").Substring(0, length).ToUpper();
        }

        [Fact]
        public void OnHand_CountsStockLessHoldingAndFiltersStylesAndColors()
        {
            string market = NewID(8), a = NewID(11), b = NewID(11);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 5), (@p0, @p1, '01', 'M1', 1), (@p0, @p1, '02', 'S1', 0), (@p0, @p2, '01', 'S1', 0)", market, a, b);
            Sql("INSERT INTO HoldingInventory VALUES (@p0, @p1, 2)", market, a + "01S1");
            Sql("INSERT INTO StyleInEshop (StyleID, MarketID, Display) VALUES (@p1, @p0, 1), (@p2, @p0, 1)", market, a, b);
            Sql("INSERT INTO ColorsInEshop (MarketID, StyleID, ColorID) VALUES (@p0, @p1, '01'), (@p0, @p1, '02'), (@p0, @p2, '01')", market, a, b);

            ProductDS.ProductOnhandDataTable sku = new ProductOnhandTableAdapter().GetDataByControllingInventory(market, a + "01S1");
            Assert.Equal(3, sku.Single().Onhand);
            Assert.Equal(1, new ProductOnhandTableAdapter().GetDataByControllingInventory(market, a + "01M1").Single().Onhand);

            Assert.Equal(new[] { a }, new StyleInEshopTableAdapter().GetDataByOnhand(market).Select(r => r.StyleID).ToArray());
            Assert.Equal(new[] { a + "01" }, new ColorsInEshopTableAdapter().GetDataByOnHand(market).Select(r => r.StyleID + r.ColorID).ToArray());
        }

        [Fact]
        public void ColorsByCreateDate_IncludeBothEndDays()
        {
            string market = NewID(8), style = NewID(11);
            Sql("INSERT INTO ColorsInEshop (MarketID, StyleID, ColorID, CreateDate) VALUES (@p0, @p1, '01', '2024-01-01 00:00'), (@p0, @p1, '02', '2024-01-15 18:00'), " +
                "(@p0, @p1, '03', '2024-01-31 23:00'), (@p0, @p1, '04', '2024-02-01 00:00'), (@p0, @p1, '05', '2023-12-31 23:59')", market, style);

            ProductDS.ColorsInEshopDataTable dt = new ColorsInEshopTableAdapter().GetDataByCreateDate(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), market, "CN");

            Assert.Equal(new[] { "03", "02", "01" }, dt.Select(r => r.ColorID).ToArray());
        }

        [Fact]
        public void LevelPrice_IsSetFromBasePriceAndReadInsteadOfTheBasePriceOfStylesOnHand()
        {
            string market = NewID(8), a = NewID(11), b = NewID(11);
            Sql("INSERT INTO Price (StyleID, MarketID, UserLevelID, OriPrice, CurPrice, WWSPrice) VALUES (@p1, @p0, '', 199, 159, 149), (@p2, @p0, '', 99, 99, 89)", market, a, b);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 4), (@p0, @p2, '01', 'S1', 0)", market, a, b);
            PriceTableAdapter adapter = new PriceTableAdapter();

            Assert.Equal(1, adapter.UpdateLevelPrice(market, a, "VIP", 139m));
            ProductDS.PriceRow vip = adapter.GetDataSpecifyLevelPriceByOnhandAndUserLevel(market, "VIP").Single();   // the level's price instead of the base price
            Assert.Equal(("VIP", 139m, 199m), ((string)vip["UserLevelID"], vip.CurPrice, vip.OriPrice));
            Assert.Equal(159m, adapter.GetDataSpecifyLevelPriceByOnhandAndUserLevel(market, "GOLD").Single().CurPrice);

            Assert.Equal(2, adapter.GetDataByStyleIDAndUserLevelID2(a, "VIP").Count);
            adapter.DelLevelPrice(market, a, "VIP", 139m);
            Assert.Single(adapter.GetDataByStyleIDAndUserLevelID2(a, "VIP"));
        }

        [Fact]
        public void SplitProduct_MapsSkusAndStock()
        {
            string market = NewID(8), original = NewID(11), split = NewID(11);
            Sql("INSERT INTO SplitedProduct VALUES (@p0, @p1, @p2, @p3), (@p4, @p5, @p2, @p3)", original + "01S1", split + "01S1", original, split, original + "01M1", split + "01M1");
            Sql("INSERT INTO ProductSkun (ProductID, StyleID, ColorID, SizeID) VALUES (@p0, @p1, '01', 'S1')", original + "01S1", original);
            Sql("INSERT INTO ShelfProductOnhand VALUES (@p0, '01', 'S1', 3), (@p0, '01', 'M1', 2), (@p0, '02', 'S1', 9)", original);
            Sql("INSERT INTO ProductOnhand VALUES (@p0, @p1, '01', 'S1', 4), (@p0, @p2, '01', 'S1', 1)", market, original, split);

            Assert.Equal("01S1", new SplitedProductTableAdapter().GetDataBySplitedStyleID(split).FindByOriginalSku(original + "01S1").PresentSku.Substring(11));
            Assert.Equal(2, new SplitedProductTableAdapter().GetDataByStyleID(original).Count);
            Assert.Equal(original, new ProductSkunTableAdapter().GetDataByProductIDNew(split + "01S1").Single().StyleID);

            ProductDS.ShelfProductOnhandDataTable shelf = new ShelfProductOnhandTableAdapter().GetDataBySqlitStyle(split);
            Assert.Equal(new[] { split + "01M1:2", split + "01S1:3" },
                shelf.Select(r => r["StyleID"] + "" + r["ColorID"] + r["SizeID"] + ":" + r["Onhand"]).OrderBy(x => x).ToArray());

            ProductDS.ProductOnhandRow merged = new ProductOnhandTableAdapter().GetDataWithMergeStyle(market).Single();
            Assert.Equal(original, merged["StyleID"]);
            Assert.Equal(5, merged.Onhand);
        }
    }
}
