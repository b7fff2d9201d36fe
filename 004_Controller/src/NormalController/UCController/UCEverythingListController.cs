/*
 * Builds filtered, sorted arrays of EverythingList rows for the current market by loading a typed
 * table from TDesignManager and running DataTable.Select with filter and sort expressions
 * assembled from the arguments. The Author property picks the source table in most methods:
 * Guid.Empty loads the market-wide list, and any other value loads that author's list, so it has
 * to be set before querying. The query methods share one pattern: optional watch, item-type, style
 * and selected clauses joined with " and ", then a mainly SortDate-descending sort. When a brand
 * is given, a post-filter checks each row's style brand through ProductManager. GetMEReport reads
 * one report row and splits its text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Tiger.EShop.Entity;
using EverythingListRow = Tiger.EShop.Entity.TDesignDS.EverythingListRow;
using EverythingListDataTable = Tiger.EShop.Entity.TDesignDS.EverythingListDataTable;
using WatchDataTable = Tiger.EShop.Entity.TDesignDS.WatchDataTable;
using WatchRow = Tiger.EShop.Entity.TDesignDS.WatchRow;
using StyleAttributeRow = Tiger.EShop.Entity.ProductDS.StyleAttributeRow;
using MEReportDataTable = Tiger.EShop.Entity.ReportDS.MEReportDataTable;
using MEReportRow = Tiger.EShop.Entity.ReportDS.MEReportRow;

using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCEverythingListController : BaseNormalController
    {
        /// <summary>
        /// Author restriction for the query methods. Guid.Empty, the default, means no author
        /// restriction. GetEverythingListByTab, GetCustComm and GetMEReport never read it.
        /// </summary>
        protected Guid _author = Guid.Empty;

        public Guid Author
        {
            get { return _author; }
            set { _author = value; }
        }

        /// <summary>
        /// 臻品推荐
        /// </summary>
        public EverythingListRow[] GetEverythingList()
        {
            EverythingListRow[] rows = null;
            EverythingListDataTable dt;
            // Chooses the author-specific table only when an author has been set, and the
            // market-wide table otherwise. The same branch appears in every Author-aware method.
            if (_author == Guid.Empty)
                dt = TDesignManager.Instance.GetDTEverythingList(this.CurrentMarketID);
            else
                dt = TDesignManager.Instance.GetDTEverythingListByAuth(this.CurrentMarketID, _author);

            // Rows of one fixed series are kept only when Selected is 'Y'. Rows of every other
            // series pass whatever their Selected value.
            string paraFilter = "(SeriesID<>'53067D71-EDE2-46F2-96C1-6B543FAD3D46' or Selected='Y')";
            // The sort keys apply in order: newest SortDate first, with ties broken by SortIndex,
            // then SortValue, then SortTime, all descending.
            rows = (EverythingListRow[])dt.Select(paraFilter, "SortDate desc, SortIndex desc, SortValue desc, SortTime desc");

            return rows;
        }

        public EverythingListRow[] GetEverythingListByTab(string tabid,string types)
        {
            EverythingListRow[] row = null;
            TDesignDS ds = null;

            // The tab dataset is loaded by tab id alone, so neither the current market nor Author
            // affects this result.
            ds = TDesignManager.Instance.GetEverythingListByTab(tabid);

            // Unlike the other queries, SortIndex comes first here and is ascending, so the tab's
            // manual order beats recency.
            string paraSort = "SortIndex, SortDate desc, SortTime desc";

            // An empty types string returns every row of the tab. A null types string throws here.
            if (types.Length == 0)
            {
                row = (EverythingListRow[])ds.EverythingList.Select("",paraSort);
            }
            else
            {
                string paraFilter = string.Empty;

                // Each comma-separated piece becomes an ItemType equality, and the pieces are
                // OR-ed together. For example, "P,B" gives "(ItemType='P' or ItemType='B')".
                // Pieces are not trimmed, so a space after a comma becomes part of the compared
                // value.
                string[] paras = types.Split(",".ToCharArray());
                for (int i = 0; i < paras.Length; i++)
                {
                    if (paraFilter.Length > 0)
                    {
                        paraFilter += " or ";
                    }
                    paraFilter += "ItemType='" + paras[i] + "'";
                }
                // Split always returns at least one piece, so in this branch the filter is never
                // empty and is always wrapped in parentheses.
                if (paraFilter.Length > 0)
                {
                    paraFilter = "(" + paraFilter + ")";
                }

                row = (EverythingListRow[])ds.EverythingList.Select(paraFilter, paraSort);
            }

            return row;
        }
        /// <summary>
        /// 风格生活馆中图片推荐
        /// </summary>
        /// <param name="items"></param>
        /// <param name="isselect"></param>
        /// <returns></returns>
        public EverythingListRow[] GetLifePhotoByStyleList(List<string> items, bool isselect)
        {
            EverythingListRow[] rows = null;

            EverythingListDataTable dt = null;
            if (_author == Guid.Empty)
                dt = TDesignManager.Instance.GetDTEverythingList(this.CurrentMarketID);
            else
                dt = TDesignManager.Instance.GetDTEverythingListByAuth(this.CurrentMarketID, _author);

            // Only items of type 'P' are considered, so the filter is never empty and every later
            // clause is joined with " and ".
            string paraFilter = @"ItemType='P' ";
            StringBuilder builder = new StringBuilder();
            // Each style id is trimmed, quoted and comma-joined into an IN list. For example,
            // ["A1", " B2 "] gives "StyleID in ('A1','B2')". An empty list adds no style
            // restriction, so every 'P' row qualifies.
            foreach (string item in items)
            {
                if (builder.Length > 0) builder.Append(",");
                builder.Append("'" + item.Trim() + "'");
            }
            if (builder.Length > 0)
            {                
                paraFilter += " and StyleID in (" + builder.ToString() + ") ";
            }
            // With isselect set, only rows having Selected='Y' are returned. Selected is also
            // added as a secondary sort key after SortDate.
            if (isselect)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "Selected='Y'";
            }

            string paraSort = "SortDate desc, SortIndex desc, SortValue desc, SortTime desc";
            if (isselect)
            {
                paraSort = "SortDate desc,Selected desc, SortIndex desc, SortValue desc, SortTime desc";
            }

            rows = (EverythingListRow[])dt.Select(paraFilter, paraSort);

            return rows;
        }

        /// <summary>
        /// 按条件获的TDesign Everything List
        /// </summary>
        /// <param name="type">参数类型 P:产品,B:流行趋势</param>
        /// <param name="isstyle">是否查找风格属性</param>
        /// <param name="isselect">是否查找精选属性</param>
        /// <returns></returns>
        public EverythingListRow[] GetEverythingList(string type, bool isstyle, bool isselect)
        {
            // An empty brand means the brand post-filter in the full overload is skipped, so the
            // result is the plain sorted Select.
            return GetEverythingList(type, isstyle, isselect, string.Empty);
        }

        /// <summary>
        /// 按条件获的TDesign Everything List
        /// </summary>
        /// <param name="type">参数类型 P:产品,B:流行趋势</param>
        /// <param name="isstyle">是否查找风格属性</param>
        /// <param name="isselect">是否查找精选属性</param>
        /// <param name="brand">查找某个Brand</param>
        /// <returns></returns>
        public EverythingListRow[] GetEverythingList(string type, bool isstyle, bool isselect, string brand)
        {
            EverythingListRow[] rows = null;

            EverythingListDataTable dt = null;
            if (_author == Guid.Empty)
                dt = TDesignManager.Instance.GetDTEverythingList(this.CurrentMarketID);
            else
                dt = TDesignManager.Instance.GetDTEverythingListByAuth(this.CurrentMarketID, _author);

            // Every query here starts from the same series rule used by the parameterless
            // GetEverythingList. The item type, when given, is appended to it.
            string paraFilter = "(SeriesID<>'53067D71-EDE2-46F2-96C1-6B543FAD3D46' or Selected='Y')";
            if (type.Length > 0)
                paraFilter += "and ItemType='" + type + "'";

            //change filter for non-style or isselect
            if (isstyle)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "StyleID<>''";
            }
            else
            {
                if (type == "B")
                {
                    if (paraFilter.Length > 0) paraFilter += " and ";
                    paraFilter += "StyleID=''";
                }
            }
            if (isselect)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "Selected='Y'";
            }

            //sort
            string paraSort = "SortDate desc, SortIndex desc, SortValue desc, SortTime desc";
            if (isselect)
            {
                paraSort = "SortDate desc,Selected desc, SortIndex desc, SortValue desc, SortTime desc";
            }

            rows = (EverythingListRow[])dt.Select(paraFilter, paraSort);

            // Without a brand, the sorted Select result is returned unchanged.
            if(brand.Length==0)
                return rows;
            else
            {
                // The brand post-filter runs only for type "P", an empty type, or isstyle. Any
                // other request, such as "B" without isstyle, returns its rows without a brand
                // check.
                if(type.Equals("P")|isstyle|type.Length==0)
                {
                    List<EverythingListRow> temrows = new List<EverythingListRow>();
                    foreach (EverythingListRow item in rows)
                    {
                        if (item.StyleID.Length > 0)
                        {
                            // Style attributes are always looked up for "CN", whatever the current
                            // market is. A styled row is dropped when no attribute row exists or
                            // when its Brand differs from the argument; the comparison is
                            // case-sensitive.
                            StyleAttributeRow row = ProductManager.Instance.GetStyleAttribute(item.StyleID, "CN").FindByStyleID(item.StyleID);
                            if (row == null || !row.Brand.Equals(brand))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            //GIO number处理
                            if (item.SeriesID.Equals(new Guid("4D2F5CC2-E35C-476A-9C83-F6A435DD95DF")) && !brand.Equals("GIO"))
                            {
                                continue;
                            }
                        }
                        temrows.Add(item);
                    }
                    // The kept rows stay in the order produced by Select.
                    rows = temrows.ToArray();
                }
                return rows;
            }
        }

        /// <summary>
        /// 按条件查询EverythingList，并且标记出特定Watch的数据
        /// </summary>
        /// <param name="type">产品类型</param>
        /// <param name="custormGUID">Watch的Customer</param>
        /// <param name="isstyle">是否查询所有Style Item</param>
        /// <param name="isselect">是否查询所有Selected Item</param>
        /// <returns></returns>
        public EverythingListRow[] GetEverythingListWithMyWatch(string type, Guid custormGUID, bool isstyle, bool isselect)
        {
            // Delegates with an empty brand, so no brand post-filter is applied.
            return GetEverythingListWithMyWatch(type, custormGUID, isstyle, isselect, string.Empty);
        }

        /// <summary>
        /// 按条件查询EverythingList，并且标记出特定Watch的数据
        /// </summary>
        /// <param name="type">产品类型</param>
        /// <param name="custormGUID">Watch的Customer</param>
        /// <param name="isstyle">是否查询所有Style Item</param>
        /// <param name="isselect">是否查询所有Selected Item</param>
        /// <param name="brand">是否查询特定Brand Item</param>
        /// <returns></returns>
        public EverythingListRow[] GetEverythingListWithMyWatch(string type, Guid custormGUID, bool isstyle, bool isselect, string brand)
        {
            EverythingListRow[] rows = null;

            EverythingListDataTable dt = null;
            if (_author == Guid.Empty)
                dt = TDesignManager.Instance.GetDTEverythingList(this.CurrentMarketID);
            else
                dt = TDesignManager.Instance.GetDTEverythingListByAuth(this.CurrentMarketID, _author);
            // Loads the customer's watch rows. Their ReferenceObjectGuid values limit the result
            // to items this customer watches.
            WatchDataTable watchdt = TDesignManager.Instance.GetWatchByCustomer(custormGUID).Watch;

            #region build all filter string

            string paraFilter = string.Empty;

            //change filter for watched
            List<string> objs = new List<string>();
            string[] guids = null;
            string paraFilterWatch = null;
            // Each watched guid becomes an ItemID equality, and the equalities are OR-ed together.
            // Unlike GetEverythingList, this query does not apply the fixed-series rule.
            if (watchdt.Count > 0)
            {
                foreach (WatchRow row in watchdt)
                {
                    objs.Add("ItemID='" + row.ReferenceObjectGuid.ToString() + "'");
                }
            }
            else
            {
                //!!! 保证所有记录代码被跳过
                objs.Add("ItemID='00000000-0000-0000-0000-000000000000'");
            }

            guids = objs.ToArray();
            paraFilterWatch = string.Join(" or ", guids);
            // objs always holds at least one clause, so the OR list is always wrapped in
            // parentheses. This makes it bind before the later " and " clauses. For example:
            // "(ItemID='a' or ItemID='b') and ItemType='P'".
            if (paraFilterWatch.Length > 0) paraFilter = "(" + paraFilterWatch + ")";

            if (type.Length > 0)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "ItemType='" + type + "'";
            }

            //change filter for non-style
            if (isstyle)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "StyleID<>''";
            }
            else
            {
                if (type == "B")
                {
                    if (paraFilter.Length > 0) paraFilter += " and ";
                    paraFilter += "StyleID=''";
                }
            }

            //change filter for isselect
            if (isselect)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "Selected='Y'";
            }

            #endregion

            //sort
            string paraSort = "SortDate desc, SortIndex desc, SortValue desc, SortTime desc";
            if (isselect)
            {
                paraSort = "SortDate desc,Selected desc, SortIndex desc, SortValue desc, SortTime desc";
            }

            rows = (EverythingListRow[])dt.Select(paraFilter, paraSort);

            if (brand.Length == 0)
                return rows;
            else
            {
                // Uses the same brand post-filter as GetEverythingList: "CN" style attributes for
                // styled rows, and the fixed-series "GIO" rule for unstyled rows.
                if (type.Equals("P") | isstyle||type.Length==0)
                {
                    List<EverythingListRow> temrows = new List<EverythingListRow>();
                    foreach (EverythingListRow item in rows)
                    {
                        if (item.StyleID.Length > 0)
                        {
                            StyleAttributeRow row = ProductManager.Instance.GetStyleAttribute(item.StyleID, "CN").FindByStyleID(item.StyleID);
                            if (row == null || !row.Brand.Equals(brand))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            //GIO number处理
                            if (item.SeriesID.Equals(new Guid("4D2F5CC2-E35C-476A-9C83-F6A435DD95DF")) && !brand.Equals("GIO"))
                            {
                                continue;
                            }
                        }
                        temrows.Add(item);
                    }
                    rows = temrows.ToArray();
                }
                return rows;
            }        
        }

        /// <summary>
        /// 按条件查询EverythingList，并且标记出有人Watch的数据，根据WatchCount排序
        /// </summary>
        /// <param name="type">产品类型</param>        
        /// <param name="isstyle">是否查询所有Style Item</param>
        /// <param name="isselect">是否查询所有Selected Item</param>
        /// <returns></returns>
        public EverythingListRow[] GetEverythingListWithPopular(string type,bool isstyle, bool isselect)
        {
            return GetEverythingListWithPopular(type, isstyle, isselect, string.Empty);
        }


        

        /// <summary>
        /// 按条件查询EverythingList，并且标记出有人Watch的数据，根据WatchCount排序
        /// </summary>
        /// <param name="type">产品类型</param>        
        /// <param name="isstyle">是否查询所有Style Item</param>
        /// <param name="isselect">是否查询所有Selected Item</param>
        /// <param name="brand">是否查询特定Brand Item</param>
        /// <returns></returns>
        public EverythingListRow[] GetEverythingListWithPopular(string type, bool isstyle, bool isselect,string brand)
        {
            EverythingListRow[] rows = null;

            EverythingListDataTable dt = null;
            if (_author == Guid.Empty)
                dt = TDesignManager.Instance.GetDTEverythingList(this.CurrentMarketID);
            else
                dt = TDesignManager.Instance.GetDTEverythingListByAuth(this.CurrentMarketID, _author);

            #region build all filter string

            string paraFilter = string.Empty;

            if (type.Length > 0)
            {
                // No watch or series restriction is applied here. With an empty type and both
                // flags false, the filter stays empty and Select returns every row of the table.
                paraFilter = "ItemType='" + type + "'";
            }

            //change filter for non-style
            if (isstyle)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "StyleID<>''";
            }
            else
            {
                if (type == "B")
                {
                    if (paraFilter.Length > 0) paraFilter += " and ";
                    paraFilter += "StyleID=''";
                }
            }

            //change filter for isselect
            if (isselect)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "Selected='Y'";
            }

            #endregion

            //sort
            string paraSort = "WatchCount desc,SortDate desc, SortIndex desc, SortValue desc, SortTime desc";
            // WatchCount descending leads both sort orders, so the most-watched items come first
            // and the date keys only break ties.
            if (isselect)
            {
                paraSort = "WatchCount desc,SortDate desc,Selected desc, SortIndex desc, SortValue desc, SortTime desc";
            }

            rows = (EverythingListRow[])dt.Select(paraFilter, paraSort);

            if (brand.Length == 0)
                return rows;
            else
            {
                if (type.Equals("P") | isstyle || type.Length == 0)
                {
                    List<EverythingListRow> temrows = new List<EverythingListRow>();
                    foreach (EverythingListRow item in rows)
                    {
                        if (item.StyleID.Length > 0)
                        {
                            StyleAttributeRow row = ProductManager.Instance.GetStyleAttribute(item.StyleID, "CN").FindByStyleID(item.StyleID);
                            if (row == null || !row.Brand.Equals(brand))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            //GIO number处理
                            if (item.SeriesID.Equals(new Guid("4D2F5CC2-E35C-476A-9C83-F6A435DD95DF")) && !brand.Equals("GIO"))
                            {
                                continue;
                            }
                        }
                        temrows.Add(item);
                    }
                    rows = temrows.ToArray();
                }
                return rows;
            }       
        }

        /// <summary>
        /// 按条件查询EverythingList，并且同一系列的数据
        /// </summary>
        /// <param name="type">产品类型</param>        
        /// <param name="isstyle">是否查询所有Style Item</param>
        /// <param name="isselect">是否查询所有Selected Item</param>
        /// <returns></returns>
        public EverythingListRow[] GetEverythingListBySeries(Guid seriesID, string type, bool isstyle, bool isselect)
        {
            EverythingListRow[] rows = null;

            EverythingListDataTable dt = null;
            if (_author == Guid.Empty)
                dt = TDesignManager.Instance.GetDTEverythingList(this.CurrentMarketID);
            else
                dt = TDesignManager.Instance.GetDTEverythingListByAuth(this.CurrentMarketID, _author);

            #region build all filter string

            string paraFilter = string.Empty;
            // The series clause always comes first, so every optional clause after it is joined
            // with " and ". This method has no brand post-filter, and isselect does not change its
            // sort.
            paraFilter = "SeriesID='" + seriesID.ToString() + "'";

            if (type.Length > 0)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "ItemType='" + type + "'";
            }

            //change filter for non-style
            if (isstyle)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "StyleID<>''";
            }
            else
            {
                if (type == "B")
                {
                    if (paraFilter.Length > 0) paraFilter += " and ";
                    paraFilter += "StyleID=''";
                }
            }

            //change filter for isselect
            if (isselect)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";
                paraFilter += "Selected='Y'";
            }

            #endregion

            //sort
            string paraSort = "SortDate desc, SortIndex desc, SortValue desc, SortTime desc";

            rows = (EverythingListRow[])dt.Select(paraFilter, paraSort);

            return rows;
        }

        /// <summary>
        /// 获取特定类型以及Watch的产品
        /// </summary>
        /// <param name="types"></param>
        /// <param name="isIn"></param>
        /// <param name="cust"></param>
        /// <returns></returns>
        public EverythingListRow[] GetCustWatch(string types,bool isIn, Guid cust)
        {
            EverythingListRow[] rows = null;
            EverythingListDataTable dt = null;
            if (_author == Guid.Empty)
                dt = TDesignManager.Instance.GetDTEverythingList(this.CurrentMarketID);
            else
                dt = TDesignManager.Instance.GetDTEverythingListByAuth(this.CurrentMarketID, _author);
            // The customer's watch rows define which ItemIDs qualify. The result is further
            // limited by the Author-chosen source table.
            WatchDataTable watchdt = TDesignManager.Instance.GetWatchByCustomer(cust).Watch;

            string paraFilter = string.Empty;

            //filter for watched
            List<string> objs = new List<string>();
            string[] guids = null;
            string paraFilterWatch = null;
            if (watchdt.Count > 0)
            {
                foreach (WatchRow row in watchdt)
                {
                    // Each guid is wrapped in CONVERT to System.Guid, so the IN list compares Guid
                    // values with the ItemID column rather than strings.
                    objs.Add("CONVERT('" + row.ReferenceObjectGuid.ToString() + "','System.Guid')");
                }
            }
            else
            {
                //!!! 保证所有记录代码被跳过
                objs.Add("CONVERT('00000000-0000-0000-0000-000000000000','System.Guid')");
            }

            guids = objs.ToArray();
            paraFilterWatch = string.Join(" , ", guids);

            if (paraFilterWatch.Length > 0)
            {
                // The IN list is always present because objs is never empty. Example: "ItemID in
                // (CONVERT('a','System.Guid') , CONVERT('b','System.Guid'))".
                paraFilter = "ItemID in (" + paraFilterWatch + ")";
            }

            //filter for types
            if (types.Length > 0)
            {
                if (paraFilter.Length > 0) paraFilter += " and ";

                List<string> typelist = new List<string>();
                // Pieces are quoted without trimming. isIn chooses between "in" and "not in". For
                // example, "P,B" with isIn false appends "ItemType  not in ('P' , 'B')" after "
                // and ".
                string[] paras = types.Split(",".ToCharArray());
                foreach (string item in paras)
                {
                    typelist.Add("'" + item + "'");
                }
                string[] paratypes = typelist.ToArray();
                string paraFilterType = string.Join(" , ", paratypes);

                string paraFilterIn = " ItemType ";
                if (isIn)
                   paraFilterIn+=" in ";
                else
                    paraFilterIn+=" not in ";

                paraFilter = paraFilter + paraFilterIn + "(" + paraFilterType + ")";
            }

            //sort
            string paraSort = "SortDate desc, SortIndex desc, SortValue desc, SortTime desc";

            rows = (EverythingListRow[])dt.Select(paraFilter, paraSort);

            return rows;
        }

        /// <summary>
        /// 根据查询条件按查询条件查询推荐信息
        /// </summary>
        /// <param name="auth"></param>
        /// <returns></returns>
        public EverythingListRow[] GetCustComm(Guid auth)
        {
            EverythingListRow[] rows = null;
            EverythingListDataTable dt = null;
            // Uses the auth argument and a separate AuthComm source, not the Author property. The
            // empty filter keeps every row, which is then sorted by date.
            dt = TDesignManager.Instance.GetDTEverythingListByAuthComm(this.CurrentMarketID, auth);
            rows = (EverythingListRow[])dt.Select("", "SortDate desc, SortIndex desc, SortValue desc, SortTime desc");
            return rows;
        }

        /// <summary>
        /// 获取每个案例后面的信息描述
        /// </summary>
        /// <param name="objid"></param>
        /// <param name="fromobj"></param>
        /// <returns></returns>
        public string[] GetMEReport(Guid objid, string type, string fromobj, int frommaster)
        {
            string[] info = null;
            // The report table is chosen by fromobj and frommaster. The row is then found by the
            // objid and type key pair.
            MEReportDataTable dt = ReportManager.Instance.GetMEReport(fromobj, frommaster);
            MEReportRow row = dt.FindByObjIDType(objid, type);
            // When no row matches, the method returns null, not an empty array.
            if (row != null)
            {
                // The text is split on ';' with empty segments kept. For example, "a;;b" gives
                // ["a", "", "b"].
                info = row.Imformations.Split(new char[] { ';' });
            }
            return info;
        }
    }
}
