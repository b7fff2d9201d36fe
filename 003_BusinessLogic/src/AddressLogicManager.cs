using System;
using System.Collections.Generic;
using System.Data;
using Tiger.EShop.Entity;
using Tiger.EShop.Entity.AddressDSTableAdapters;

namespace Tiger.EShop.BusinessLogic
{
    /// <summary>
    /// 地址管理: 国家、省、市、区, 会员和收件人的地址
    /// </summary>
    public class AddressLogicManager : BusinessLogicManager
    {
        private static AddressLogicManager instance = null;
        private static readonly object padlock = new object();
        private static string _classid = "AddressLogicManager";

        /// <summary>
        /// AddressLogicManager的实例
        /// </summary>
        public static AddressLogicManager Instance
        {
            get
            {
                // The lock is taken on every read, so exactly one instance is created per process.
                lock (padlock)
                {
                    if (instance == null)
                        instance = new AddressLogicManager();
                    return instance;
                }
            }
        }

        protected override string ClassKey
        {
            get { return base.ClassKey + '.' + _classid; }
        }

        private string CustomerKey(Guid customerGuid)
        {
            return ClassKey + ".Customer." + customerGuid.ToString();
        }

        /// <summary>
        /// 所有的国家、省、市和区 (缓存)
        /// </summary>
        public AddressDS GetDSEntireCountriesProvincesAndCities()
        {
            // One cached DataSet of the whole geography is shared by all callers; changes to it
            // are seen by everyone.
            string k = ClassKey + ".Entire";
            AddressDS ds = (AddressDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new AddressDS();
                new CountryTableAdapter().Fill(ds.Country);
                new ProvinceTableAdapter().Fill(ds.Province);
                new CityTableAdapter().Fill(ds.City);
                new DistrictTableAdapter().Fill(ds.District);
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 有店铺的市 (缓存)
        /// </summary>
        public AddressDS.ShopCityDataTable GetDTShopCity()
        {
            string k = ClassKey + ".ShopCity";
            AddressDS.ShopCityDataTable dt = (AddressDS.ShopCityDataTable)LoadObjFromCache(k);
            if (dt == null)
            {
                dt = new AddressDS.ShopCityDataTable();
                new ShopCityTableAdapter().Fill(dt);
                SaveObjToCache(k, dt);
            }
            return dt;
        }

        /// <summary>
        /// 市所在的省; 没有该市时为 0
        /// </summary>
        /// <param name="cityID">市ID</param>
        public int GetProvinceIDByCityID(int cityID)
        {
            AddressDS.CityRow city = GetDSEntireCountriesProvincesAndCities().City.FindByCityID(cityID);
            return (city == null || city.IsProvinceIDNull()) ? 0 : city.ProvinceID;
        }

        /// <summary>
        /// 某地址 (含其所在的区, 及其市、省、国家和市内的区, 以便按关系取用)
        /// </summary>
        /// <param name="addressGuid">地址ID</param>
        public AddressDS GetAddressDSByAddressGUID(Guid addressGuid)
        {
            AddressDS ds = new AddressDS();
            new AddressTableAdapter().FillByAddressID(ds.Address, addressGuid);
            new AddressDistrictTableAdapter().FillByAddressID(ds.AddressDistrict, addressGuid);
            // Runs after the fills because AttachPlaces works from the address and district rows
            // already loaded.
            AttachPlaces(ds);
            return ds;
        }

        /// <summary>
        /// 会员的所有地址: 档案上的地址及其收件人 (地址簿和订单上) 的地址, 含所在的区、市、省和国家 (按会员缓存, Refresh 清除)
        /// </summary>
        /// <param name="customerGuid">会员GUID</param>
        public AddressDS GetAddressDSByCustomerGuid(Guid customerGuid)
        {
            // Cached per customer. SaveAddressDS does not clear this entry; call Refresh after
            // saving.
            string k = CustomerKey(customerGuid);
            AddressDS ds = (AddressDS)LoadObjFromCache(k);
            if (ds == null)
            {
                ds = new AddressDS();
                new AddressTableAdapter().FillByCustomerGUID(ds.Address, customerGuid);
                new AddressDistrictTableAdapter().FillByCustomerGUID(ds.AddressDistrict, customerGuid);
                AttachPlaces(ds);
                SaveObjToCache(k, ds);
            }
            return ds;
        }

        /// <summary>
        /// 保存地址及其所在的区: 新的地址新增, 已有的地址 (包括以新行交来的已有地址) 修改
        /// </summary>
        /// <param name="ds">地址</param>
        public void SaveAddressDS(AddressDS ds)
        {
            if (ds == null)
                return;
            AddressTableAdapter addressAdapter = new AddressTableAdapter();
            AddressDistrictTableAdapter districtAdapter = new AddressDistrictTableAdapter();
            // Marking must happen before Update so that rows already in the database are sent as
            // updates by key instead of as inserts.
            MarkExistingRowsModified(ds.Address, r =>
            {
                AddressDS.AddressDataTable dt = new AddressDS.AddressDataTable();
                addressAdapter.FillByAddressID(dt, ((AddressDS.AddressRow)r).AddressID);
                return dt;
            });
            MarkExistingRowsModified(ds.AddressDistrict, r =>
            {
                AddressDS.AddressDistrictDataTable dt = new AddressDS.AddressDistrictDataTable();
                districtAdapter.FillByAddressID(dt, ((AddressDS.AddressDistrictRow)r).AddressID);
                return dt;
            });
            addressAdapter.Update(ds.Address);
            districtAdapter.Update(ds.AddressDistrict);
        }

        /// <summary>
        /// 清除会员的地址缓存
        /// </summary>
        /// <param name="customerGuid">会员GUID</param>
        public void Refresh(Guid customerGuid)
        {
            RemoveObjFromCache(CustomerKey(customerGuid));
        }

        /// <summary>
        /// 以新行交来、而数据库中已有的行改为对数据库中该行的修改, 以便按主键写回改了的列而不是重复插入
        /// </summary>
        /// <param name="table">要保存的表</param>
        /// <param name="read">按行的主键读出数据库中的该行 (没有时为空表)</param>
        internal static void MarkExistingRowsModified(DataTable table, Func<DataRow, DataTable> read)
        {
            foreach (DataRow row in table.Rows)
            {
                // Only rows added as new are checked; modified, deleted and unchanged rows go
                // through as they are.
                if (row.RowState != DataRowState.Added)
                    continue;
                DataTable stored = read(row);
                if (stored.Rows.Count == 0)
                    continue;
                object[] values = row.ItemArray;
                // Loading the stored values and accepting them makes the database row the original
                // version. Reapplying the caller's values then leaves the row Modified with the
                // stored values as its originals.
                row.ItemArray = stored.Rows[0].ItemArray;
                row.AcceptChanges();
                row.ItemArray = values;
            }
        }

        /// <summary>
        /// 把地址所在的市、省、国家和地址所在的区加入 ds
        /// </summary>
        private void AttachPlaces(AddressDS ds)
        {
            // Across all address rows, a district is imported at most once.
            HashSet<int> districts = new HashSet<int>();
            AddressDS entire = GetDSEntireCountriesProvincesAndCities();
            foreach (AddressDS.AddressRow address in ds.Address)
            {
                // A city already in ds is skipped, and its province and country came with it.
                if (address.IsCityIDNull() || ds.City.FindByCityID(address.CityID) != null)
                    continue;
                AddressDS.CityRow city = entire.City.FindByCityID(address.CityID);
                if (city == null)
                    continue;
                ds.City.ImportRow(city);
                AddressDS.ProvinceRow province = city.ProvinceRow;
                // The country is checked only when its province is first added; a province already
                // present brought its country along.
                if (province != null && ds.Province.FindByProvinceID(province.ProvinceID) == null)
                {
                    ds.Province.ImportRow(province);
                    if (province.CountryRow != null && ds.Country.FindByCountryID(province.CountryID) == null)
                        ds.Country.ImportRow(province.CountryRow);
                }
            }
            foreach (AddressDS.AddressDistrictRow row in ds.AddressDistrict)
            {
                // DistrictID is checked for null before it is read, because the typed getter
                // cannot return a null.
                if (row.IsNull("DistrictID") || districts.Contains(row.DistrictID))
                    continue;
                // The filter is built from an int, so no quoting is needed.
                foreach (AddressDS.DistrictRow district in entire.District.Select("DistrictID = " + row.DistrictID))
                {
                    if (districts.Add(district.DistrictID))
                        ds.District.ImportRow(district);
                }
            }
        }
    }
}
