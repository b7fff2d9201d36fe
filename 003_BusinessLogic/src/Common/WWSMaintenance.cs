using System;
using System.Data.SqlClient;
using System.Linq;
using Tiger.Common;

namespace Tiger.EShop.Entity.Common
{
    /// <summary>
    /// WWS 积分卡的维护: 凭门店的一张销售单开卡
    /// </summary>
    public class WWSMaintenance
    {
        private static object Scalar(string sql, params object[] values)
        {
            SqlParameter[] parameters = values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray();
            return DBClient.GetScalar(sql, parameters, DBClient.ConnectionString);
        }

        /// <summary>
        /// 凭销售单 (日期、门店、收银员、单据号) 开一张 WWS 卡, 卡号为 W + 日期 + 门店 + 单据号; 持卡人以生日登记, 手机为其关联号码 (1)
        /// </summary>
        /// <returns>0 成功; 1-5 输入不全 (生日 yyyyMMdd 或 SCCustomerController.Born 的 MMdd); 10 门店不存在; 12 单据不存在; 13 单据已开过卡; 30-32 手机号码错误; 40 密码为空; 50 手机已登记 (见 SCWWSController.EnrollWWSMember)</returns>
        public int AddWWSCard(DateTime transactionDate, string shop, string crid, int invoiceNumber, string mobile, string born, string password, ref string WWSCardNo)
        {
            // Null inputs become empty strings, so the length checks below return an error code
            // instead of throwing.
            shop = (shop ?? string.Empty).Trim();
            crid = (crid ?? string.Empty).Trim();
            mobile = (mobile ?? string.Empty).Trim();
            DateTime birthDay;
            if (shop.Length < 6) return 1;
            if (crid.Length < 6) return 2;
            // Checks the decimal digits of the number: 99 gives "99", which is 2 characters and
            // returns 3.
            if (invoiceNumber.ToString().Length < 3) return 3;
            if (mobile.Length < 7) return 4;
            // Accepts either a full yyyyMMdd or a bare MMdd; a null born returns 5.
            if (born == null || !DateTime.TryParseExact(born, new[] { "yyyyMMdd", "MMdd" }, null, System.Globalization.DateTimeStyles.None, out birthDay)) return 5;
            if (Scalar("SELECT 1 FROM ShopDS_Shop WHERE ShopID = @p0", shop) == null) return 10;

            // IFNULL turns a sale with no card into ''. A null result means no such sale (12), and
            // a non-empty one means a card is already linked (13).
            object card = Scalar("SELECT IFNULL(WWSCardID, '') FROM SalesTransaction WHERE DATE(TransactionDate) = @p0 AND Shop = @p1 AND Crid = @p2 AND Invoice = @p3",
                transactionDate.Date, shop, crid, invoiceNumber);
            if (card == null) return 12;
            if (card.ToString() != string.Empty) return 13;
            // The mobile checks run in this order: digits only, then the 13/15 prefix, then
            // length. A 10-digit "1391234567" passes the first two and fails with 32.
            if (!mobile.All(char.IsDigit)) return 30;
            if (!mobile.StartsWith("13") && !mobile.StartsWith("15")) return 31;
            if (mobile.Length != 11) return 32;
            if (string.IsNullOrEmpty(password)) return 40;
            if (Scalar("SELECT 1 FROM CustomerWWSCardLinks WHERE LinkType = 1 AND LinkNumber = @p0", mobile) != null) return 50;

            // The invoice is appended unpadded: shop S00001, invoice 123 gives W + yyMMdd +
            // "S00001123".
            string cardNo = "W" + transactionDate.ToString("yyMMdd") + shop + invoiceNumber;
            Guid holder = Guid.NewGuid();
            // All five writes run between START TRANSACTION and COMMIT. @p7 is the date part used
            // to find the sale, and WWSJoinDate (@p4) keeps the full transactionDate.
            Scalar("START TRANSACTION; " +
                "INSERT INTO Customer (CustomerGUID, BirthDay) VALUES (@p0, @p1); " +
                "INSERT INTO WWSCard (WWSCardNo, CustomerGUID, WWSJoinShop, WWSJoinDate) VALUES (@p2, @p0, @p3, @p4); " +
                "INSERT INTO Individuation (WWSCardNo, Password) VALUES (@p2, @p5); " +
                "INSERT INTO CustomerWWSCardLinks (WWSCardNo, LinkType, LinkNumber) VALUES (@p2, 1, @p6); " +
                "UPDATE SalesTransaction SET WWSCardID = @p2 WHERE DATE(TransactionDate) = @p7 AND Shop = @p3 AND Crid = @p8 AND Invoice = @p9; " +
                "COMMIT",
                holder, birthDay, cardNo, shop, transactionDate, password, mobile, transactionDate.Date, crid, invoiceNumber);
            // Set only on success; on any error code the caller's WWSCardNo is left as it was.
            WWSCardNo = cardNo;
            return 0;
        }
    }
}
