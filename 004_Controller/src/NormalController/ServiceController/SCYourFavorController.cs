/*
 * Builds cached lists of product rows for recommendation panels and turns product data sets from
 * ProductManager into a flat SCYourFavorControllerDS. Each public method makes a cache key from
 * its arguments and returns the cached set when one exists. On a miss, it asks ProductManager for
 * a ProductDS using the caller's inputs plus the current market, language and, in most methods,
 * customer level. It then copies each usable style/color row into the result with its name, color
 * name, three prices, place, rank and an IsNew flag, and saves the result under the same key.
 * Every method prices a row the same way: the minimum of matching color-level price rows, or the
 * style-level price row when no color-level row matches.
 */
using System;
using System.Collections.Generic;
using Tiger.EShop.BusinessLogic;
using Tiger.EShop.Entity;

namespace Tiger.EShop.Controller.NormalController.ServiceController
{
    /// <summary>
    /// Controller behind the recommendation panels; it relies on the Cache, CurrentMarketID,
    /// CurrentLanguage and CustomerLevelID members it inherits from BaseNormalController.
    /// </summary>
    public class SCYourFavorController : BaseNormalController
    {

        /// <summary>
        /// Prefix of every cache key built here, so "Product" followed by the method name and its
        /// arguments, e.g. "Product.GetDSFavor1__" plus a category ID.
        /// </summary>
        private string ClassKey
        {
            get 
            {
                return "Product";
            }
        }

