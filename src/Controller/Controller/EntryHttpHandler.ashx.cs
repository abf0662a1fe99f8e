/*
 * Serves entry requests by handing each HTTP request to ProcessRequest.ProcessEntryRequest, and
 * exposes one shared SysSetting whose flags are reread from the application settings on every
 * access, so the SaaS and cache switches always follow the current configuration.
 */
using System.Web;
using System.Web.SessionState;
using VALRELIO.Services.AccessGate.ESB;
using VALRELIO.Services.AccessGate.ServiceInterface;
using VALRELIO.Services.AccessGate.ServiceInterface.Exceptions;
using System.Configuration;

namespace VALRELIO.Services.AccessGate.Web.Controller
{
    /// <summary>
    /// EntryHttpHandler 的摘要说明
    /// </summary>
    public class EntryHttpHandler : IHttpHandler
    {
        /// <summary>
        /// Returns true because the handler keeps no per-request fields, and all of its work
        /// happens in static code.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return true;
            }
        }
        public void ProcessRequest(HttpContext context)
        {
            Controller.ProcessRequest.ProcessEntryRequest(context);
        }
    }

    /// <summary>
    /// 系统数据
    /// </summary>
    public class SysSetting
    {
        private static readonly SysSetting instance = new SysSetting();
        /// <summary>
        /// 构造当前类实例
        /// </summary>
        private SysSetting()
        {

        }
        /// <summary>
        /// 获取当前类实例
        /// </summary>
        public static SysSetting Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// 获取SAAS模式
        /// </summary>
        public bool IsSaasSys
        {
            get
            {
                // A missing or unparsable IsSaasSys setting leaves result false, so the site runs
                // in non-SaaS mode by default.
                bool result = false;
                bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["IsSaasSys"], out result);
                return result;
            }
        }

        public bool IsSetupCache
        {
            get
            {
                // Same rule as IsSaasSys: an absent or invalid IsSetupCache value reads as false.
                bool result = false;
                bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["IsSetupCache"], out result);
                return result;
            }
        }
    }
}
