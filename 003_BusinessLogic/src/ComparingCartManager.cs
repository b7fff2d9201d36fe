using System;
using Tiger.EShop.Entity;
using ComparingCartDSTableAdapters = Tiger.EShop.Entity.ComparingCartDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 比较车: 浏览器放在一起比较的款色
    /// </summary>
    public class ComparingCartManager : BusinessLogicManager
    {
        private static ComparingCartManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "ComparingCartManager";

        /// <summary>
        /// Checked and created inside the lock, so only one instance is ever built.
        /// </summary>
        public static ComparingCartManager Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new ComparingCartManager();
                    }
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get
            {
                return base.ClassKey + '.' + _classid;
            }
        }

        /// <summary>
        /// 得到某市场某浏览器的比较车 (已删除的不含)
        /// </summary>
        public ComparingCartDS GetDSByMarketIDMachineGUID(string marketID, Guid machineGUID)
        {
            // marketID is part of the key but not of the query, so each market caches its own copy
            // of the same machine's rows.
            string k = ClassKey + ".GetDSByMarketIDMachineGUID__" + marketID + "__" + machineGUID.ToString();
            ComparingCartDS ds = (ComparingCartDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new ComparingCartDS();
                ComparingCartDSTableAdapters.ComparingCartTableAdapter adapter = new ComparingCartDSTableAdapters.ComparingCartTableAdapter();
                ds.ComparingCart.Merge(adapter.GetDataByMachineGUID(machineGUID));
                // Marks the merged rows Unchanged, so a later Update sends only the rows the
                // caller deletes or edits.
                ds.AcceptChanges();
                SaveObjToCache(k, ds);
            }
            // Hands out a DataSet copy, so rows marked or deleted by a caller do not alter the
            // cached set.
            return (ComparingCartDS)ds.Copy();
        }

        /// <summary>
        /// 把一个款色放进比较车 (已在车中则不重复)
        /// </summary>
        public void AddToComparingCart(string marketID, Guid machineGUID, string styleID, string colorID)
        {
            ComparingCartDSTableAdapters.ComparingCartTableAdapter adapter = new ComparingCartDSTableAdapters.ComparingCartTableAdapter();
            // Does not clear the cached cart, so Refresh must be called before the new row can
            // appear.
            adapter.Insert(machineGUID, styleID, colorID);
        }

        /// <summary>
        /// 清除比较车的缓存
        /// </summary>
        public void Refresh(string marketID, Guid machineGUID)
        {
            RemoveObjFromCache(ClassKey + ".GetDSByMarketIDMachineGUID__" + marketID + "__" + machineGUID.ToString());
        }

        /// <summary>
        /// 保存比较车: 标了取消 (X) 的款色从车中删掉
        /// </summary>
        public void UpdateComparingCart(ComparingCartDS ds, string marketID, Guid machineGUID)
        {
            // Select returns an array, so rows can be deleted inside the loop without disturbing
            // enumeration.
            foreach (ComparingCartDS.ComparingCartRow row in ds.ComparingCart.Select("Cancel = 'X'"))
            {
                row.Delete();
            }
            ComparingCartDSTableAdapters.ComparingCartTableAdapter adapter = new ComparingCartDSTableAdapters.ComparingCartTableAdapter();
            adapter.Update(ds.ComparingCart);
            ds.AcceptChanges();
            // The cache is cleared only after the database write, so the next read loads the saved
            // state.
            Refresh(marketID, machineGUID);
        }
    }
}