        /// <summary>
        /// 猜你喜欢
        /// </summary>
        public SCYourFavorControllerDS GetDSFavor(
            string sex, 
            string title, 
            string nation, 
            decimal monthInCome, 
            string marry,
            string education,
            DateTime birthDay,
            int cityID)
        {
            ProductDS productDS = new ProductDS();

            // The key joins every profile argument with "__", so two visitors share a cached list
            // only if all eight values render to the same strings; birthDay.ToString() and
            // monthInCome.ToString() use the current culture's format, so the same values can give
            // different keys under different cultures.
            string cacheKey = ClassKey + ".GetDSFavor__" + 
                sex + "__" +
                title + "__" +
                nation + "__" +
                monthInCome.ToString() + "__" +
                marry + "__" +
                education + "__" +
                birthDay.ToString() + "__" +
                cityID.ToString();

            // A cache miss comes back as null, which the check below uses to decide whether to
            // rebuild; a hit returns the stored object as it is.
            SCYourFavorControllerDS scYourFavorControllerDS = (SCYourFavorControllerDS)Cache.LoadObjFromCache(cacheKey);

            if (scYourFavorControllerDS == null)
            {
                // The profile is passed on together with the current market, language and customer
                // level, and the returned ProductDS carries the Favor, Price, ColorsInEshop and
                // StyleInEshop tables used below.
                productDS = ProductManager.Instance.GetDSFavor(
                    sex ,
                    title ,
                    nation ,
                    monthInCome ,
                    marry ,
                    education ,
                    birthDay ,
                    CurrentMarketID ,
                    CurrentLanguage ,
                    cityID,
                    CustomerLevelID);

                scYourFavorControllerDS = new SCYourFavorControllerDS();

                // Result rows keep the order in which the Favor table lists them; Rank and Place
                // are copied from each favor row and are not used to reorder anything here.
                foreach (var favor in productDS.Favor)
                {
                    // A favor row is skipped unless it links to a color row that in turn links to
                    // a style row, because the product and color names are read through those
                    // links.
                    if (favor.ColorsInEshopRowParent != null)
                    {
                        if (favor.ColorsInEshopRowParent.StyleInEshopRow != null)
                        {
                            // The new row belongs to the result's Product table but is only added
                            // by AddProductRow at the end of this block.
                            var product = scYourFavorControllerDS.Product.NewProductRow();

                            product.ProductID = favor.StyleID;
                            product.ColorID = favor.ColorID;
                            product.ProductName = favor.ColorsInEshopRowParent.StyleInEshopRow.Name;
                            product.ColorName = favor.ColorsInEshopRowParent.Name;
                            // All three prices start at zero and are always overwritten by one of
                            // the two branches below.
                            decimal NewPrice = 0,OriginPrice = 0,WWSPrice = 0;
                            // DataTable.Compute takes MIN(OriPrice) over the price rows in the
                            // current market whose first 13 characters of StyleID equal the style
                            // ID followed by the color ID; if StyleID "S1" and ColorID "C2" gave a
                            // 13-character string, price rows whose StyleID starts with it would
                            // match, whatever follows.
                            object obj = productDS.Price.Compute("MIN(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                            // With no matching rows, Compute returns DBNull, whose string form is
                            // empty, so this test sends the "no color-level price" case to the
                            // style-level lookup below.
                            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                            {
                                // Once a minimum original price is found, the same filter is run
                                // again for the current and WWS prices, so each of the three
                                // values is the minimum of its own column and they can come from
                                // different price rows.
                                OriginPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                NewPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                WWSPrice = decimal.Parse(obj.ToString());
                            }
                            else
                            {
                                // Falls back to the primary-key lookup on style ID and market, so
                                // every color of a style without color-level prices gets the same
                                // style-level prices.
                                ProductDS.PriceRow priceRow = productDS.Price.FindByStyleIDMarketID(favor.StyleID, CurrentMarketID);

                                OriginPrice = priceRow.OriPrice;
                                NewPrice = priceRow.CurPrice;
                                WWSPrice = priceRow.WWSPrice;
                            }

                            product.OriginPrice = OriginPrice;
                            product.NewPrice = NewPrice;
                            product.WWSPrice = WWSPrice;
                            product.Place = favor.Place;
                            product.Rank = favor.Rank;
                            // Personalized recommendations are always marked as not new, unlike
                            // the other lists, which mark every row new or decide by creation
                            // date.
                            product.IsNew = "N";
                            scYourFavorControllerDS.Product.AddProductRow(product);
                        }
                    }
                }

                // Stores the built set, even if it has no rows, under the profile key, so later
                // calls with the same profile skip ProductManager.
                Cache.SaveObjToCache(cacheKey, scYourFavorControllerDS);
            }

            return scYourFavorControllerDS;
        }


        /// <summary>
        /// 猜你喜欢
        /// </summary>
        public SCYourFavorControllerDS GetDSFavor(
            string sex,
            string title,
            string nation,
            decimal monthInCome,
            string marry,
            string education,
            DateTime birthDay,
            int cityID,string styleID,string colorID)
        {
            // Same flow as the profile overload, with a style ID and a color ID added to the
            // inputs and to the key.
            ProductDS productDS = new ProductDS();

            // The key adds styleID and colorID as two more "__" parts, so recommendations tied to
            // different style/color pairs are cached apart even for the same profile.
            string cacheKey = ClassKey + ".GetDSFavor__" +
                sex + "__" +
                title + "__" +
                nation + "__" +
                monthInCome.ToString() + "__" +
                marry + "__" +
                education + "__" +
                birthDay.ToString() + "__" +
                cityID.ToString() + "__" +
                styleID + "__" +
                colorID;

            SCYourFavorControllerDS scYourFavorControllerDS = (SCYourFavorControllerDS)Cache.LoadObjFromCache(cacheKey);

            if (scYourFavorControllerDS == null)
            {
                // The style and color IDs go to ProductManager along with the profile, market,
                // language, city and customer level, and the returned Favor rows are then copied
                // and priced exactly as in the profile overload.
                productDS = ProductManager.Instance.GetDSFavor(
                    sex,
                    title,
                    nation,
                    monthInCome,
                    marry,
                    education,
                    birthDay,
                    CurrentMarketID,
                    CurrentLanguage,
                    cityID,
                    styleID,
                    colorID,
                    CustomerLevelID);

                scYourFavorControllerDS = new SCYourFavorControllerDS();

                // Favor rows are filtered, named and priced as in the profile overload; only the
                // source of the Favor rows differs.
                foreach (var favor in productDS.Favor)
                {
                    if (favor.ColorsInEshopRowParent != null)
                    {
                        if (favor.ColorsInEshopRowParent.StyleInEshopRow != null)
                        {
                            var product = scYourFavorControllerDS.Product.NewProductRow();

                            product.ProductID = favor.StyleID;
                            product.ColorID = favor.ColorID;
                            product.ProductName = favor.ColorsInEshopRowParent.StyleInEshopRow.Name;
                            product.ColorName = favor.ColorsInEshopRowParent.Name;
                            decimal NewPrice = 0, OriginPrice = 0, WWSPrice = 0;
                            object obj = productDS.Price.Compute("MIN(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                            {
                                OriginPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                NewPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                WWSPrice = decimal.Parse(obj.ToString());
                            }
                            else
                            {
                                ProductDS.PriceRow priceRow = productDS.Price.FindByStyleIDMarketID(favor.StyleID, CurrentMarketID);

                                OriginPrice = priceRow.OriPrice;
                                NewPrice = priceRow.CurPrice;
                                WWSPrice = priceRow.WWSPrice;
                            }

                            product.OriginPrice = OriginPrice;
                            product.NewPrice = NewPrice;
                            product.WWSPrice = WWSPrice;
                            product.Place = favor.Place;
                            product.Rank = favor.Rank;
                            // Like the profile overload, these rows are always marked as not new.
                            product.IsNew = "N";
                            scYourFavorControllerDS.Product.AddProductRow(product);
                        }
                    }
                }

                Cache.SaveObjToCache(cacheKey, scYourFavorControllerDS);
            }

            return scYourFavorControllerDS;
        }

        /// <summary>
        /// 好品推荐(外部链接)(重载)
        /// </summary>
        public SCYourFavorControllerDS GetDSFavor(string parentCategoryID, string brandID)
        {
            // Builds the list of recommended new products for a parent category, optionally
            // narrowed to one brand.
            ProductDS productDS = new ProductDS();

            // The key uses the category and brand as they are, so an empty brand gives a key
            // ending in "__", e.g. "Product.GetDSFavor__" + categoryID + "__".
            string cacheKey = ClassKey + ".GetDSFavor__" + parentCategoryID  + "__" + brandID ;

            SCYourFavorControllerDS scYourFavorControllerDS = (SCYourFavorControllerDS)Cache.LoadObjFromCache(cacheKey);

            if (scYourFavorControllerDS == null)
            {
                // Only an exact empty string selects the category-only query; any other brand
                // value, including whitespace, goes to the brand-filtered query.
                if (brandID == string.Empty)
                    productDS =ProductManager.Instance.GetDSFavorByNew(parentCategoryID, CurrentMarketID, CurrentLanguage, CustomerLevelID);
                else
                    productDS = ProductManager.Instance.GetDSFavorByNew(parentCategoryID, brandID, CurrentMarketID, CurrentLanguage, CustomerLevelID);

                scYourFavorControllerDS = new SCYourFavorControllerDS();

                // Rows are filtered, named and priced the same way as in the profile overloads.
                foreach (var favor in productDS.Favor)
                {
                    if (favor.ColorsInEshopRowParent != null)
                    {
                        if (favor.ColorsInEshopRowParent.StyleInEshopRow != null)
                        {
                            var product = scYourFavorControllerDS.Product.NewProductRow();

                            product.ProductID = favor.StyleID;
                            product.ColorID = favor.ColorID;
                            product.ProductName = favor.ColorsInEshopRowParent.StyleInEshopRow.Name;
                            product.ColorName = favor.ColorsInEshopRowParent.Name;
                            decimal NewPrice = 0, OriginPrice = 0, WWSPrice = 0;
                            object obj = productDS.Price.Compute("MIN(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                            {
                                OriginPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                NewPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                WWSPrice = decimal.Parse(obj.ToString());
                            }
                            else
                            {
                                ProductDS.PriceRow priceRow = productDS.Price.FindByStyleIDMarketID(favor.StyleID, CurrentMarketID);

                                OriginPrice = priceRow.OriPrice;
                                NewPrice = priceRow.CurPrice;
                                WWSPrice = priceRow.WWSPrice;
                            }

                            product.OriginPrice = OriginPrice;
                            product.NewPrice = NewPrice;
                            product.WWSPrice = WWSPrice;
                            product.Place = favor.Place;
                            product.Rank = favor.Rank;
                            // Every row from this list is flagged new, without checking its
                            // creation date.
                            product.IsNew = "Y";
                            scYourFavorControllerDS.Product.AddProductRow(product);
                        }
                    }
                }

                Cache.SaveObjToCache(cacheKey, scYourFavorControllerDS);
            }

            return scYourFavorControllerDS;
        }

        /// <summary>
        /// 好品推荐(外部链接)(重载，后来加的)
        /// </summary>
        public SCYourFavorControllerDS GetDSFavorBackOrder(string parentCategoryID, string brandID)
        {
            // Builds a category list like the one above, but from the back-order queries in
            // ProductManager.
            ProductDS productDS = new ProductDS();

            // Uses its own "GetDSFavorBackOrder__" prefix, so its entries never share a key with
            // the GetDSFavor overloads even for equal category and brand.
            string cacheKey = ClassKey + ".GetDSFavorBackOrder__" + parentCategoryID + "__" + brandID;

            SCYourFavorControllerDS scYourFavorControllerDS = (SCYourFavorControllerDS)Cache.LoadObjFromCache(cacheKey);

            if (scYourFavorControllerDS == null)
            {
                // As above, an empty brand string picks the category-only query; both back-order
                // queries receive market and language but no customer level.
                if (brandID == string.Empty)
                    productDS = ProductManager.Instance.GetDSFavorByBackOrder(parentCategoryID, CurrentMarketID, CurrentLanguage);
                else
                    productDS = ProductManager.Instance.GetDSFavorByBackOrder(parentCategoryID, brandID, CurrentMarketID, CurrentLanguage);

                scYourFavorControllerDS = new SCYourFavorControllerDS();

                foreach (var favor in productDS.Favor)
                {
                    if (favor.ColorsInEshopRowParent != null)
                    {
                        if (favor.ColorsInEshopRowParent.StyleInEshopRow != null)
                        {
                            var product = scYourFavorControllerDS.Product.NewProductRow();

                            product.ProductID = favor.StyleID;
                            product.ColorID = favor.ColorID;
                            product.ProductName = favor.ColorsInEshopRowParent.StyleInEshopRow.Name;
                            product.ColorName = favor.ColorsInEshopRowParent.Name;
                            decimal NewPrice = 0, OriginPrice = 0, WWSPrice = 0;
                            object obj = productDS.Price.Compute("MIN(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                            {
                                OriginPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                NewPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                WWSPrice = decimal.Parse(obj.ToString());
                            }
                            else
                            {
                                ProductDS.PriceRow priceRow = productDS.Price.FindByStyleIDMarketID(favor.StyleID, CurrentMarketID);

                                OriginPrice = priceRow.OriPrice;
                                NewPrice = priceRow.CurPrice;
                                WWSPrice = priceRow.WWSPrice;
                            }

                            product.OriginPrice = OriginPrice;
                            product.NewPrice = NewPrice;
                            product.WWSPrice = WWSPrice;
                            product.Place = favor.Place;
                            product.Rank = favor.Rank;
                            // Back-order rows are also always flagged new, without a date check.
                            product.IsNew = "Y";
                            scYourFavorControllerDS.Product.AddProductRow(product);
                        }
                    }
                }

                Cache.SaveObjToCache(cacheKey, scYourFavorControllerDS);
            }

            return scYourFavorControllerDS;
        }

        /// <summary>
        /// 无匹配信息时的产品列表匹配
        /// </summary>
        public SCYourFavorControllerDS GetDSFavor1(string productCategoryID)
        {
            // Keyed only by category ID, so every caller asking for the same category gets the
            // same cached list.
            string cacheKey = ClassKey + ".GetDSFavor1__" + productCategoryID;

            SCYourFavorControllerDS scYourFavorControllerDS = (SCYourFavorControllerDS)Cache.LoadObjFromCache(cacheKey);

            if (scYourFavorControllerDS == null)
            {

                // Fetches the category's favor rows for the current market, language and customer
                // level; they are then filtered and priced as in the other methods.
                ProductDS productDS = ProductManager.Instance.GetDSFavorByCategory(
                    productCategoryID,
                    CurrentMarketID,
                    CurrentLanguage,
                    CustomerLevelID);

                scYourFavorControllerDS = new SCYourFavorControllerDS();

                foreach (var favor in productDS.Favor)
                {
                    if (favor.ColorsInEshopRowParent != null)
                    {
                        if (favor.ColorsInEshopRowParent.StyleInEshopRow != null)
                        {
                            var product = scYourFavorControllerDS.Product.NewProductRow();

                            product.ProductID = favor.StyleID;
                            product.ColorID = favor.ColorID;
                            product.ProductName = favor.ColorsInEshopRowParent.StyleInEshopRow.Name;
                            product.ColorName = favor.ColorsInEshopRowParent.Name;
                            decimal NewPrice = 0, OriginPrice = 0, WWSPrice = 0;
                            object obj = productDS.Price.Compute("MIN(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                            {
                                OriginPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                NewPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + favor.StyleID + favor.ColorID + "'");
                                WWSPrice = decimal.Parse(obj.ToString());
                            }
                            else
                            {
                                ProductDS.PriceRow priceRow = productDS.Price.FindByStyleIDMarketID(favor.StyleID, CurrentMarketID);

                                OriginPrice = priceRow.OriPrice;
                                NewPrice = priceRow.CurPrice;
                                WWSPrice = priceRow.WWSPrice;
                            }

                            product.OriginPrice = OriginPrice;
                            product.NewPrice = NewPrice;
                            product.WWSPrice = WWSPrice;
                            product.Place = favor.Place;
                            product.Rank = favor.Rank;
                            // A style counts as new for 30 days after its creation date: one
                            // created 10 days ago gives a date 20 days ahead of today and is "Y";
                            // one created 31 days ago falls one day short and is "N". Because
                            // Today is midnight, a style created exactly 30 days ago at any time
                            // of day is still "Y".
                            if (favor.ColorsInEshopRowParent.StyleInEshopRow.CreateDate.AddDays(30) >= DateTime.Today)
                            {
                                product.IsNew = "Y";
                            }
                            else
                            {
                                product.IsNew = "N";
                            }
                            scYourFavorControllerDS.Product.AddProductRow(product);
                        }
                    }
                }

                Cache.SaveObjToCache(cacheKey, scYourFavorControllerDS);
            }

            return scYourFavorControllerDS;
        }
        
