using System.IO;
using System.Web;
using Tiger.EShop.Web;
using Xunit;

namespace Tiger.EShop.Tests
{
    /// <summary>The start: EShop.ashx as ASP.NET calls it.</summary>
    public class EShopHandlerTests
    {
        /// <summary>Calls the handler with a query string, as the host does; returns the status and the text.</summary>
        internal static (int Status, string Text) Get(string query)
        {
            StringWriter output = new StringWriter();
            // Request and response built over a StringWriter let the answer be read without a web
            // server.
            HttpContext context = new HttpContext(new HttpRequest("EShop.ashx", "http://127.0.0.1/EShop.ashx", query), new HttpResponse(output));
            new EShopHandler().ProcessRequest(context);
            return (context.Response.StatusCode, output.ToString());
        }

        /// <summary>Reads a DataSet that the handler answered as XML into a new T.</summary>
        internal static T Xml<T>(string text) where T : System.Data.DataSet, new()
        {
            T ds = new T();
            // The DataSet's own XML reader fills the new T from the handler's text.
            ds.ReadXml(new StringReader(text));
            return ds;
        }

        [Fact]
        public void UnknownControllerMethodOrParameter_Answers400()
        {
            var answer = Get("controller=NoSuchController&method=Run");
            Assert.Equal(400, answer.Status);
            Assert.Contains("unknown controller: NoSuchController", answer.Text);

            answer = Get("controller=UCMenuController&method=GetDSMenu&marketID=CN");
            Assert.Equal(400, answer.Status);
            // The method exists, but no overload takes just marketID, so the answer names the
            // parameters given.
            Assert.Contains("no public method GetDSMenu of UCMenuController takes (marketID)", answer.Text);

            Assert.Equal(400, Get("controller=UCQQDiamondController&method=GenKey&diamondID=x&type=0&refKey=r").Status);
        }
    }
}
