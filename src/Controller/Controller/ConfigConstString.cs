/*
 * Reads this site's enterprise code from the ApplicationPlatCode app setting on every access, and
 * yields null when the key is absent.
 */
using System.Configuration;

namespace VALRELIO.Services.AccessGate.Common
{
    /// <summary>
    /// 配置常量
    /// </summary>
    public static class ConfigConstString
    {
        /// <summary>获取本站点的企业标识（Web.config 的 ApplicationPlatCode）</summary>
        public static string ApplicationPlatCode
        {
            get
            {
                return ConfigurationManager.AppSettings["ApplicationPlatCode"];
            }
        }
    }
}
