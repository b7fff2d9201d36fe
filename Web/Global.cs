using System;
using System.Web;
using Tiger.EShop.BusinessLogic;

namespace Tiger.EShop.Web
{
    /// <summary>
    /// 站点 (Global.asax): 启动时预加载各管理器的缓存
    /// </summary>
    public class Global : HttpApplication
    {
        public void Application_Start(object sender, EventArgs e)
        {
            new LoadEntityManager().Load(typeof(LoadEntityManager).Assembly.Location);
        }
    }
}
