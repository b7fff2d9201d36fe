// Stand-in for the outside payment services that SCOrderController reaches: the China UnionPay web service
// (SOAP "Decrypt", namespace http://tempuri.org/) and Ping An's points service (the LPMS_Pionts XML that
// pingan.com.cn.HttpRequestT posts). It answers as a refused payment would, never as a paid one: Decrypt
// fails (-1, no message), and the points query finds no points (0) with an error code.
// The site serves it as PaymentStandIn.ashx (Web.config); tests answer with Answer() on a loopback HttpListener.
using System.IO;
using System.Web;

namespace Tiger.EShop.Web
{
    /// <summary>付款服务的替身: ?service=ChinaUnionPay (银联解密) 或 ?service=PingAn (平安积分查询), 一律拒绝</summary>
    public class PaymentServicesStandIn : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string contentType;
            context.Response.Write(Answer(context.Request.QueryString["service"], body, out contentType));
            context.Response.ContentType = contentType;
        }

        /// <summary>服务的应答 (拒绝)</summary>
        public static string Answer(string service, string body, out string contentType)
        {
            contentType = "text/xml; charset=utf-8";
            if (service == "ChinaUnionPay")
                return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<DecryptResponse xmlns=\"http://tempuri.org/\"><DecryptResult>-1</DecryptResult><result></result></DecryptResponse></soap:Body></soap:Envelope>";
            return "<PropertySet><SiebelMessage><PointsLeft>0</PointsLeft><AmountLeft>0</AmountLeft>"
                + "<ErrorCode>REFUSED</ErrorCode><ErrorMessage>stand-in: no points, payment refused</ErrorMessage></SiebelMessage></PropertySet>";
        }
    }
}
