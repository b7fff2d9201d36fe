using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Tiger.Common;
using Xunit;

namespace Tiger.EShop.Tests
{
    /// <summary>Tiger.Common.DBClient on the shop database (MariaDB).</summary>
    public class DBClientTests
    {
        [Fact]
        public void PlainSql_RunsOnTheShopDatabase()
        {
            string table = "g5_dbclient_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            DBClient.NonQuery("CREATE TABLE " + table + " (ID INT PRIMARY KEY, Name VARCHAR(20))");
            try
            {
                Assert.Equal(2, DBClient.NonQuery("INSERT " + table + " (ID, Name) VALUES (1, 'a'), (2, NULL)"));
                DataSet ds = DBClient.GetDBData("SELECT ID, Name FROM " + table + " ORDER BY ID");
                Assert.Equal(2, ds.Tables[0].Rows.Count);
                Assert.Equal("a", ds.Tables[0].Rows[0]["Name"]);
                Assert.Equal(2L, Convert.ToInt64(DBClient.GetScalar("SELECT COUNT(*) FROM " + table)));
                Assert.Null(DBClient.GetScalar("SELECT Name FROM " + table + " WHERE ID = 2"));
                Assert.Null(DBClient.GetScalar("SELECT Name FROM " + table + " WHERE ID = 3"));
                Assert.Equal("a", DBClient.GetScalar("SELECT Name FROM " + table + " WHERE ID = 1", DBClient.ConnectionString));
            }
            finally
            {
                DBClient.NonQuery("DROP TABLE " + table);
            }
        }

        [Fact]
        public void ProcedureCallInSqlServerForm_RunsAsCall()
        {
            string proc = "g5_dbclient_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            DBClient.NonQuery("CREATE PROCEDURE " + proc + "(IN pcshop VARCHAR(5), IN pcqty INT) SELECT CONCAT(pcshop, '-', pcqty) AS V");
            try
            {
                Assert.Equal("S01-3", DBClient.GetDBData(proc + " 'S01',3").Tables[0].Rows[0]["V"]);
                Assert.Equal("O'K-4", DBClient.GetDBData("EXEC " + proc + " 'O''K', 4", DBClient.ConnectionString).Tables[0].Rows[0]["V"]);
                Assert.Equal("S02-5", DBClient.GetScalar(proc + " 'S02',5"));

                SqlParameter[] par = { new SqlParameter("@pcshop", SqlDbType.Char, 5), new SqlParameter("@pcqty", SqlDbType.Int) };
                par[0].Value = "S03";
                par[1].Value = 6;
                Assert.Equal("S03-6", DBClient.GetDBData(proc, par).Tables[0].Rows[0]["V"]);
                Assert.Equal("S03-6", DBClient.GetScalar(proc + " @pcshop, @pcqty", par, DBClient.ConnectionString));
            }
            finally
            {
                DBClient.NonQuery("DROP PROCEDURE " + proc);
            }
        }
    }

    /// <summary>Tiger.EShop.Entity.Common.IPAddress: the city of an IPv4 address from the ranges in IPCity.</summary>
    public class IPAddressTests
    {
        [Fact]
        public void GetCityID_FindsTheRangeHoldingTheAddress()
        {
            // 203.0.113.0 - 203.0.113.127 (TEST-NET-3)
            DBClient.NonQuery("DELETE FROM IPCity WHERE FromValue = 3405803776");
            DBClient.NonQuery("INSERT INTO IPCity (FromValue, ToValue, CityID) VALUES (3405803776, 3405803903, 4401)");
            Tiger.EShop.Entity.Common.IPAddress ip = new Tiger.EShop.Entity.Common.IPAddress();
            Assert.Equal(4401, ip.GetCityID("203.0.113.0"));
            Assert.Equal(4401, ip.GetCityID(" 203.0.113.127 "));
            Assert.Equal(0, ip.GetCityID("203.0.113.128"));
            Assert.Equal(0, ip.GetCityID("not an ip"));
            Assert.Equal(0, ip.GetCityID(null));
        }
    }

