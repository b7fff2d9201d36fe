/*
 * Serves product extension data (properties, their options, property types, type-to-property
 * relations, category links and per-style extension rows) as typed ProductExtension tables. Each
 * table is read through a keyed cache held by the base class, with a table adapter query on a
 * miss. Every cache key is ClassKey plus a method-specific suffix and, where the result depends on
 * an argument, that argument, so a writer clears the key its matching reader fills. Lookups by ID
 * filter a whole cached table with DataTable.Select, trying the light table before the full one,
 * and copy the matches into a fresh table. The Get DS methods build a new ProductExtension per
 * call from these pieces, and LoadCache prefills the tables that most lookups start from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tiger.EShop.Entity;
using System.Data;
using TableAdapters = Tiger.EShop.Entity.ProductExtensionTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 产品扩展属性业务类
    /// </summary>
    /// <remarks>
    /// 负责商品属性相关业务
    /// </remarks>
    public class ProductExtensionManager : BusinessLogicManager, ILoadCache
    {
        /// <summary>
        /// Single shared instance, created on the first read of Instance and returned on every
        /// later read.
        /// </summary>
        private static ProductExtensionManager instance = null;
        /// <summary>
        /// Lock object that serialises creation of the shared instance.
        /// </summary>
        private static readonly object padlock = new object();
        /// <summary>
        /// Suffix appended to the base class key, so every cache key this class builds starts with
        /// a value that keeps its entries apart from those of other managers.
        /// </summary>
        private static string _classid = "ProductExtensionManager";



        /// <summary>
        /// 获取基类实例
        /// </summary>
        /// <value>The instance.</value>
        public static ProductExtensionManager Instance
        {
            get
            {
                // The lock is taken on every read, not only the first, so two threads that both
                // see a null field cannot each construct an instance.
                lock (padlock)
                {
                    if (instance == null) instance = new ProductExtensionManager();
                    return instance;
                }
            }
        }

        #region Base

        /// <summary>
        /// 获取缓冲时间
        /// </summary>
        /// <value>The expire minutes.</value>
        /// <remarks>
        /// 需要设置为100分钟
        /// </remarks>
        protected override int CachexpireMinutes
        {
            get
            {
                return 100;
            } 
        }

        /// <summary>
        /// 获取或设置ClassKey
        /// </summary>
        /// <value>The class key.</value>
        protected override string ClassKey
        {
            get
            {
                // Example: if base.ClassKey were "Base", this yields
                // "Base.ProductExtensionManager", and GetDTEshopProperty would cache under
                // "Base.ProductExtensionManager.GetDTEshopProperty".
                return base.ClassKey + "." + _classid;
            }
        }



        #endregion

        #region 属性管理
        /// <summary>
        /// 获取所有的属性及属性选项
        /// </summary>
        /// <returns>the value of all the properties</returns>
        public ProductExtension GetAllDSEshopProperty()
        {
            // Uses the full cached property and option tables, so callers get every property and
            // every option rather than the eshop subset that GetDSEshopProperty returns. Merge
            // copies the rows into the new data set.
            ProductExtension dsProductExtension = new ProductExtension();

            //取出所有的EshopProperty
            dsProductExtension.Property.Merge(GetProperty());

            //获取所有的属性选项
            dsProductExtension.PropertyOption.Merge(GetPropertyOption());

            return dsProductExtension;

        }
        /// <summary>
        /// 获取eshop属性及其属性选项数据
        /// </summary>
        /// <returns>the value of eshop properties</returns>
        public ProductExtension GetDSEshopProperty()
        {
            // Eshop properties are merged first because the loop below needs their IDs to fetch
            // options. Each property's options come from their own cache entry keyed by property
            // ID, so an option change for one property reloads only that property's entry.
            ProductExtension dsProductExtension = new ProductExtension();

            //取出所有的EshopProperty
            dsProductExtension.Property.Merge(GetDTEshopProperty());

            foreach (ProductExtension.PropertyRow row in dsProductExtension.Property)
            {
                dsProductExtension.PropertyOption.Merge(GetDTPropertyOption(row.PropertyID));
            }

            return dsProductExtension;
        }


        /// <summary>
        /// 获取eshop属性数据
        /// </summary>
        /// <returns>eshop属性数据</returns>
        protected ProductExtension.PropertyDataTable GetDTEshopProperty()
        {
            // A miss, whether the entry never existed or is no longer held, triggers a database
            // read whose result is stored under the same key. UpdateProperty and AddProperty
            // remove this key so that the next call reloads.
            string objKey = this.ClassKey + ".GetDTEshopProperty";
            ProductExtension.PropertyDataTable dtEshopProperty = (ProductExtension.PropertyDataTable)LoadObjFromCache(objKey);

            //如果dtEshopProperty为空，说明缓冲中没有 或者超时
            if (dtEshopProperty == null)
            {
                TableAdapters.PropertyTableAdapter ada = new TableAdapters.PropertyTableAdapter();
                dtEshopProperty = ada.GetDataByEshopProperties();

                //保存eshop属性到缓冲区
                SaveObjToCache(objKey, dtEshopProperty);
            }
            return dtEshopProperty;
        }

        /// <summary>
        /// 更新eshop属性
        /// </summary>
        /// <param name="property">The property row.</param>
        public void UpdateProperty(ProductExtension.PropertyRow property)
        {
            TableAdapters.PropertyTableAdapter ada = new TableAdapters.PropertyTableAdapter();

            // The row's pending change is written to the database before the cache entry is
            // dropped, so a reload that follows reads the new state.
            ada.Update(property);

            //清除eshop属性的缓冲，然后更新缓冲
            string objKey = this.ClassKey + ".GetDTEshopProperty";
            RemoveObjFromCache(objKey);
            // The row is marked unchanged only after the write, so passing the same row to Update
            // again does not resend the change.
            property.AcceptChanges();
        }

        
        /// <summary>
        /// 添加eshop属性
        /// </summary>
        public void AddProperty(string propertyName, int propertyTypeID,
            string regex, string error, string must, int maxPropertyID)
        {
            TableAdapters.PropertyTableAdapter ada = new TableAdapters.PropertyTableAdapter();

            // The adapter receives every argument, including maxPropertyID, unchanged; this method
            // neither validates nor derives any of them.
            ada.AddProperty(propertyName, propertyTypeID,
                regex, error, must, maxPropertyID);

            //清除eshop属性的缓冲，然后更新缓冲
            string objKey = this.ClassKey + ".GetDTEshopProperty";
            // Dropping this entry makes the next GetDTEshopProperty call reload from the database,
            // where the new property now exists.
            RemoveObjFromCache(objKey);
        }
        

        /// <summary>
        /// 添加eshop属性选项
        /// </summary>
        public void AddPropertyOption(int propertyID, string propertyOptionName, string link
            , int maxPropertyOptionID)
        {
            TableAdapters.PropertyOptionTableAdapter ada = new TableAdapters.PropertyOptionTableAdapter();

            ada.AddPropertyOption(propertyID, propertyOptionName, link
            , maxPropertyOptionID);

            //清除eshop属性选项的缓冲，然后更新缓冲
            string objKey = this.ClassKey + ".GetDTPropertyOption__" + propertyID;
            // The key matches the one GetDTPropertyOption builds. For example, for propertyID 7
            // both use ClassKey + ".GetDTPropertyOption__7", so only that property's cached
            // options reload.
            RemoveObjFromCache(objKey);
        }

        /// <summary>
        /// 获取eshop属性选项数据
        /// </summary>
        /// <param name="propertyID">The property ID.</param>
        /// <returns></returns>
        protected ProductExtension.PropertyOptionDataTable GetDTPropertyOption(int propertyID)
        {
            // One cache entry per property ID; GetDSEshopProperty calls this once for each eshop
            // property it loads.
            string objKey = this.ClassKey + ".GetDTPropertyOption__" + propertyID;
            ProductExtension.PropertyOptionDataTable dtPropertyOption = (ProductExtension.PropertyOptionDataTable)LoadObjFromCache(objKey);

            //如果dtPropertyOption为空，说明缓冲中没有 或者超时
            if (dtPropertyOption == null)
            {
                TableAdapters.PropertyOptionTableAdapter ada = new TableAdapters.PropertyOptionTableAdapter();
                dtPropertyOption = ada.GetDataByOptionID(propertyID);

                //保存eshop属性选项到缓冲区
                SaveObjToCache(objKey, dtPropertyOption);
            }
            return dtPropertyOption;
        }


        /// <summary>
        /// 更新eshop属性选项
        /// </summary>
        /// <param name="option">The option row.</param>
        public void UpdatePropertyOption(ProductExtension.PropertyOptionRow option)
        {
            TableAdapters.PropertyOptionTableAdapter ada = new TableAdapters.PropertyOptionTableAdapter();

            // The adapter writes whatever state the row carries, whether added, modified or
            // deleted.
            ada.Update(option);

            //清除eshop属性选项的缓冲，然后更新缓冲
            string objKey = this.ClassKey + ".GetDTPropertyOption__" + option.PropertyID;
            RemoveObjFromCache(objKey);

        }


        /// <summary>
        /// 获取eshop属性选择联动数据
        /// </summary>
        /// <returns>属性选项关系数据</returns>
        public ProductExtension.PropertyConnectionDataTable GetDTPropertyConnection()
        {
            // The whole connection table is cached under one key with no argument, and
            // UpdatePropertyConnection clears that key after writing.
            string objKey = this.ClassKey + ".GetDTPropertyConnection";
            ProductExtension.PropertyConnectionDataTable dtPropertyConnection = (ProductExtension.PropertyConnectionDataTable)LoadObjFromCache(objKey);

            //如果dtPropertyConnection为空，说明缓冲中没有 或者超时
            if (dtPropertyConnection == null)
            {
                TableAdapters.PropertyConnectionTableAdapter ada = new TableAdapters.PropertyConnectionTableAdapter();
                dtPropertyConnection = ada.GetData();

                //保存属性选项关系到缓冲区
                SaveObjToCache(objKey, dtPropertyConnection);
            }
            return dtPropertyConnection;
        }

        /// <summary>
        /// 更新eshop属性选项关系数据
        /// </summary>
        /// <param name="dtPropertyConnection">关系数据集.</param>
        public void UpdatePropertyConnection(ProductExtension.PropertyConnectionDataTable dtPropertyConnection)
        {
            TableAdapters.PropertyConnectionTableAdapter ada = new TableAdapters.PropertyConnectionTableAdapter();

            // The adapter sends every added, modified or deleted row in the table in one call, and
            // the cache key is dropped only after that write.
            ada.Update(dtPropertyConnection);

            //清除eshop属性选项关系的缓冲，然后更新缓冲
            string objKey = this.ClassKey + ".GetDTPropertyConnection";
            RemoveObjFromCache(objKey);

        }


        /// <summary>
        /// 更新eshop款式属性表（新增与删除）
        /// </summary>
        /// <param name="productExtension">修改款式属性.</param>
        public void UpdateExtensionProperty(ProductExtension productExtension)
        {
            TableAdapters.ExtensionPropertyTableAdapter ada = new TableAdapters.ExtensionPropertyTableAdapter();

            // Saves all pending inserts and deletions held in the data set's ExtensionProperty
            // table.
            ada.Update(productExtension.ExtensionProperty);

            // AcceptChanges clears the row states after the write so the set can be reused without
            // resending. Rows marked deleted are removed from the table at this point.
            productExtension.ExtensionProperty.AcceptChanges();

            // Each remaining row's StyleID selects a per-style cache key. A style that appears in
            // several rows is cleared repeatedly, and the extra removals change nothing further.
            foreach (ProductExtension.ExtensionPropertyRow row in productExtension.ExtensionProperty)
            {
                //清除eshop款式属性表的缓冲，然后更新缓冲
                string objKey = this.ClassKey + ".GetExtensionPropertyByStyleID__" + row.StyleID;
                RemoveObjFromCache(objKey);
            }
            
        }

        /// <summary>
        /// 根据商品编号列表获取可视属性及款式属性数据
        /// </summary>.
        public ProductExtension GetDSStylePropertyByItems(List<string> items,string marketID)
        {
            // Visible properties and options do not depend on the items, so they are merged once
            // before the loop. An empty items list returns only these two tables.
            ProductExtension dataset = new ProductExtension();

            string styleid = string.Empty;

            dataset.Property.Merge(GetVisibleProperty());

            dataset.PropertyOption.Merge(GetVisiblePropertyOption());

            for (int i = 0; i < items.Count; i++)
            {
                // The style ID is the first 11 characters of each item number; for example, a
                // 14-character item number keeps its first 11. An item shorter than 11 characters
                // makes Substring throw ArgumentOutOfRangeException.
                styleid = items[i].Substring(0, 11);
                // Each style's rows come from the market's on-hand table or, when that has none
                // for the style, from the per-style cache, as decided in GetExtensionProperty.
                dataset.ExtensionProperty.Merge(GetExtensionProperty(styleid, marketID));
            }
            return dataset;


        }

        /// <summary>
        /// 获取eshop属性类型.
        /// </summary>
        public ProductExtension GetDSPropertyType()
        {
            ProductExtension dataset = new ProductExtension();
            // Wraps the cached property type rows in a new data set, so callers receive a
            // ProductExtension instead of the cached table itself.
            dataset.PropertyType.Merge(GetPropertyType());

            return dataset;
        }

        /// <summary>
        ///  获取eshop款式扩展属性数据集
        /// </summary>
        public ProductExtension GetDSExtensionPropertyByStyleID(string styleID)
        {

            ProductExtension dataset = new ProductExtension();

            // The per-style lookup casts the adapter result with as, so a result of another type
            // arrives here as null, and the check skips the Merge in that case.
            ProductExtension.ExtensionPropertyDataTable dtExtensionProperty = GetExtensionPropertyByStyleID(styleID);
            if (dtExtensionProperty != null)
                dataset.ExtensionProperty.Merge(dtExtensionProperty);

            //根据款式属性表获取属性和属性描述
            foreach (ProductExtension.ExtensionPropertyRow row in dataset.ExtensionProperty)
            {
                ProductExtension.PropertyDataTable dtPropery=GetProperty(row.PropertyID);
                // GetProperty returns an empty table rather than null when no row matches, so
                // Count guards the index. Properties whose Must equals "A" in either case are left
                // out together with their options.
                if (dtPropery.Count > 0 && !dtPropery[0].Must.Equals("A", StringComparison.CurrentCultureIgnoreCase))
                {
                    dataset.Property.Merge(dtPropery);

                    // Only the option that this extension row points to is added, not every option
                    // of the property.
                    dataset.PropertyOption.Merge(GetPropertyOption(row.PropertyID, row.OptionID));
                }
            }

            return dataset;
        }

        /// <summary>
        ///  获取市场下面的eshop款式扩展属性数据集
        /// </summary>
        public ProductExtension GetDSExtensionProperty(string styleID, string marketID)
        {

            ProductExtension dataset = new ProductExtension();

            // GetExtensionProperty runs once for the check and again for the merge, and each call
            // reruns the filter over the cached on-hand table.
            if (GetExtensionProperty(styleID, marketID) != null)
            {
                dataset.ExtensionProperty.Merge(GetExtensionProperty(styleID, marketID));
            }
            // Every property type is loaded, then its relation rows, then the property and option
            // that each relation names. The set therefore covers all types regardless of which
            // properties the style itself uses.
            dataset.PropertyType.Merge(GetPropertyType());

            foreach (ProductExtension.PropertyTypeRow ptRow in dataset.PropertyType)
            {
                dataset.Relation.Merge(GetRelation(ptRow.PropertyTypeID));
            }

            foreach (ProductExtension.RelationRow rRow in dataset.Relation)
            {
                dataset.Property.Merge(GetProperty(rRow.PropertyID));
                dataset.PropertyOption.Merge(GetPropertyOption(rRow.PropertyID, rRow.OptionID));
            }

            return dataset;
        }
        /// <summary>
        ///  获取市场属性类型下面的eshop款式扩展属性数据集
        /// </summary>
        public ProductExtension GetDSExtensionProperty(string styleID,byte propertyTypeID, string marketID)
        {

            ProductExtension dataset = new ProductExtension();

            if (GetExtensionProperty(styleID, marketID) != null)
            {
                dataset.ExtensionProperty.Merge(GetExtensionProperty(styleID, marketID));
            }
            // Narrows the types to the one ID given. GetPropertyType(byte) returns null rather
            // than an empty table when that ID matches no type.
            dataset.PropertyType.Merge(GetPropertyType(propertyTypeID));

            foreach (ProductExtension.PropertyTypeRow ptRow in dataset.PropertyType)
            {
                // The body passes the propertyTypeID argument rather than reading it from the row.
                // With the single matching type row, the relation rows for that type are merged
                // once.
                dataset.Relation.Merge(GetRelation(propertyTypeID));
            }

            foreach (ProductExtension.RelationRow rRow in dataset.Relation)
            {
                // Property and option are looked up per relation row through the light-then-full
                // lookups, so each relation contributes at most its own property row and option
                // row.
                dataset.Property.Merge(GetProperty(rRow.PropertyID));
                dataset.PropertyOption.Merge(GetPropertyOption(rRow.PropertyID, rRow.OptionID));
            }

            return dataset;
        }

        /// <summary>
        /// 根据styleid获取数据集
        /// </summary>
        /// <param name="styleID">The style ID.</param>
        /// <param name="marketID">The market ID.</param>
        public ProductExtension GetDSStyleProperties(string styleID, string marketID)
        {
            ProductExtension dataset = new ProductExtension();

            // Unlike the other Get DS methods, this adds only the style's extension rows, with no
            // property, option or type data.
            ProductExtension.ExtensionPropertyDataTable dtExtensionProperty = GetExtensionProperty(styleID, marketID);

            if (dtExtensionProperty != null)
            {
                // Merging a table into the data set places its rows in the ProductExtension table
                // with the same name, here ExtensionProperty.
                dataset.Merge(dtExtensionProperty);
            }

            return dataset;
        }



        /// <summary>
        /// 根据款式编号列表获取其所包含的属性选项数据集
        /// </summary>
        /// <param name="styleList">styleID列表以','隔开.</param>
        public ProductExtension GetDSPropertiesByStyleList(string styleList)
        {
            ProductExtension dataset = new ProductExtension();
            Tiger.EShop.Entity.ProductExtensionTableAdapters.PropertyOptionTableAdapter ada = new TableAdapters.PropertyOptionTableAdapter();
            // The adapter filters options by the comma-separated style list in a single query. No
            // cache is read or written for this lookup.
            Tiger.EShop.Entity.ProductExtension.PropertyOptionDataTable dt = ada.GetDataByStyleList(styleList);
            dataset.PropertyOption.Merge(dt);
            // With distinct set to true, ToTable keeps one row per PropertyID. For example,
            // options with PropertyIDs 3, 3 and 8 give two rows, 3 and 8, so each property is
            // merged once.
            DataTable dtTmp = dt.DefaultView.ToTable(true, new string[] { "PropertyID" });

            for (int i = 0; i < dtTmp.Rows.Count; i++)
            {
                // Column 0 is the only column, PropertyID, parsed from its string form. A DBNull
                // value gives an empty string, and int.Parse then throws FormatException.
                dataset.Property.Merge(GetProperty(int.Parse(dtTmp.Rows[i][0].ToString())));
            }
            return dataset;
        }

        /// <summary>
        /// 根据分类编号取得相应的属性集
        /// </summary>
        /// <param name="categoryID">The category ID.</param>
        /// <returns></returns>
        public ProductExtension GetDSExtensionPropertyByCategoryID(string categoryID)
        {
            ProductExtension dataset = new ProductExtension();

            // Category rows come from a per-category cache entry. Properties and options are
            // gathered into separate tables first and merged into the set once, after the loop.
            dataset.Merge(GetDTCategoryPropertyByCategoryID(categoryID));

            ProductExtension.PropertyDataTable propertyTable = new ProductExtension.PropertyDataTable();
            ProductExtension.PropertyOptionDataTable optionTable = new ProductExtension.PropertyOptionDataTable();

            foreach (ProductExtension.CategoryPropertyRow propertyRow in dataset.CategoryProperty)
            {
                //perRows.So long as it isn't distinct, as opposed to the property focus is distinct.
                ProductExtension.PropertyRow[] perRows = (ProductExtension.PropertyRow[])this.GetProperty(propertyRow.PropertyID).Select("Must <> 'A' or Must <> 'a'");

                for (int i = 0; i < perRows.Length; i++)
                {
                    // FindByPropertyID searches the table's primary key, so a property linked to
                    // the category through several option rows is imported only once.
                    if (propertyTable.FindByPropertyID(perRows[i].PropertyID) == null)
                    {
                        propertyTable.ImportRow(perRows[i]);
                    }
                }

                // Options are added only when the property lookup returned rows, so a category row
                // that names an unknown property contributes nothing.
                if (perRows.Length != 0)
                {
                    optionTable.Merge(this.GetPropertyOption(propertyRow.PropertyID, propertyRow.OptionID));
                }
            }

            dataset.Merge(propertyTable);

            dataset.Merge(optionTable);

            return dataset;
        }



        /// <summary>
        /// 保存款式属性If modified option ID != 0 ,the to modify the option id, if the value is "", to delete the row.
        /// </summary>
        /// <param name="styleID">The style ID.</param>
        /// <param name="propID">The prop ID.</param>
        /// <param name="optionID">The option ID.</param>
        /// <param name="value">The value.</param>
        public void SaveExtensionProperty(string styleID, int propID, int optionID, string value)
        {
            // The key is built before the write but removed after it, so the next per-style read
            // reloads the saved state rather than the state before the save.
            string objKey = this.ClassKey + ".GetExtensionPropertyByStyleID__" + styleID;

            TableAdapters.ExtensionPropertyTableAdapter ada = new TableAdapters.ExtensionPropertyTableAdapter();

            ada.SaveExtensionProperty(styleID, propID, optionID, value);

            //清除eshop款式属性表的缓冲，然后更新缓冲
            RemoveObjFromCache(objKey);
            
        }

        /// <summary>
        /// 删除款式属性.
        /// </summary>
        /// <param name="styleID">The style ID.</param>
        /// <param name="propID">属性ID.</param>
        /// <param name="optionID">属性选项ID.</param>
        public void DeleteExtensionProperty(string styleID, int propID, int optionID)
        {
            string objKey = this.ClassKey + ".GetExtensionPropertyByStyleID__" + styleID;

            TableAdapters.ExtensionPropertyTableAdapter ada = new TableAdapters.ExtensionPropertyTableAdapter();

            // Only the per-style entry is cleared here; the per-market on-hand tables cached by
            // GetExtensionPropertyByOnhand are not removed by this method.
            ada.DeleteExtensionProperty(styleID, propID, optionID);

            //清除eshop款式属性表的缓冲，然后更新缓冲
            RemoveObjFromCache(objKey);

        }

        /// <summary>
        /// 根据款式编号获取扩展属性
        /// </summary>
        /// <param name="styleID">The style ID.</param>
        public ProductExtension.ExtensionPropertyDataTable GetExtensionPropertyByStyleID(string styleID)
        {
            // Keyed per style ID; SaveExtensionProperty, DeleteExtensionProperty and
            // UpdateExtensionProperty remove this same key after writing.
            string objKey = this.ClassKey + ".GetExtensionPropertyByStyleID__" + styleID;

            ProductExtension.ExtensionPropertyDataTable dtExtensionProperty = (ProductExtension.ExtensionPropertyDataTable)LoadObjFromCache(objKey);

            //如果dtExtensionProperty为空，说明缓冲中没有 或者超时
            if (dtExtensionProperty == null)
            {
                TableAdapters.ExtensionPropertyTableAdapter ada = new TableAdapters.ExtensionPropertyTableAdapter();
                dtExtensionProperty = ada.GetDataByStyleID(styleID) as ProductExtension.ExtensionPropertyDataTable;

                //保存款式扩展属性到缓冲区
                SaveObjToCache(objKey, dtExtensionProperty);
            }
            return dtExtensionProperty;
        }

        /// <summary>
        /// 获取市场下款式的扩展属性
        /// </summary>
        /// <param name="styleID">The style ID.</param>
        /// <param name="marketID">The market ID.</param>
        public ProductExtension.ExtensionPropertyDataTable GetExtensionProperty(string styleID, string marketID)
        {
            ProductExtension.ExtensionPropertyRow[] tmpeprr = null;
            try
            {
                // Quotes in the style ID are doubled so that the filter stays a single string
                // literal. For example, O'X becomes StyleID='O''X'.
                tmpeprr = (ProductExtension.ExtensionPropertyRow[])GetExtensionPropertyByOnhand(marketID).Select("StyleID='" + styleID.Replace("'", "''") + "'");
            }
            catch { }
            // An exception in the lookup or the filter leaves the array null, so both failures and
            // empty matches fall through to the per-style lookup in the else branch.
            if (tmpeprr != null && tmpeprr.Length != 0)                                 //添加判断方式，解决Select为Null时的问题
            {
                // ImportRow copies each matching row, so the returned table is separate from the
                // cached market table that the rows came from.
                ProductExtension.ExtensionPropertyDataTable dt = new ProductExtension.ExtensionPropertyDataTable();
                foreach (ProductExtension.ExtensionPropertyRow row in tmpeprr)
                {
                    dt.ImportRow(row);
                }

                return dt;
            }
            else
            {
                //按款式查找
                return GetExtensionPropertyByStyleID(styleID);
            }
        }



        /// <summary>
        /// 通过typeID获取DataSet
        /// </summary>
        /// <param name="propertyTypeID">产品属性类型的typeID.</param>
        protected ProductExtension.PropertyTypeDataTable GetPropertyType(byte propertyTypeID)
        {
            // Filters the cached type table. Unlike the other ID lookups, this one returns null,
            // not an empty table, when nothing matches or the filter throws.
            ProductExtension.PropertyTypeRow[] perRows = null;
            ProductExtension.PropertyTypeDataTable dt = null;
            try
            {
                perRows = (ProductExtension.PropertyTypeRow[])GetPropertyType().Select("PropertyTypeID=" + propertyTypeID.ToString());
            }
            catch { }
            if (perRows != null && perRows.Length != 0)                      //添加判断方式，解决Select为Null时的问题
            {
                dt = new ProductExtension.PropertyTypeDataTable();
                foreach (ProductExtension.PropertyTypeRow row in perRows)
                {
                    dt.ImportRow(row);
                }
            }

            return dt;
        }

        /// <summary>
        /// 通过ID获取DataSet
        /// </summary>
        /// <param name="propertyID">产品属性的ID.</param>
        protected ProductExtension.PropertyDataTable GetProperty(int propertyID)
        {
            ProductExtension.PropertyRow[] perRows = null;
            // The result table is created up front, so callers always get a table, which is empty
            // when no row matches or a lookup throws.
            ProductExtension.PropertyDataTable dt = new ProductExtension.PropertyDataTable();
            try
            {
                //先从轻量DS中查找
                perRows = (ProductExtension.PropertyRow[])this.GetPropertyLight().Select("PropertyID=" + propertyID.ToString());

                //轻量DS中没有查找到时，进行重量的查找
                if (perRows.Length == 0)
                {
                    // Falls back to the full table only when the light result is empty. An
                    // exception in the light lookup skips the fallback, because control leaves the
                    // whole try block.
                    perRows = (ProductExtension.PropertyRow[])this.GetProperty().Select("PropertyID=" + propertyID.ToString());
                }
            }
            catch { }
            if (perRows != null && perRows.Length != 0)                      //添加判断方式，解决Select为Null时的问题
            {
                foreach (ProductExtension.PropertyRow row in perRows)
                {
                    dt.ImportRow(row);
                }
            }
            return dt;


        }

        /// <summary>
        /// 通过ID获取DataSet
        /// </summary>
        /// <param name="propertyID">产品属性的ID.</param>
        /// <param name="OptionID">属性选项的ID.</param>
        protected ProductExtension.PropertyOptionDataTable GetPropertyOption(int propertyID, int OptionID)
        {
            ProductExtension.PropertyOptionRow[] poRows = null;
            // The result table is created up front, so callers always receive a table and never
            // null.
            ProductExtension.PropertyOptionDataTable dt = new ProductExtension.PropertyOptionDataTable();
            try
            {
                // Both IDs are matched against the light option table first, and against the full
                // table only when that yields nothing. An exception in either lookup leads
                // straight to the empty-table result.
                poRows = (ProductExtension.PropertyOptionRow[])this.GetPropertyOptionLight().Select("PropertyID=" + propertyID.ToString() + "AND OptionID=" + OptionID.ToString());

                if (poRows.Length == 0)
                {
                    poRows = (ProductExtension.PropertyOptionRow[])this.GetPropertyOption().Select("PropertyID=" + propertyID.ToString() + "AND OptionID=" + OptionID.ToString());
                }
            }
            catch { }
            if (poRows != null && poRows.Length != 0)                        //添加判断方式，解决Select为Null时的问题
            {
                foreach (ProductExtension.PropertyOptionRow row in poRows)
                {
                    dt.ImportRow(row);
                }
            }
            return dt;


        }


        /// <summary>
        /// 通过ID获取连接数据集
        /// </summary>
        /// <param name="propertyTypeID">属性类型ID.</param>
        protected ProductExtension.RelationDataTable GetRelation(byte propertyTypeID)
        {
            ProductExtension.RelationRow[] relRows = null;
            ProductExtension.RelationDataTable dt = new ProductExtension.RelationDataTable();
            try
            {
                // The type ID goes into the filter as a quoted value; for example, type 3 gives
                // PropertyTypeID='3'. Any exception leaves the returned table empty.
                relRows = (ProductExtension.RelationRow[])this.GetRelation().Select("PropertyTypeID='" + propertyTypeID.ToString() + "'");
            }
            catch { }
            if (relRows != null && relRows.Length != 0)              //添加判断方式，解决Select为Null时的问题
            {
                foreach (ProductExtension.RelationRow row in relRows)
                {
                    dt.ImportRow(row);
                }
            }
            return dt;


        }


        /// <summary>
        /// 获取eshop款式扩展属性表全部数据
        /// </summary>
        public ProductExtension.ExtensionPropertyDataTable GetExtensionProperty()
        {
            // The whole extension-property table is cached under one key, and no method in this
            // class removes that key.
            string objKey = this.ClassKey + ".ExtensionProperty";
            ProductExtension.ExtensionPropertyDataTable dtExtensionProperty = (ProductExtension.ExtensionPropertyDataTable)LoadObjFromCache(objKey);

            //如果dtExtensionProperty为空，说明缓冲中没有 或者超时
            if (dtExtensionProperty == null)
            {
                TableAdapters.ExtensionPropertyTableAdapter ada = new TableAdapters.ExtensionPropertyTableAdapter();
                dtExtensionProperty = ada.GetData();
                //保存款式扩展属性到缓冲区
                SaveObjToCache(objKey, dtExtensionProperty);
            }
            return dtExtensionProperty;
        }
        /// <summary>
        /// 获取市场下有库存的eshop款式扩展属性数据
        /// </summary>
        public ProductExtension.ExtensionPropertyDataTable GetExtensionPropertyByOnhand(string marketID)
        {
            // One entry per market ID; for example, market "M1" uses ClassKey +
            // ".ExtensionPropertyByOnhand__M1". NotRemovable is the System.Web cache priority that
            // exempts an item from eviction under memory pressure.
            string objKey = this.ClassKey + ".ExtensionPropertyByOnhand__" + marketID;
            ProductExtension.ExtensionPropertyDataTable dtExtensionProperty = (ProductExtension.ExtensionPropertyDataTable)LoadObjFromCache(objKey);

            //如果dtExtensionProperty为空，说明缓冲中没有 或者超时
            if (dtExtensionProperty == null)
            {
                TableAdapters.ExtensionPropertyTableAdapter ada = new TableAdapters.ExtensionPropertyTableAdapter();
                dtExtensionProperty = ada.GetDataByOnHand(marketID);
                //保存款式扩展属性到缓冲区
                SaveObjToCache(objKey, dtExtensionProperty, System.Web.Caching.CacheItemPriority.NotRemovable);
            }
            return dtExtensionProperty;
        }

        /// <summary>
        /// 获取属性类型代码表全部数据
        /// </summary>
        public ProductExtension.PropertyTypeDataTable GetPropertyType()
        {
            // Cached whole; GetPropertyType(byte), GetDSPropertyType and both
            // GetDSExtensionProperty overloads read through this entry.
            string objKey = this.ClassKey + ".PropertyType";
            ProductExtension.PropertyTypeDataTable dtPropertyType = (ProductExtension.PropertyTypeDataTable)LoadObjFromCache(objKey);

            //如果dtPropertyType为空，说明缓冲中没有 或者超时
            if (dtPropertyType == null)
            {
                TableAdapters.PropertyTypeTableAdapter ada = new TableAdapters.PropertyTypeTableAdapter();
                dtPropertyType = ada.GetData();
                //保存属性类型到缓冲区
                SaveObjToCache(objKey, dtPropertyType);
            }
            return dtPropertyType;
        }

        /// <summary>
        /// 获取产品属性表全部数据
        /// </summary>
        private ProductExtension.PropertyDataTable GetProperty()
        {
            // The full property table, used by GetProperty(int) when the light table lacks an ID
            // and by GetAllDSEshopProperty.
            string objKey = this.ClassKey + ".Property";
            ProductExtension.PropertyDataTable dtPropertyType = (ProductExtension.PropertyDataTable)LoadObjFromCache(objKey);

            //如果dtPropertyType为空，说明缓冲中没有 或者超时
            if (dtPropertyType == null)
            {
                TableAdapters.PropertyTableAdapter ada = new TableAdapters.PropertyTableAdapter();
                dtPropertyType = ada.GetData();

                //保存产品属性到缓冲区
                SaveObjToCache(objKey, dtPropertyType);
            }
            return dtPropertyType;
        }

        /// <summary>
        /// 获取产品属性表（轻量化）全部数据
        /// </summary>
        public ProductExtension.PropertyDataTable GetPropertyLight()
        {
            // The light property table, searched first by GetProperty(int) and prefilled by
            // LoadCache.
            string objKey = this.ClassKey + ".GetPropertyLight";
            ProductExtension.PropertyDataTable dtPropertyType = (ProductExtension.PropertyDataTable)LoadObjFromCache(objKey);

            //如果dtPropertyType为空，说明缓冲中没有 或者超时
            if (dtPropertyType == null)
            {
                TableAdapters.PropertyTableAdapter ada = new TableAdapters.PropertyTableAdapter();
                dtPropertyType = ada.GetDataByLight();
                //保存产品属性到缓冲区
                SaveObjToCache(objKey, dtPropertyType);
            }
            return dtPropertyType;
        }

        /// <summary>
        /// 获取可视的产品属性数据
        /// </summary>
        protected ProductExtension.PropertyDataTable GetVisibleProperty()
        {
            // Visible properties are cached once for all callers, and GetDSStylePropertyByItems
            // merges them into each result.
            string objKey = this.ClassKey + ".GetVisibleProperty";
            ProductExtension.PropertyDataTable dtProductExtension = (ProductExtension.PropertyDataTable)LoadObjFromCache(objKey);

            //如果dtProductExtension为空，说明缓冲中没有 或者超时
            if (dtProductExtension == null)
            {
                TableAdapters.PropertyTableAdapter ada = new TableAdapters.PropertyTableAdapter();
                dtProductExtension = ada.GetDataByVisible();
                //保存可视产品属性到缓冲区
                SaveObjToCache(objKey, dtProductExtension);
            }
            return dtProductExtension;
        }

        /// <summary>
        /// 获取产品属性选项表全部数据
        /// </summary>
        protected ProductExtension.PropertyOptionDataTable GetPropertyOption()
        {
            // The full option table, used by GetPropertyOption(int, int) when the light table has
            // no match and by GetAllDSEshopProperty.
            string objKey = this.ClassKey + ".PropertyOption";
            ProductExtension.PropertyOptionDataTable dtPropertyOption = (ProductExtension.PropertyOptionDataTable)LoadObjFromCache(objKey);

            //如果dtPropertyOption为空，说明缓冲中没有 或者超时
            if (dtPropertyOption == null)
            {
                TableAdapters.PropertyOptionTableAdapter ada = new TableAdapters.PropertyOptionTableAdapter();
                dtPropertyOption = ada.GetData();
                //保存产品属性选项到缓冲区
                SaveObjToCache(objKey, dtPropertyOption);
            }
            return dtPropertyOption;
        }

        /// <summary>
        /// 获取产品属性选项表（轻量化）全部数据
        /// </summary>
        protected ProductExtension.PropertyOptionDataTable GetPropertyOptionLight()
        {
            // The light option table, searched first by GetPropertyOption(int, int) and prefilled
            // by LoadCache.
            string objKey = this.ClassKey + ".GetPropertyOptionLight";
            ProductExtension.PropertyOptionDataTable dtPropertyOption = (ProductExtension.PropertyOptionDataTable)LoadObjFromCache(objKey);

            //如果dtPropertyOption为空，说明缓冲中没有 或者超时
            if (dtPropertyOption == null)
            {
                TableAdapters.PropertyOptionTableAdapter ada = new TableAdapters.PropertyOptionTableAdapter();
                dtPropertyOption = ada.GetDataByLight();
                //保存产品属性选项到缓冲区
                SaveObjToCache(objKey, dtPropertyOption);
            }
            return dtPropertyOption;
        }



        /// <summary>
        /// 获取可视的产品属性选项数据
        /// </summary>
        protected ProductExtension.PropertyOptionDataTable GetVisiblePropertyOption()
        {
            // Visible options are cached once for all callers, and GetDSStylePropertyByItems
            // merges them alongside the visible properties.
            string objKey = this.ClassKey + ".GetVisiblePropertyOption";
            ProductExtension.PropertyOptionDataTable dtProductExtension = (ProductExtension.PropertyOptionDataTable)LoadObjFromCache(objKey);

            //如果dtProductExtension为空，说明缓冲中没有 或者超时
            if (dtProductExtension == null)
            {
                TableAdapters.PropertyOptionTableAdapter ada = new TableAdapters.PropertyOptionTableAdapter();
                dtProductExtension = ada.GetDataByVisible();
                //保存可视产品属性选项到缓冲区
                SaveObjToCache(objKey, dtProductExtension);
            }
            return dtProductExtension;
        }




        /// <summary>
        /// 获取属性类型属性选项关系数据
        /// </summary>
        protected ProductExtension.RelationDataTable GetRelation()
        {
            // The whole relation table is cached under one key, and GetRelation(byte) filters it
            // by type for each request.
            string objKey = this.ClassKey + ".Relation";
            ProductExtension.RelationDataTable dtRelation = (ProductExtension.RelationDataTable)LoadObjFromCache(objKey);

            //如果dtRelation为空，说明缓冲中没有 或者超时
            if (dtRelation == null)
            {
                TableAdapters.RelationTableAdapter ada = new TableAdapters.RelationTableAdapter();
                dtRelation = ada.GetData();
                //保存属性类型属性选项关系到缓冲区
                SaveObjToCache(objKey, dtRelation);
            }
            return dtRelation;
        }



        /// <summary>
        /// 根据分类编号获取分类下的属性其中categoryID值为所有该类的所有上层的共有属性
        /// </summary>
        /// <param name="categoryID">分类编号.</param>
        protected ProductExtension.CategoryPropertyDataTable GetDTCategoryPropertyByCategoryID(string categoryID)
        {
            // One entry per category ID; for example, category "C01" caches under ClassKey +
            // ".GetDTCategoryPropertyByCategoryID__C01".
            string objKey = this.ClassKey + ".GetDTCategoryPropertyByCategoryID__" + categoryID;
            ProductExtension.CategoryPropertyDataTable dt = (ProductExtension.CategoryPropertyDataTable)LoadObjFromCache(objKey);

            //如果dt为空，说明缓冲中没有 或者超时
            if (dt == null)
            {
                TableAdapters.CategoryPropertyTableAdapter ada = new TableAdapters.CategoryPropertyTableAdapter();
                dt = ada.GetDataByCategoryID(categoryID);

                //保存分类属性到缓冲区
                SaveObjToCache(objKey, dt);
            }
            return dt;
        }


        /// <summary>
        /// 根据属性ID查询该属性设置给了哪些分类
        /// </summary>
        public ProductExtension.CategoryPropertyDataTable GetDTCategoryPropertyByPropertyID(int propertyID)
        {
            //此处不再进行缓存
            TableAdapters.CategoryPropertyTableAdapter ada = new TableAdapters.CategoryPropertyTableAdapter();
            // Reads the database on each call, so its result shows a change made through
            // UpdateCategoryProperty on the very next call.
            ProductExtension.CategoryPropertyDataTable dtPropertyOption = ada.GetDataByPropertyID(propertyID);
            return dtPropertyOption;
        }



        /// <summary>
        /// 更新属性与分类的关系
        /// </summary>
        public void UpdateCategoryProperty(int propertyID, string categoryID, string addordelete)
        {
            TableAdapters.CategoryPropertyTableAdapter ada = new TableAdapters.CategoryPropertyTableAdapter();
            // The adapter receives addordelete exactly as given, and this method does not check
            // its value before the call.
            ada.UpdateCategoryProperty(propertyID, categoryID, addordelete);

            string objKey = this.ClassKey + "GetDTCategoryPropertyByPropertyID__" + propertyID;
            RemoveObjFromCache(objKey);
        }

        #endregion


        #region ILoadCache 成员

        public void LoadCache()
        {
            // Prefills the three tables that on-hand and ID lookups consult first, so that later
            // lookups find them cached. The market comes from the base class's DefaultMarketID.
            GetExtensionPropertyByOnhand(DefaultMarketID);
            GetPropertyLight();
            GetPropertyOptionLight();
        }

        #endregion
    }
}
