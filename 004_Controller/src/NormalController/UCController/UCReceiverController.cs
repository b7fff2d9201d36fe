/*
 * Exposes one receiver's name, contact details and address to a user control and writes edits
 * back. Init must be called first with the receiver's GUID. Receiver, Address and Contact then
 * each load once on first read; Address and Contact follow the AddressGUID and ContactGUID of the
 * first receiver row, so reading either one also loads the receiver. The scalar properties read
 * only the first row of each dataset and fall back to empty strings, -1 or fixed defaults when it
 * is absent. Country, province, city and district lookups use the full geography dataset from
 * AddressLogicManager. The long Save edits the cached datasets in place, saves them and clears the
 * receiver's cache entries.
 */
using System;
using System.Collections.Generic;
using System.Data;


using Tiger.EShop.Entity;
using Tiger.EShop.BusinessLogic;
using Tiger.UIDLogin;
using Tiger.EShop.Controller.NormalController.ServiceController;
using Tiger.Common;

namespace Tiger.EShop.Controller.NormalController.UCController
{
    public class UCReceiverController : BaseNormalController
    {
        /// <summary>
        /// Set only by Init; until then every dataset getter throws.
        /// </summary>
        private bool _isInit = false;
        /// <summary>
        /// Key for the receiver load, for new receiver rows and for the order update in
        /// Save(orderID, remark).
        /// </summary>
        private Guid _receiverGUID;

        /// <summary>
        /// These caches are filled on first access and never reset. One instance therefore keeps
        /// serving the data from its first read, plus whatever Save changed in place.
        /// </summary>
        private ReceiverDS _receiver = null;
        private AddressDS _address = null;
        private ContactDS _contact = null;

        /// <summary>
        /// Stores the GUID and sets the flag but clears no cache. If a property was already read,
        /// calling Init again with another GUID still returns the earlier receiver's data.
        /// </summary>
        public void Init(Guid receiverGUID)
        {
            _receiverGUID = receiverGUID;

            _isInit = true;
        }

        /// <summary>
        /// Each get builds a new controller from this one's market, language, customer and
        /// promotion code; nothing is cached.
        /// </summary>
        public SCConfigurationController ConfigController
        {
            get
            {
                return NormalControllerFactory<SCConfigurationController>.CreateController(CurrentMarketID, CurrentLanguage, CustomerGuid, PromotionCode);
            }
        }