    /// <summary>Tiger.Common.SystemFunction and SysUtil.</summary>
    public class SystemFunctionTests
    {
        [Fact]
        public void LeftRightIsNumericInitDate()
        {
            Assert.Equal("A0123456789", SystemFunction.Left("A012345678901", 11));
            Assert.Equal("01", SystemFunction.Right("A012345678901", 2));
            Assert.Equal("AB", SystemFunction.Left("AB", 11));
            Assert.Equal("", SystemFunction.Right(null, 2));

            Assert.True(SystemFunction.IsNumeric("123456"));
            Assert.True(SystemFunction.IsNumeric(" -1.5 "));
            Assert.True(SystemFunction.IsNumeric(12L));
            Assert.True(SysUtil.IsNumeric("000123"));
            Assert.False(SystemFunction.IsNumeric("12a"));
            Assert.False(SystemFunction.IsNumeric(""));
            Assert.False(SystemFunction.IsNumeric(null));
            Assert.False(SystemFunction.IsNumeric(DBNull.Value));
            Assert.False(SysUtil.IsNumeric("促销123"));

            Assert.Equal(new DateTime(1900, 1, 1), SystemFunction.InitDate());
        }

        [Fact]
        public void Deserialize_ReadsWhatWasWrittenAsXml()
        {
            DataSet written = new DataSet("D");
            DataTable t = written.Tables.Add("Category");
            t.Columns.Add("CategoryID");
            t.Rows.Add("C01");
            MemoryStream ds = new MemoryStream();
            written.WriteXml(ds, XmlWriteMode.WriteSchema);
            Assert.Equal("C01", SysUtil.DeserializeDataSet<DataSet>(ds.ToArray()).Tables["Category"].Rows[0]["CategoryID"]);

            MemoryStream dt = new MemoryStream();
            new XmlSerializer(typeof(DataTable)).Serialize(dt, t);
            Assert.Equal("C01", SysUtil.DeserializeObject<DataTable>(dt.ToArray()).Rows[0]["CategoryID"]);
        }
    }

    /// <summary>Hashing and encryption: MD5RFC1321, ClassHmac2003.ClassHmac, TigerRSA.</summary>
    public class HashTests
    {
        [Fact]
        public void Md5_RFC1321TestSuite()
        {
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5RFC1321.MDString(""));
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5RFC1321.MDString("abc"));
            Assert.Equal("f96b697d7cb7938d525a2f31aaf161d0", MD5RFC1321.MDString("message digest"));
        }

        [Fact]
        public void HmacMd5_RFC2104TestCase()
        {
            Assert.Equal("750c783e6ab0b503eaa86e310a5db738", new ClassHmac2003.ClassHmac().hex_hmac_md5("what do ya want for nothing?", "Jefe"));
        }

        [Fact]
        public void TigerRSA_EncodesEachCharAsFourHexDigits()
        {
            TigerRSA rsa = new TigerRSA { PublicKey = 17, Modulus = 3233 };
            Assert.Equal("0AE6", rsa.Encode("A"));   // 65^17 mod 3233 = 2790
            rsa = new TigerRSA { PublicKey = 24707, Modulus = 18197 };
            Assert.Equal(24, rsa.Encode("123456").Length);
        }
    }

    /// <summary>Tiger.EShop.Controller.ImageEditor (System.Drawing, libgdiplus).</summary>
    public class ImageEditorTests
    {
        [Fact]
        public void Edit_WritesTheGivenSizeInTheTargetsFormat()
        {
            string dir = Path.Combine(Path.GetTempPath(), "g5img" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string source = Path.Combine(dir, "10.jpg");
                using (Bitmap b = new Bitmap(200, 100))
                    b.Save(source, System.Drawing.Imaging.ImageFormat.Jpeg);
                Tiger.EShop.Controller.ImageEditor editor = new Tiger.EShop.Controller.ImageEditor();
                editor.Edit(source, source.Replace(".jpg", "_1.jpg"), 80, 60, false);
                editor.Edit(source, source.Replace(".jpg", "_1.gif"), 80, 60, true);
                using (Image jpg = Image.FromFile(source.Replace(".jpg", "_1.jpg")))
                {
                    Assert.Equal(new Size(80, 60), jpg.Size);
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, jpg.RawFormat);
                }
                using (Image gif = Image.FromFile(source.Replace(".jpg", "_1.gif")))
                {
                    Assert.Equal(new Size(80, 40), gif.Size);
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Gif, gif.RawFormat);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
