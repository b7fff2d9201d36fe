/*
 * Gives cached read access to inventory tables and writes keep-inventory values, with cache keys
 * built from ClassKey, the method name and the arguments. Readers load through a table adapter on
 * a cache miss and store the result. The Refresh methods only remove keys in that same format, so
 * the next reader of such a key reloads. UpdateKeepInventory saves through the adapter, then drops
 * the matching key.
 */
using System;
using Tiger.EShop.Entity;
using InventoryDSTableAdapters = Tiger.EShop.Entity.InventoryDSTableAdapters;
namespace Tiger.EShop.BusinessLogic
{
	public class InventoryManager : BusinessLogicManager
	{
		#region class member
		private static InventoryManager instance = null;
		private static readonly object padlock = new object();
		private static string _classid = "InventoryManager";

		public static InventoryManager Instance
		{
			get
			{
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new InventoryManager();
					}
					return instance;
				}
			}
		}

		/// <summary>
		/// Fixes the cache expiry value for this manager at 100; the base class decides how it is
		/// applied.
		/// </summary>
		protected override int CachexpireMinutes
		{
			get
			{
				return 100;
			}
		}

		protected override string ClassKey
		{
			get
			{
				return base.ClassKey + '.' + _classid;
			}
		}
		#endregion
		public void RefreshAvailableInventory(string marketID, string styleID)
		{
			string k = ClassKey + ".GetDTAvailableInventoryDataTable__" + marketID + "__" + styleID;
			RemoveObjFromCache(k);
		}

		public void RefreshMergeStyleInventory(string marketID)
		{
			string k = ClassKey + ".GetAllDTMergeStyleInventory__" + marketID;
			RemoveObjFromCache(k);
		}
		public InventoryDS.TigerSystemInventoryDataTable GetDTTigerSystemInventory()
		{
			string k = ClassKey + ".GetDTTigerSystemInventory";
			InventoryDS.TigerSystemInventoryDataTable dt = (InventoryDS.TigerSystemInventoryDataTable)LoadObjFromCache(k);
			if (dt == null)
			{
				InventoryDSTableAdapters.TigerSystemInventoryTableAdapter ad = new InventoryDSTableAdapters.TigerSystemInventoryTableAdapter();
				dt = ad.GetData();
				SaveObjToCache(k, dt, true);
			}
			return dt;
		}

		#region keep inventory

		/// <summary>
		/// Works on a Copy of the cached table, so the cached instance is not edited before the
		/// save; Copy keeps row states, so changing an existing row becomes an UPDATE. The cache
		/// key is removed whatever the count, and true means at least one row was affected.
		/// </summary>
		public bool UpdateKeepInventory(string sku, int type, int value)
		{
			InventoryDS.KeepInventoryDataTable dt = GetKeepInventoryBySkuType(sku, type);
			dt = (InventoryDS.KeepInventoryDataTable)dt.Copy();
			if (dt.Count > 0)
			{
				// When several rows match sku and type, only the first gets the new value.
				dt[0].Value = value;
			}
			else
			{
				InventoryDS.KeepInventoryRow newrow = dt.NewKeepInventoryRow();
				newrow.Sku = sku;
				newrow.Type = type;
				newrow.Value = value;
				dt.AddKeepInventoryRow(newrow);
			}
			InventoryDSTableAdapters.KeepInventoryTableAdapter ad = new InventoryDSTableAdapters.KeepInventoryTableAdapter();
			int k = ad.Update(dt);
			string cachk = ClassKey + ".GetKeepInventoryBySkuType__" + sku + "__" + type;
			RemoveObjFromCache(cachk);
			return k>0;
		}

		/// <summary>
		/// Example key: "&lt;ClassKey&gt;.GetKeepInventoryBySkuType__ABC__1" for sku "ABC", type 1;
		/// UpdateKeepInventory builds the same string to clear it.
		/// </summary>
		private InventoryDS.KeepInventoryDataTable GetKeepInventoryBySkuType(string sku, int type)
		{
			string k = ClassKey + ".GetKeepInventoryBySkuType__" + sku + "__" + type;
			InventoryDS.KeepInventoryDataTable dt = (InventoryDS.KeepInventoryDataTable)LoadObjFromCache(k);
			if (dt == null)
			{
				InventoryDSTableAdapters.KeepInventoryTableAdapter ad = new InventoryDSTableAdapters.KeepInventoryTableAdapter();
				dt = ad.GetDataBySkuType(sku, type);
				SaveObjToCache(k, dt);
			}
			return dt;
		}
		#endregion

		#region shop inventory
		public InventoryDS.ShopInventoryDataTable GetDTShopInventoryByCitySkun(int city,string skun)
		{
			// The key puts skun before city while the adapter's Fill takes city first; any code
			// that removes this key must use the key's order.
			string k = ClassKey + ".GetDTShopInventoryByCitySkun__" + skun + "__" + city;
			InventoryDS.ShopInventoryDataTable dt = (InventoryDS.ShopInventoryDataTable)LoadObjFromCache(k);
			if (dt == null)
			{
				dt = new InventoryDS.ShopInventoryDataTable();
				InventoryDSTableAdapters.ShopInventoryTableAdapter ad = new InventoryDSTableAdapters.ShopInventoryTableAdapter();
				ad.Fill(dt, city, skun);
				SaveObjToCache(k, dt);
			}
			return dt;
		}
		#endregion
	}
}