        public ReceiverDS Receiver
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                if (_receiver == null)
                {
                    // Fetched only once. Later gets return this same instance, which the long Save
                    // edits directly before saving it.
                    _receiver = ReceiverManager.Instance.GetDSByReceiver(_receiverGUID);
                }
                return _receiver;
            }
        }

        public AddressDS Address
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }
                if (_address == null)
                {
                    // With no receiver row the lookup key is Guid.Empty. A null result becomes an
                    // empty AddressDS, so callers can test Address.Address.Count without checking
                    // for null.
                    Guid addressID = (Receiver.Receiver.Count > 0) ? Receiver.Receiver[0].AddressGUID : Guid.Empty;
                    _address = AddressLogicManager.Instance.GetAddressDSByAddressGUID(addressID);
                    if (_address == null) _address = new AddressDS();
                }
                return _address;
            }
        }

        public ContactDS Contact
        {
            get
            {
                if (!_isInit)
                {
                    throw new Exception("The controller is not initialized");
                }

                if (_contact == null)
                {
                    // Reading Receiver first guarantees _receiver is loaded before its first row
                    // is used here.
                    Guid contactID = (Receiver.Receiver.Count > 0) ? _receiver.Receiver[0].ContactGUID : Guid.Empty;
                    _contact = ContactLogicManager.Instance.GetContactDSByContactGUID(contactID);
                    // As with Address, a null result becomes an empty dataset so the Count checks
                    // below never meet null.
                    if (_contact == null) _contact = new ContactDS();
                }

                return _contact;
            }
        }

        #region Receiver
        public string FirstNameofReceiver
        {
            get
            {
                // Every receiver property reads only row 0 and gives a fallback when there is no
                // row.
                return (Receiver.Receiver.Count > 0) ? Receiver.Receiver[0].FirstName : string.Empty;
            }
        }

        public string MiddleNameofReceiver
        {
            get
            {
                return (Receiver.Receiver.Count > 0) ? Receiver.Receiver[0].MiddleName : string.Empty;
            }
        }

        public string LastNameofReceiver
        {
            get
            {
                return (Receiver.Receiver.Count > 0) ? Receiver.Receiver[0].LastName : string.Empty;
            }
        }

        public string ReceiverLocationType
        {
            get
            {
                // Without a receiver row the type defaults to "A". The list controller shows null
                // and "H" as one label and any other value as another.
                return (Receiver.Receiver.Count > 0) ? Receiver.Receiver[0].ReceiverLocationType : "A";
            }
        }

        public int BestPostTime
        {
            get
            {
                // Converts only when the stored text passes SystemFunction.IsNumeric; otherwise it
                // returns 7. For example "12" gives 12, while "abc" or a missing row gives 7.
                return (Receiver.Receiver.Count > 0 && SystemFunction.IsNumeric(Receiver.Receiver[0].BestPostTime)) ? Convert.ToInt32(Receiver.Receiver[0].BestPostTime) : 7;
            }
        }

        public string Remark
        {
            get
            {
                return (Receiver.Receiver.Count > 0) ? Receiver.Receiver[0].Remark : string.Empty;
            }
        }
        #endregion

        #region Contact
        public string TelCountry
        {
            get
            {
                // Contact properties read row 0 of the contact dataset and return an empty string
                // when there is none.
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].PrimaryTelephoneCountryPerfix : string.Empty;
            }
        }
        public string TelAreaPerfix
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].PrimaryTelephoneAreaPerfix : string.Empty;
            }
        }
        public string Tel
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].PrimaryTelephone : string.Empty;
            }
        }
        public string TelCounry2
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].SecondaryTelephoneCountryPerfix : string.Empty;
            }
        }
        public string TelAreaPerfix2
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].SecondaryTelephoneAreaPerfix : string.Empty;
            }
        }
        public string Tel2
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].SecondaryTelephone : string.Empty;
            }
        }

        public string Mobile
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].Mobile : string.Empty;
            }
        }
        public string MobileArea
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].MobileAreaPerfix : string.Empty;
            }
        }
        public string MobileCountry
        {
            get
            {
                return (Contact.Contact.Count > 0) ? Contact.Contact[0].MobileCountryPerfix : string.Empty;
            }
        }
        #endregion

        #region Address
        public string PostCode
        {
            get
            {
                // Address properties read row 0 of the receiver's own address dataset.
                return (Address.Address.Count > 0) ? Address.Address[0].PostCode : string.Empty;
            }
        }
        public string AddressDetail
        {
            get
            {
                return (Address.Address.Count > 0) ? Address.Address[0].DetailAddress : string.Empty;
            }
        }
        public string SelectCountryID
        {
            get
            {
                // First checks that the address's city → province → country links are all present
                // in the loaded address dataset. If a link is missing, it falls back to the full
                // geography dataset, but only when CityID is set and is neither 0 nor -1. For
                // example, CityID 0 with no CityRow gives an empty string.
                if (Address.Address.Count <= 0) return string.Empty;
                else if (Address.Address[0].IsCityIDNull() || Address.Address[0].CityRow == null || Address.Address[0].CityRow.IsProvinceIDNull() || Address.Address[0].CityRow.ProvinceRow == null || Address.Address[0].CityRow.ProvinceRow.IsCountryIDNull())
                {
                    if (!Address.Address[0].IsCityIDNull() && Address.Address[0].CityID != 0 && Address.Address[0].CityID != -1)
                    {
                        AddressDS ds = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
                        return ds.City.FindByCityID(Address.Address[0].CityID).ProvinceRow.CountryID;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    // Reached only when every link checked above exists in the address dataset
                    // itself.
                    return Address.Address[0].CityRow.ProvinceRow.CountryRow.CountryID;
                }

            }
        }
        /// <summary>
        /// Same branch structure as SelectCountryID, but returns the country's LocalName instead of
        /// its ID.
        /// </summary>
        public string SelCountryValue
        {
            get
            {
                if (Address.Address.Count <= 0) return string.Empty;
                else if (Address.Address[0].IsCityIDNull() || Address.Address[0].CityRow == null || Address.Address[0].CityRow.IsProvinceIDNull() || Address.Address[0].CityRow.ProvinceRow == null || Address.Address[0].CityRow.ProvinceRow.IsCountryIDNull())
                {
                    if (!Address.Address[0].IsCityIDNull() && Address.Address[0].CityID != 0 && Address.Address[0].CityID != -1)
                    {
                        AddressDS ds = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
                        return ds.City.FindByCityID(Address.Address[0].CityID).ProvinceRow.CountryRow.LocalName;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return Address.Address[0].CityRow.ProvinceRow.CountryRow.LocalName;
                }

            }
        }
        /// <summary>
        /// Returns -1 rather than an empty string when there is no address or usable city. The
        /// guard here stops at the province link because the country is not needed.
        /// </summary>
        public int SelectProvinceID
        {
            get
            {
                if (Address.Address.Count <= 0) return -1;
                else if (Address.Address[0].IsCityIDNull() || Address.Address[0].CityRow == null || Address.Address[0].CityRow.IsProvinceIDNull())
                {
                    if (!Address.Address[0].IsCityIDNull() && Address.Address[0].CityID != 0 && Address.Address[0].CityID != -1)
                    {
                        AddressDS ds = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
                        return ds.City.FindByCityID(Address.Address[0].CityID).ProvinceID;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return Address.Address[0].CityRow.ProvinceID;
                }

            }
        }
        /// <summary>
        /// Follows SelectProvinceID's branches and returns the province's LocalName.
        /// </summary>
        public string SelProvinceValue
        {
            get
            {
                if (Address.Address.Count <= 0) return string.Empty;
                else if (Address.Address[0].IsCityIDNull() || Address.Address[0].CityRow == null || Address.Address[0].CityRow.IsProvinceIDNull())
                {
                    if (!Address.Address[0].IsCityIDNull() && Address.Address[0].CityID != 0 && Address.Address[0].CityID != -1)
                    {
                        AddressDS ds = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
                        return ds.City.FindByCityID(Address.Address[0].CityID).ProvinceRow.LocalName;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return Address.Address[0].CityRow.ProvinceRow.LocalName;
                }

            }
        }
        /// <summary>
        /// Reads CityID directly with no lookup. A stored 0 comes back as 0, whereas SelCityValue
        /// treats 0 and -1 as "no city" and returns an empty string.
        /// </summary>
        public int SelectCityID
        {
            get
            {
                if (Address.Address.Count <= 0) return -1;
                if (Address.Address[0].IsCityIDNull()) return -1;
                return Address.Address[0].CityID;
            }
        }
        /// <summary>
        /// Always resolves the name through the full geography dataset, even when the address
        /// dataset holds a CityRow.
        /// </summary>
        public string SelCityValue
        {
            get
            {
                if (Address.Address.Count <= 0) return string.Empty;
                else if (!Address.Address[0].IsCityIDNull() && Address.Address[0].CityID != 0 && Address.Address[0].CityID != -1)
                {
                    AddressDS ds = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
                    return ds.City.FindByCityID(Address.Address[0].CityID).LocalName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Reads the District table of the receiver's address dataset directly and takes its first
        /// row; -1 when that table is empty.
        /// </summary>
        public int SelDistrictID
        {
            get
            {
                if (Address.District.Count <= 0) return -1;
                else
                    return Address.District[0].DistrictID;
            }
        }

        public string SelDistrictValue
        {
            get
            {
                if (Address.District.Count <= 0) return string.Empty;
                else if (Address.District[0].IsLocalNameNull()) return string.Empty;
                else
                    return Address.District[0].LocalName;
            }
        }

        /// <summary>
        /// cityID goes into the filter unquoted, so it must be numeric text. For example "101"
        /// gives "CityID=101". Rows come back ordered by the Sequence column.
        /// </summary>
        public AddressDS.DistrictRow[] GetDistricts(string cityID)
        {
            AddressDS.DistrictDataTable dtBusiness = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().District;

            AddressDS.DistrictRow[] rows = (AddressDS.DistrictRow[])dtBusiness.Select("CityID=" + cityID, "Sequence");
            return rows;
        }

        /// <summary>
        /// Returns whatever FindByCityID gives for the key, which is null when the city is not in
        /// the geography dataset.
        /// </summary>
        public AddressDS.CityRow GetCity(int cityID)
        {
            return AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().City.FindByCityID(cityID);
        }

        /// <summary>
        /// Keeps only those cities in the province that have at least one district, unless none do,
        /// in which case all of them are returned. For example, cities A (two districts) and B
        /// (none) give [A]; if both have none, you get [A, B]. Each city runs a separate district
        /// select.
        /// </summary>
        public AddressDS.CityRow[] GetCities(string provinceID)
        {
            AddressDS.CityDataTable dtCity = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().City;

            // provID is quoted as a string literal and its quotes are escaped, unlike cityID in
            // GetDistricts.
            AddressDS.CityRow[] rows = (AddressDS.CityRow[])dtCity.Select("ProvinceID = '" + EscapeFilterValue(provinceID) + "'");

            List<AddressDS.CityRow> rowlst = new List<AddressDS.CityRow>();
            foreach (AddressDS.CityRow row in rows)
            {
                if (GetDistricts(row.CityID.ToString()).Length > 0) rowlst.Add(row);
            }

            if (rowlst.Count == 0) return rows;

            return rowlst.ToArray();
        }

        public AddressDS.ProvinceRow[] GetProvinces(string countryID)
        {
            AddressDS.ProvinceDataTable dtProvince = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().Province;
            // Matching is a string comparison on CountryID; no further filtering.
            AddressDS.ProvinceRow[] rows = (AddressDS.ProvinceRow[])dtProvince.Select("CountryID = '" + EscapeFilterValue(countryID) + "'");
            return rows;
        }

        /// <summary>
        /// Maps names to IDs through three chained lookups. provID is reset to "-1" on entry, but
        /// city and district are assigned only on an exact single match and otherwise keep the
        /// caller's values. provName and cityName must be non-null because Replace is called on
        /// them, and city must be non-null because its Length is read.
        /// </summary>
        public void GetCityandDistrict(string provName, string cityName, string districtName, ref string city, ref string district, ref string provID)
        {
            provID = "-1";

            AddressDS.ProvinceDataTable c = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().Province;

            // The province is searched only within the country whose ID equals CurrentMarketID,
            // after one suffix character is removed from provName. For example, provName "X省" is
            // matched as "X".
            AddressDS.ProvinceRow[] provRows = (AddressDS.ProvinceRow[])c.Select("CountryID='" + CurrentMarketID + "' and LocalName='" + EscapeFilterValue(provName.Replace("省", string.Empty)) + "'", string.Empty);
            // Only exactly one match counts. With zero or several matches provID stays "-1" and
            // the method returns before touching city or district.
            if (provRows.Length == 1)
            {
                provID = provRows[0].ProvinceID.ToString();
            }

            if (provID == "-1") return;

            AddressDS.CityDataTable dtCity = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().City;
            // provID is digits from ProvinceID, so it needs no escaping. cityName likewise has one
            // suffix character removed before matching.
            AddressDS.CityRow[] rows = (AddressDS.CityRow[])dtCity.Select("ProvinceID = '" + provID + "' and LocalName='" + EscapeFilterValue(cityName.Replace("市", string.Empty)) + "'", string.Empty);
            if (rows.Length == 1)
            {
                city = rows[0].CityID.ToString();
            }

            // city may still hold the caller's incoming value when no single city matched, so
            // districts are then searched under that value. The district name is matched as given,
            // with no suffix stripped.
            if (city.Length > 0)
            {
                AddressDS.DistrictDataTable dtDistrict = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().District;
                AddressDS.DistrictRow[] districtRows = (AddressDS.DistrictRow[])dtDistrict.Select("CityID='" + EscapeFilterValue(city) + "' and LocalName='" + EscapeFilterValue(districtName) + "'", string.Empty);
                if (districtRows.Length == 1)
                    district = districtRows[0].DistrictID.ToString();

            }
        }

        /// <summary>
        /// Doubles single quotes for DataTable.Select string literals; for example "O'Neil" becomes
        /// "O''Neil". A null value stays null, which string concatenation turns into nothing.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// Shipping countries are looked up by the current brand and market, not by the receiver.
        /// </summary>
        public ReceiverDS.EshopShippingCountryDataTable GetCountry()
        {
            return ReceiverManager.Instance.GetDSByEshopShippingMarket(CurrentBrandID,CurrentMarketID).EshopShippingCountry;
        }

        /// <summary>
        /// Sets this receiver as both goods and bill receiver on the order, saves the order, then
        /// sets the remark on a freshly loaded receiver dataset rather than the cached one. It does
        /// not check _isInit; without Init, _receiverGUID is Guid.Empty. If the order has no
        /// header, nothing is saved at all.
        /// </summary>
        public void Save(string orderID, string remark)
        {
            OrderDS dsOrder = OrderManager.Instance.GetDSOrder(orderID, CustomerGuid, PromotionCode);
            if (dsOrder.OrderHeader != null && dsOrder.OrderHeader.Count > 0)
            {
                dsOrder.OrderHeader[0].GoodsReceiverGUID = _receiverGUID;
                dsOrder.OrderHeader[0].BillReceiverGUID = _receiverGUID;
                OrderManager.Instance.UpdateOrderInformation(dsOrder, CurrentMarketID);

                ReceiverDS dsReceiver = ReceiverManager.Instance.GetDSByReceiver(_receiverGUID);
                if (dsReceiver.Receiver != null && dsReceiver.Receiver.Count > 0)
                {
                    dsReceiver.Receiver[0].Remark = remark;
                    ReceiverManager.Instance.SaveReceiver(dsReceiver);
                }
            }
        }

        public void Save(string firstName, string midName, string lastName, string receiverLocationType, string bestPostTime, string remark, string telCountry, string telArea, string tel, string tel2Country, string tel2Area, string tel2, string mobiCountry, string mobiArea, string mobi, string countryID, string postCode, string cityID, string districtID, string addressDetail)
        {
            Guid receiverguid = Guid.Empty;
            
            // Updates row 0 in place, or adds a new row keyed by _receiverGUID. In both cases
            // ContactGUID and AddressGUID end up non-empty, so the address and contact rows made
            // below share these keys.
            if (Receiver.Receiver.Count > 0)
            {
                Receiver.Receiver[0].FirstName = firstName;
                Receiver.Receiver[0].MiddleName = midName;
                Receiver.Receiver[0].LastName = lastName;
                Receiver.Receiver[0].ReceiverLocationType = receiverLocationType;
                Receiver.Receiver[0].BestPostTime = bestPostTime;
                Receiver.Receiver[0].Remark = remark;

                if (Receiver.Receiver[0].ContactGUID == Guid.Empty)
                {
                    Receiver.Receiver[0].ContactGUID = Guid.NewGuid();
                }

                if (Receiver.Receiver[0].AddressGUID == Guid.Empty)
                {
                    Receiver.Receiver[0].AddressGUID = Guid.NewGuid();
                }
            }
            else
            {
                ReceiverDS.ReceiverRow rr = Receiver.Receiver.NewReceiverRow();
                rr.ReceiverGUID = _receiverGUID;
                rr.FirstName = firstName;
                rr.MiddleName = midName;
                rr.LastName = lastName;
                rr.ReceiverLocationType = receiverLocationType;
                rr.BestPostTime = bestPostTime;
                rr.Remark = remark;
                rr.ContactGUID = Guid.NewGuid();
                rr.AddressGUID = Guid.NewGuid();

                Receiver.Receiver.AddReceiverRow(rr);
            }
            // Captured for the cache removal at the end.
            receiverguid = Receiver.Receiver[0].ReceiverGUID;

            //Save address
            if (Address.Address.Count > 0)
            {
                // If Address is first read at this point, it is loaded using the AddressGUID just
                // set above. cityID must parse as an int; "-1" means keep the existing city or
                // leave a new row's city unset. For example "310" stores 310.
                if (int.Parse(cityID) != -1) Address.Address[0].CityID = int.Parse(cityID);
                Address.Address[0].PostCode = postCode;
                Address.Address[0].DetailAddress = addressDetail;
            }
            else
            {
                AddressDS.AddressRow ar = Address.Address.NewAddressRow();
                // The new address row takes the receiver's AddressGUID, linking the two when they
                // are saved.
                ar.AddressID = Receiver.Receiver[0].AddressGUID;
                if (int.Parse(cityID) != -1) ar.CityID = int.Parse(cityID);
                ar.PostCode = postCode;
                ar.DetailAddress = addressDetail;
                Address.Address.AddAddressRow(ar);
            }
            // The district link is written only when districtID is non-empty, so an empty value
            // keeps any existing link. districtID must parse as an int.
            if (districtID != null && districtID != string.Empty)
            {
                if (Address.AddressDistrict.Count > 0)
                {
                    Address.AddressDistrict[0].DistrictID = int.Parse(districtID);
                }
                else
                {
                    AddressDS.AddressDistrictRow adr = Address.AddressDistrict.NewAddressDistrictRow();
                    adr.AddressID = Receiver.Receiver[0].AddressGUID;
                    adr.DistrictID = int.Parse(districtID);
                    Address.AddressDistrict.AddAddressDistrictRow(adr);
                }
            }
            //Save contact
            AddressDS.CountryRow countryRow = AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities().Country.FindByCountryID(countryID);
            string countryPerfix = string.Empty;
            if (countryRow != null)
                countryPerfix = countryRow.TelephonePerfix;

            // Updates contact row 0, or creates one under the receiver's ContactGUID. New rows get
            // empty EmailAddress and IM values.
            if (Contact.Contact.Count > 0)
            {
                Contact.Contact[0].MobileCountryPerfix = mobiCountry;
                Contact.Contact[0].MobileAreaPerfix = mobiArea;
                Contact.Contact[0].Mobile = mobi;

                Contact.Contact[0].PrimaryTelephoneCountryPerfix = telCountry;
                Contact.Contact[0].PrimaryTelephoneAreaPerfix = telArea;
                Contact.Contact[0].PrimaryTelephone = tel;

                Contact.Contact[0].SecondaryTelephoneCountryPerfix = tel2Country;
                Contact.Contact[0].SecondaryTelephoneAreaPerfix = tel2Area;
                Contact.Contact[0].SecondaryTelephone = tel2;
            }
            else
            {
                ContactDS.ContactRow crow = Contact.Contact.NewContactRow();
                crow.ContactGUID = Receiver.Receiver[0].ContactGUID;
                crow.MobileCountryPerfix = mobiCountry;
                crow.MobileAreaPerfix = mobiArea;
                crow.Mobile = mobi;
                crow.PrimaryTelephoneCountryPerfix = telCountry;
                crow.PrimaryTelephoneAreaPerfix = telArea;
                crow.PrimaryTelephone = tel;
                crow.SecondaryTelephoneCountryPerfix = tel2Country;
                crow.SecondaryTelephoneAreaPerfix = tel2Area;
                crow.SecondaryTelephone = tel2;
                crow.EmailAddress = string.Empty;
                crow.IM = string.Empty;

                Contact.Contact.AddContactRow(crow);
            }
            
            // Saves address, then contact, then receiver, using the controller's cached datasets.
            // The properties therefore show the saved values afterwards without reloading. The
            // cache is then cleared under the receiver GUID's string form.
            AddressLogicManager.Instance.SaveAddressDS(Address);
            ContactLogicManager.Instance.SaveContactDS(Contact);
            ReceiverManager.Instance.SaveReceiver(Receiver);
            Cache.RemoveObjAllFromCache(receiverguid.ToString());
        }

        /// <summary>
        /// Splits at the first dash: "021-5550100" gives area "021" and tel "5550100". Without a
        /// dash, tel receives the whole string and areaPerfix is left as passed in. orgString must
        /// be non-null.
        /// </summary>
        private void ParseTelephone(string orgString, ref string areaPerfix, ref string tel)
        {
            if (orgString.Contains("-"))
            {
                int idxl = orgString.IndexOf("-");
                areaPerfix = orgString.Substring(0, idxl);
                tel = orgString.Substring(idxl + 1, orgString.Length - idxl - 1);
            }
            else
            {
                tel = orgString;
            }
        }

        public AddressDS EntireCountriesProvincesAndCities
        {
            get
            {
                // Each get asks the manager again; nothing is held by this controller.
                return AddressLogicManager.Instance.GetDSEntireCountriesProvincesAndCities();
            }
        }

        /// <summary>
        /// Sorts the given customer's orders in the current market by CreateDateTime, newest first.
        /// It returns the newest order's GoodsReceiverGUID, or Guid.Empty if there are no orders.
        /// It uses the parameter, not CustomerGuid.
        /// </summary>
        public Guid GetLastReceiverGUID(Guid customerGUID)
        {
            OrderDS orderDS = OrderManager.Instance.GetDSOrders(customerGUID, CurrentMarketID);
            OrderDS.OrderHeaderRow[] headerList = (OrderDS.OrderHeaderRow[])orderDS.OrderHeader.Select("", "CreateDateTime desc");
            if (headerList.Length > 0)
            {
                return headerList[0].GoodsReceiverGUID;
            }
            else
            {
                return Guid.Empty;
            }
        }

        public Guid ReplicateReceiverGUID(Guid sourceGuid)
        {
            // Returns the GUID produced by ReceiverManager.ReplicateReceiverID for sourceGuid.
            return ReceiverManager.Instance.ReplicateReceiverID(sourceGuid);
        }

    }
}