        /// <summary>
        /// 得到产品列表，篮内优惠券处
        /// </summary>
        public SCYourFavorControllerDS GetDSFavor(List<string> styleColorItems)
        {
            // Loads the data for the given style/color items before the cache lookup, so
            // ProductManager is called on every request, even when the cached list is returned.
            ProductDS productDS = ProductManager.Instance.GetDSByItems(
                                                              styleColorItems,
                                                              CurrentMarketID,
                                                              CurrentLanguage,
                                                              CustomerLevelID);

            // Items are joined with "|" in their given order, so ["A","B"] and ["B","A"] give
            // different keys and are cached separately.
            string cacheKey = ClassKey + ".GetDSFavor__" + string.Join("|", styleColorItems.ToArray());

            SCYourFavorControllerDS scYourFavorControllerDS = (SCYourFavorControllerDS)Cache.LoadObjFromCache(cacheKey);

            if (scYourFavorControllerDS == null)
            {
                scYourFavorControllerDS = new SCYourFavorControllerDS();

                // Sorting the default view by CreateDate descending makes the loop below visit the
                // newest styles first; the underlying table rows keep their original order.
                productDS.StyleInEshop.DefaultView.Sort = "CreateDate Desc";//按照StyleInEshop.CreateDate进行排序
                // t is the position in the sorted view and becomes the row's Rank, so all colors
                // of the newest style get Rank 0, those of the next style Rank 1, and so on.
                for (int t = 0; t < productDS.StyleInEshop.DefaultView.Count; t++)
                {
                    ProductDS.StyleInEshopRow styleRow = (ProductDS.StyleInEshopRow)productDS.StyleInEshop.DefaultView[t].Row;
                    // Goes from each style to its child color rows through the data set relation,
                    // so a style with no colors adds nothing.
                    ProductDS.ColorsInEshopRow[] cRows = styleRow.GetColorsInEshopRows();
                    foreach (var colorRow in cRows)
                    {
                        // Each item is expected to be the style ID followed directly by the color
                        // ID; only colors listed in the request are kept, even if ProductManager
                        // returned other colors of the same style.
                        if (styleColorItems.Contains(colorRow.StyleID + colorRow.ColorID))
                        {
                            var product = scYourFavorControllerDS.Product.NewProductRow();
                            // Rank comes from the sorted position here, not from a Favor table,
                            // because this method works from StyleInEshop rows instead.
                            product.Rank = t;
                            product.ProductID = colorRow.StyleID;
                            product.ColorID = colorRow.ColorID;
                            product.ProductName = styleRow.Name;
                            product.ColorName = colorRow.Name;
                            decimal NewPrice = 0, OriginPrice = 0, WWSPrice = 0;
                            // Prices are found by the same color-level minimum and style-level
                            // fallback as in the other methods, using the color row's IDs.
                            object obj = productDS.Price.Compute("MIN(OriPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + colorRow.StyleID + colorRow.ColorID + "'");
                            if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
                            {
                                OriginPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(CurPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + colorRow.StyleID + colorRow.ColorID + "'");
                                NewPrice = decimal.Parse(obj.ToString());
                                obj = productDS.Price.Compute("MIN(WWSPrice)", "MarketID='" + CurrentMarketID + "' and SUBSTRING(StyleID,1,13)='" + colorRow.StyleID + colorRow.ColorID + "'");
                                WWSPrice = decimal.Parse(obj.ToString());
                            }
                            else
                            {
                                ProductDS.PriceRow priceRow = productDS.Price.FindByStyleIDMarketID(colorRow.StyleID, CurrentMarketID);
                                OriginPrice = priceRow.OriPrice;
                                NewPrice = priceRow.CurPrice;
                                WWSPrice = priceRow.WWSPrice;
                            }
                            product.OriginPrice = OriginPrice;
                            product.NewPrice = NewPrice;
                            product.WWSPrice = WWSPrice;

                            //---------------------------------------------------------------------------------------
                            //增加该商品的Place
                            //---------------------------------------------------------------------------------------
                            ProductDS.StyleAttributeRow styleAttributeRow = productDS.StyleAttribute.FindByStyleID(styleRow.StyleID);
                            // Place is set only when the style has an attribute row; otherwise it
                            // keeps whatever default the Product table gives it.
                            if (styleAttributeRow != null)
                            {
                                product.Place = styleAttributeRow.Place;
                            }

                            //---------------------------------------------------------------------------------------
                            //IsNew
                            //---------------------------------------------------------------------------------------
                            if (styleRow.CreateDate.AddDays(30) >= DateTime.Today)
                            {
                                // The same 30-day rule as the category fallback decides the flag,
                                // based on the style's creation date.
                                product.IsNew = "Y";
                            }
                            else
                            {
                                product.IsNew = "N";
                            }

                            // Rows are added in sorted-style order, so the result table lists
                            // newer styles before older ones.
                            scYourFavorControllerDS.Product.AddProductRow(product);
                        }
                    }
                }
                // The built list is cached under the joined-items key, so later calls with the
                // same items in the same order reuse it.
                Cache.SaveObjToCache(cacheKey, scYourFavorControllerDS);
            }

            return scYourFavorControllerDS;
        }

    }
}
