/*
 * Keeps fitting-room data for each customer and machine: style colors, fitting history and the
 * rows currently tried on. The code loads typed DataTables through table adapters and caches them
 * under keys built from ClassKey, the method name and the arguments. Read methods fill the cache
 * on a miss. Write methods edit the table they got from a read, push it with the adapter's Update,
 * then remove the matching key so the next read reloads. AddFittingOn also asks ProductManager for
 * each style's category and place, to limit how many rows of one place stay on a model.
 */
using System;
using Tiger.EShop.Entity;
using FittingRoomDSTableAdapters = Tiger.EShop.Entity.FittingRoomDSTableAdapters;
using Tiger.EShop.BusinessLogic;
namespace Tiger.EShop.BusinessLogic
{
	public class FittingRoomManager : BusinessLogicManager
	{
		/// <summary>
		/// Lazily created singleton; every Instance read takes padlock, so concurrent first callers
		/// still get one shared manager.
		/// </summary>
		private static FittingRoomManager instance = null;
		private static readonly object padlock = new object();
		/// <summary>
		/// Appended to the base ClassKey so this manager's cache keys differ from those of managers
		/// using another _classid.
		/// </summary>
		private static string _classid = "FittingRoomManager";

		public static FittingRoomManager Instance
		{
			get
			{
				lock (padlock)
				{
					if (instance == null)
					{
						instance = new FittingRoomManager();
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
		#region style color in fitting room
		/// <summary>
		/// DataTable.Merge copies rows into the new dataset's tables, so edits to the returned
		/// dataset do not reach the tables held in the cache.
		/// </summary>
		public FittingRoomDS GetDSFittingRoom(string marketID, Guid customerGuid, Guid machineGuid)
		{
			FittingRoomDS ds = new FittingRoomDS();
			//get style color ds
			ds.StyleColorInFittingRoom.Merge(GetDTStyleColorInFittingRoom(marketID, customerGuid, machineGuid));
			ds.FittingOn.Merge(GetFittingOn(customerGuid, machineGuid, marketID));
			return ds;
		}

		/// <summary>
		/// Only the StyleColorInFittingRoom table of the dataset is written; the style-color key is
		/// then dropped so the next read reloads from the database.
		/// </summary>
		public void UpdateFittingRoomDS(FittingRoomDS fittingRoomDS, string marketID, Guid customerGuid, Guid machineGUID)
		{
			FittingRoomDSTableAdapters.StyleColorInFittingRoomTableAdapter ad = new FittingRoomDSTableAdapters.StyleColorInFittingRoomTableAdapter();
			ad.Update(fittingRoomDS.StyleColorInFittingRoom);
			Refresh(marketID, customerGuid, machineGUID);
		}
		/// <summary>
		/// The key must match GetDTStyleColorInFittingRoom's format exactly, e.g.
		/// "&lt;ClassKey&gt;.GetDTStyleColorInFittingRoom__M1__&lt;customer&gt;__&lt;machine&gt;",
		/// or the stale table stays cached.
		/// </summary>
		public void Refresh(string marketID, Guid customerGuid, Guid machineGuid)
		{
			string k = ClassKey + ".GetDTStyleColorInFittingRoom__" + marketID + "__" + customerGuid.ToString() + "__" + machineGuid.ToString();
			RemoveObjFromCache(k);
		}

		/// <summary>
		/// Cache-aside read: on a miss the adapter query runs (market first, then customer and
		/// machine) and the table is cached under the per-argument key.
		/// </summary>
		public FittingRoomDS.StyleColorInFittingRoomDataTable GetDTStyleColorInFittingRoom(string marketID, Guid customerGuid, Guid machineGuid)
		{
			string k = ClassKey + ".GetDTStyleColorInFittingRoom__" + marketID + "__" + customerGuid.ToString() + "__" + machineGuid.ToString();

			FittingRoomDS.StyleColorInFittingRoomDataTable dt = (FittingRoomDS.StyleColorInFittingRoomDataTable)LoadObjFromCache(k);
			if (dt == null)
			{
				FittingRoomDSTableAdapters.StyleColorInFittingRoomTableAdapter ad = new FittingRoomDSTableAdapters.StyleColorInFittingRoomTableAdapter();
				dt = ad.GetDataByCustomerGUIDAndMachineGUIDAndMarketID(marketID, customerGuid, machineGuid);
				SaveObjToCache(k, dt);
			}
			return dt;
		}
		#endregion
		#region fitting history
		/// <summary>
		/// Upsert on the whole outfit. Any history row with the same model and all eight style and
		/// color IDs gets its CreateDate reset to now; otherwise a new row with a fresh FittingGuid
		/// is added. The table is saved either way.
		/// </summary>
		public void SaveFittingHistory(Guid customerGuid, Guid machineGuid, string model, string direction, string outerStyle, string outerColor,
			string topStyle, string topColor, string bottomStyle, string bottomColor, string accessoriesStyle, string accessoriesColor)
		{
			FittingRoomDS.FittingHistoryDataTable historyDT = GetDTFittingHistory(customerGuid, machineGuid);

			bool isFind = false;
			// The loop does not stop at the first match, so every duplicate matching row is
			// stamped.
			foreach (FittingRoomDS.FittingHistoryRow row in historyDT)
			{
				if (row.Model == model
					&& row.OuterStyleID == outerStyle
					&& row.OuterColorID == outerColor
					&& row.TopStyleID == topStyle
					&& row.TopColorID == topColor
					&& row.BottomStyleID == bottomStyle
					&& row.BottomColorID == bottomColor
					&& row.AccessoriesStyleID == accessoriesStyle
					&& row.AccessoriesColorID == accessoriesColor)
				{
					isFind = true;
					row.CreateDate = DateTime.Now;
				}
			}

			if (isFind == false)
			{
				FittingRoomDS.FittingHistoryRow row = historyDT.NewFittingHistoryRow();
				row.CustomerGuid = customerGuid;
				row.MachineGuid = machineGuid;
				row.FittingGuid = Guid.NewGuid();
				row.Model = model;
				row.OuterStyleID = outerStyle;
				row.OuterColorID = outerColor;
				row.TopStyleID = topStyle;
				row.TopColorID = topColor;
				row.BottomStyleID = bottomStyle;
				row.BottomColorID = bottomColor;
				row.AccessoriesStyleID = accessoriesStyle;
				row.AccessoriesColorID = accessoriesColor;
				row.CreateDate = DateTime.Now;
				historyDT.AddFittingHistoryRow(row);
			}
			SaveDTFittingHistory(historyDT, customerGuid, machineGuid);
		}

		/// <summary>
		/// The cache key is cleared only when Update reports at least one affected row; with no
		/// pending changes the cached table is kept.
		/// </summary>
		public void SaveDTFittingHistory(FittingRoomDS.FittingHistoryDataTable fittingHistory, Guid customerGuid, Guid machineGuid)
		{
			FittingRoomDSTableAdapters.FittingHistoryTableAdapter ad = new FittingRoomDSTableAdapters.FittingHistoryTableAdapter();
			int cnt = ad.Update(fittingHistory);
			if (cnt > 0)
			{
				string k1 = ClassKey + ".GetDTFittingHistory__" + customerGuid.ToString() + "__" + machineGuid.ToString();
				RemoveObjFromCache(k1);
			}
		}

		/// <summary>
		/// Cache-aside read keyed by customer and machine only.
		/// </summary>
		public FittingRoomDS.FittingHistoryDataTable GetDTFittingHistory(Guid customerGuid, Guid machineGuid)
		{
			string k = ClassKey + ".GetDTFittingHistory__" + customerGuid.ToString() + "__" + machineGuid.ToString();
			FittingRoomDS.FittingHistoryDataTable dt = (FittingRoomDS.FittingHistoryDataTable)LoadObjFromCache(k);
			if (dt == null)
			{
				FittingRoomDSTableAdapters.FittingHistoryTableAdapter ad = new FittingRoomDSTableAdapters.FittingHistoryTableAdapter();
				dt = ad.GetDataByCustomerGuidAndMachineGuid(customerGuid, machineGuid);
				SaveObjToCache(k, dt);
			}
			return dt;
		}
		#endregion
		#region fitting on

		
		/// <summary>
		/// Toggle. If a row with this customer, machine, model, style and color exists, it is
		/// removed. Otherwise a new row is added after applying the same-category and per-place
		/// limits below.
		/// </summary>
		public void AddFittingOn(Guid customerGuid, Guid machineGuid, string model
			, string styleID, string colorID,string marketID,string langID)
		{

			//get from cache
			FittingRoomDS.FittingOnDataTable fittingOnDT = GetFittingOn(customerGuid, machineGuid, marketID);

			//find add remove record
			FittingRoomDS.FittingOnRow row = fittingOnDT.FindByCustomerGuidMachineGuidModelStyleIDColorID(customerGuid, machineGuid, model, styleID, colorID);
			if (row == null)//add
			{
				//处理品类重复与最大件数问题
				#region category and place control
				ProductDS.StyleAttributeDataTable dt= ProductManager.Instance.GetDSStyleAttribute(styleID, marketID, langID).StyleAttribute;

				string category=string.Empty;
				short place = 0;
				// With no attribute row, category stays empty and place stays 0, which falls to
				// the default cap of 9.
				if (dt != null && dt.Rows.Count > 0)
				{
					ProductDS.StyleAttributeRow styleAttribRow = (ProductDS.StyleAttributeRow)dt.Rows[0];
					category = styleAttribRow.Category;
					place = styleAttribRow.Place;
				}

				int catmax=9;
				
				// Example: place 20 selects topmax, so catmax becomes 3; places outside 10–50 keep
				// 9.
				switch (place)
				{
					case 10:
						catmax = outmax;
						break;
					case 20:
						catmax = topmax;
						break;
					case 30:
						catmax = bottommax;
						break;
					case 40:
						catmax = accmax;
						break;
					case 50:
						catmax = shoemax;
						break;
				}

				// Sorted by CreateDate ascending, so onrows[0] is the oldest row of that place on
				// this model; model quotes are escaped, and place is numeric.
				FittingRoomDS.FittingOnRow[] onrows = (FittingRoomDS.FittingOnRow[])fittingOnDT.Select("Model = '" + EscapeFilterValue(model) + "' and Place='"+place+"'", "CreateDate ");
				int catcunt = onrows.Length;
				// At most one row is replaced for category: the oldest row whose style has the
				// same category is deleted, then the loop stops.
				foreach (FittingRoomDS.FittingOnRow onrow in onrows)
				{
					ProductDS.StyleAttributeDataTable catdt = ProductManager.Instance.GetDSStyleAttribute(onrow.StyleID, marketID, langID).StyleAttribute;

	
					if (catdt != null && catdt.Rows.Count > 0)
					{
						ProductDS.StyleAttributeRow catrow = (ProductDS.StyleAttributeRow)catdt.Rows[0];
						if (catrow.Category.Equals(category))
						{
							onrow.Delete();
							catcunt--;
							break;
						}
					}
				}

				// Example: place 20 (cap 3) with three rows on and none of the same category gives
				// catcunt 3; since 3+1 > 3, the oldest row is deleted so three remain after the
				// add. If one same-category row was removed, catcunt is 2, and 2+1 > 3 is false.
				if ((catcunt + 1) > catmax)
				{
					onrows[0].Delete();
				}
				#endregion

				row = fittingOnDT.NewFittingOnRow();
				row.CustomerGuid = customerGuid;
				row.MachineGuid = machineGuid;
				row.StyleID = styleID;
				row.ColorID = colorID;
				row.Model = model;
				// Place is stored on the row so the Select above can group rows by place on later
				// adds.
				row.Place = place;
				row.CreateDate = DateTime.Now;
				fittingOnDT.AddFittingOnRow(row);
				FittingRoomDSTableAdapters.FittingOnTableAdapter adapter = new FittingRoomDSTableAdapters.FittingOnTableAdapter();
				try
				{
					adapter.Update(fittingOnDT);
				}
				finally
				{
					//缓存中的表已改, 保存失败时也要清掉
					RemoveObjAllFromCache(ClassKey + ".GetFittingOn__" + customerGuid.ToString() + "__" + machineGuid.ToString());
				}
			}
			else//remove
			{
				// Remove branch: the row is marked deleted and the adapter's Update sends the
				// delete.
				row.Delete();

				FittingRoomDSTableAdapters.FittingOnTableAdapter adapter = new FittingRoomDSTableAdapters.FittingOnTableAdapter();
				adapter.Update(fittingOnDT);
				// This key is the one the three-argument GetFittingOn uses, and also the leading
				// part of every per-model key built by the four-argument overload.
				RemoveObjAllFromCache(ClassKey + ".GetFittingOn__" + customerGuid.ToString() + "__" + machineGuid.ToString());
			}
		}

		/// <summary>
		/// An empty Place gives an empty filter, and Select("") returns all rows, so every
		/// fitting-on row for the customer and machine is removed. With no matching rows nothing is
		/// saved and the cache is left alone.
		/// </summary>
		public void RemoveAllFittingOn(Guid customerGuid, Guid machineGuid,string Place,string marketID)
		{
			//get from cache
			FittingRoomDS.FittingOnDataTable fittingOnDT = GetFittingOn(customerGuid, machineGuid,marketID);

			string strFilter = string.Empty;
			if (!Place.Equals(string.Empty))
				strFilter = "Place='" + EscapeFilterValue(Place) + "'";

			//find add remove record
			FittingRoomDS.FittingOnRow[] rows = (FittingRoomDS.FittingOnRow[]) fittingOnDT.Select(strFilter);
			if (rows.Length != 0)
			{
				foreach (FittingRoomDS.FittingOnRow row in rows)
				{
					row.Delete();
				}

				FittingRoomDSTableAdapters.FittingOnTableAdapter adapter = new FittingRoomDSTableAdapters.FittingOnTableAdapter();
				adapter.Update(fittingOnDT);
				RemoveObjAllFromCache(ClassKey + ".GetFittingOn__" + customerGuid.ToString() + "__" + machineGuid.ToString());
			}
		}

		/// <summary>
		/// Like the remove branch of AddFittingOn, but does nothing when the exact row is absent,
		/// so it never adds.
		/// </summary>
		public void RemoveFittingOn(Guid customerGuid, Guid machineGuid, string model
			, string styleID, string colorID,string marketID)
		{
			//get from cache
			FittingRoomDS.FittingOnDataTable fittingOnDT =GetFittingOn(customerGuid, machineGuid,marketID);

			//find add remove record
			FittingRoomDS.FittingOnRow row = fittingOnDT.FindByCustomerGuidMachineGuidModelStyleIDColorID(customerGuid, machineGuid, model, styleID, colorID);
			if (row != null)
			{
				row.Delete();

				FittingRoomDSTableAdapters.FittingOnTableAdapter adapter = new FittingRoomDSTableAdapters.FittingOnTableAdapter();
				adapter.Update(fittingOnDT);
				RemoveObjAllFromCache(ClassKey + ".GetFittingOn__" + customerGuid.ToString() + "__" + machineGuid.ToString());
			}
		}

		/// <summary>
		/// Runs backwards because deleting a row that was added and not yet saved removes it from
		/// the table, which shifts later indices. Update and cache removal run even when no row
		/// matched.
		/// </summary>
		public void ResetFittingOn(Guid customerGuid, Guid machineGuid, string model,string marketID)
		{
			//get from cache
			FittingRoomDS.FittingOnDataTable fittingOnDT = GetFittingOn(customerGuid, machineGuid,marketID);

			//find add remove record
			for (int i = fittingOnDT.Count - 1; i >= 0; i--)
			{
				if (fittingOnDT[i].Model == model)
				{
					fittingOnDT[i].Delete();
				}
			}

			FittingRoomDSTableAdapters.FittingOnTableAdapter adapter = new FittingRoomDSTableAdapters.FittingOnTableAdapter();
			adapter.Update(fittingOnDT);
			RemoveObjAllFromCache(ClassKey + ".GetFittingOn__" + customerGuid.ToString() + "__" + machineGuid.ToString());
		}

		/// <summary>
		/// The key omits marketID, so whichever market first loads the table is what later calls
		/// get until the key is removed.
		/// </summary>
		public FittingRoomDS.FittingOnDataTable GetFittingOn(Guid customerGuid, Guid machineGuid,string marketID)
		{
			string k = ClassKey + ".GetFittingOn__" + customerGuid.ToString() + "__" + machineGuid.ToString();
			FittingRoomDS.FittingOnDataTable dt = (FittingRoomDS.FittingOnDataTable)LoadObjFromCache(k);
			if (dt == null)
			{
				FittingRoomDSTableAdapters.FittingOnTableAdapter ad = new FittingRoomDSTableAdapters.FittingOnTableAdapter();
				dt = ad.GetDataCustomerGuidAndMachineGuidAndMarket(customerGuid, machineGuid,marketID);
				SaveObjToCache(k, dt);
			}
			return dt;
		}

		/// <summary>
		/// Builds a per-model table by ImportRow copies from the full table and caches it under a
		/// key ending in the model. It does not follow later changes to the full table until its
		/// own key is removed.
		/// </summary>
		public FittingRoomDS.FittingOnDataTable GetFittingOn(Guid customerGuid, Guid machineGuid, string model,string marketID)
		{
			string k = ClassKey + ".GetFittingOn__" + customerGuid.ToString() + "__" + machineGuid.ToString() + "__" + model;
			FittingRoomDS.FittingOnDataTable dt = (FittingRoomDS.FittingOnDataTable)LoadObjFromCache(k);
			if (dt == null)
			{
				dt = new FittingRoomDS.FittingOnDataTable();
				FittingRoomDS.FittingOnDataTable fotempDT = GetFittingOn(customerGuid, machineGuid, marketID);
				foreach (FittingRoomDS.FittingOnRow row in fotempDT)
				{
					if (row.Model == model)
					{
						dt.ImportRow(row);
					}
				}
				SaveObjToCache(k, dt);
			}
			return dt;
		}

		/// <summary>
		/// Doubles single quotes for DataTable.Select literals, e.g. O'Neil becomes O''Neil; null
		/// is returned unchanged.
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			if (value == null)
				return value;
			return value.Replace("'", "''");
		}
		#endregion

		#region

		/// <summary>
		/// Caps per place used by AddFittingOn's switch: 10→2, 20→3, 30→1, 40→3, 50→1.
		/// </summary>
		private const int outmax = 2;
		private const int topmax = 3;
		private const int bottommax = 1;
		private const int accmax = 3;
		private const int shoemax = 1; 
		#endregion
	}
}
