namespace Tiger.EShop.Controller.ChinaUnionPay
{
    using System.Configuration;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// 银联消息加解密 Web 服务 (ASMX "WebService", 命名空间 http://tempuri.org/) 的客户端;
    /// 地址取自 appSettings 的 Tiger.EShop.Controller.ChinaUnionPay.WebService
    /// </summary>
    [WebServiceBinding(Name = "WebServiceSoap", Namespace = "http://tempuri.org/")]
    public class WebService : SoapHttpClientProtocol
    {
        public WebService()
        {
            // The address is read from appSettings on every construction. A missing key leaves Url
            // null, so Url must then be set before Decrypt is called.
            Url = ConfigurationManager.AppSettings["Tiger.EShop.Controller.ChinaUnionPay.WebService"];
        }

        /// <summary>离线解密银联的消息: 返回结果码, 解密后的消息放在 result</summary>
        [SoapDocumentMethod("http://tempuri.org/Decrypt", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public int Decrypt(string encodeMsg, string signMsg, ref string result)
        {
            // The current result goes out as the in part of the ref parameter. The reply array
            // holds the return code at index 0 and the new result at index 1.
            object[] results = Invoke("Decrypt", new object[] { encodeMsg, signMsg, result });
            result = (string)results[1];
            return (int)results[0];
        }
    }
}
