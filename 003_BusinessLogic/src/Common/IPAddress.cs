/*
 * Maps an IPv4 address to a CityID by packing it into one number and finding the IPCity range that
 * contains it.
 */
using System;
using System.Net.Sockets;
using Tiger.Common;

namespace Tiger.EShop.Entity.Common
{
    /// <summary>
    /// IP 地址所在的城市 (表 IPCity 的地址段)
    /// </summary>
    public class IPAddress
    {
        /// <summary>IPv4 地址所在城市的 CityID; 地址无效或不在任何地址段内时为 0</summary>
        public int GetCityID(string ipAddress)
        {
            System.Net.IPAddress ip;
            if (string.IsNullOrEmpty(ipAddress) || !System.Net.IPAddress.TryParse(ipAddress.Trim(), out ip) || ip.AddressFamily != AddressFamily.InterNetwork)
                return 0;
            byte[] b = ip.GetAddressBytes();
            long value = ((long)b[0] << 24) + (b[1] << 16) + (b[2] << 8) + b[3];
            // If ranges overlap, the one with the highest FromValue wins.
            object cityID = DBClient.GetScalar("SELECT CityID FROM IPCity WHERE FromValue <= " + value + " AND ToValue >= " + value + " ORDER BY FromValue DESC LIMIT 1");
            return cityID == null ? 0 : Convert.ToInt32(cityID);
        }
    }
}
