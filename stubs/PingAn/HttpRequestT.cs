// Stand-in for Ping An's client library pingan.com.cn (HttpRequestT, the HTTP client of its points service),
// which is outside code. It sends to the address in appSettings "pingan.com.cn.HttpRequestT" (a stand-in on
// this machine) instead of the fixed host that the caller names in __Uri__; without that setting, to __Uri__.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace pingan.com.cn
{
    /// <summary>
    /// 平安积分接口的 HTTP 请求: 以 __Method__ 把 mybytes 发到 __Uri__, 应答正文放在 HtmlDocument;
    /// _path 为客户端证书 (*.pfx, *.p12, *.cer) 所在的目录, 目录不存在时不带证书
    /// </summary>
    public class HttpRequestT
    {
        public string _path;
        public string __Uri__;
        public string __Method__ = "POST";
        public byte[] mybytes;

        /// <summary>应答正文 (UTF-8)</summary>
        public string HtmlDocument { get; private set; } = string.Empty;

        /// <summary>发出请求, 返回 HTTP 状态 (如 "200 OK"); 出错时返回错误信息, HtmlDocument 为出错应答的正文或空</summary>
        public string OpenRequest()
        {
            HtmlDocument = string.Empty;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["pingan.com.cn.HttpRequestT"] ?? __Uri__);
                request.Method = __Method__;
                request.ContentType = "text/xml; charset=utf-8";
                if (!string.IsNullOrEmpty(_path) && Directory.Exists(_path))
                {
                    foreach (string file in Directory.GetFiles(_path))
                    {
                        string ext = Path.GetExtension(file).ToLowerInvariant();
                        if (ext == ".pfx" || ext == ".p12" || ext == ".cer")
                            request.ClientCertificates.Add(new X509Certificate2(file));
                    }
                }
                if (mybytes != null && __Method__ != "GET")
                {
                    request.ContentLength = mybytes.Length;
                    using (Stream body = request.GetRequestStream())
                        body.Write(mybytes, 0, mybytes.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    HtmlDocument = Read(response);
                    return (int)response.StatusCode + " " + response.StatusDescription;
                }
            }
            catch (WebException e)
            {
                if (e.Response != null)
                    HtmlDocument = Read(e.Response);
                return e.Message;
            }
        }

        private static string Read(WebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
