/*
 * Routes entry requests to per-platform entry services. A platform table is built once. Each
 * request's query is then split into path segments, and the platform is chosen: the first segment
 * in SaaS mode, the configured code otherwise. That platform is checked against the site mode, and
 * the remaining segments go to the entry service, whose result writes the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using VALRELIO.Services.AccessGate.Common;
using VALRELIO.Services.AccessGate.ESB;
using VALRELIO.Services.AccessGate.ServiceInterface;
using VALRELIO.Services.AccessGate.ServiceInterface.Exceptions;
using VALRELIO.Services.AccessGate.ServiceInterface.Model;

namespace VALRELIO.Services.AccessGate.Web.Controller
{
    /// <summary>
    /// 处理请求
    /// </summary>
    public class ProcessRequest
    {
        /// <summary>
        /// Keyed by plat code without regard to case; filled only in the static constructor and
        /// only read afterwards.
        /// </summary>
        private static Dictionary<string, PlatSetting> _platSetting = null;

        private readonly static IEntryServiceProvider service = ServiceFactory<IEntryServiceProvider>.CreateInstance();
        private readonly static ISaasPlatSettingProvider saasService = ServiceFactory<ISaasPlatSettingProvider>.CreateInstance();
        static ProcessRequest()
        {
            // Runs once before first use; a duplicate plat code makes Add throw, which leaves the
            // type unusable.
            _platSetting = new Dictionary<string, PlatSetting>(100, StringComparer.OrdinalIgnoreCase);
            if (SysSetting.Instance.IsSaasSys)
            {
                saasService
                 .ListPlatSetting()
                 .Where(a => a.IsSaasPlat)
                 .ToList()
                 .ForEach(a =>
                 {
                     _platSetting.Add(a.PlatCode, saasService.GetPlatSettingByCode(a.PlatCode));
                 });
            }
            else
            {
                var platCode = ConfigConstString.ApplicationPlatCode;
                _platSetting.Add(platCode, saasService.GetPlatSettingByCode(platCode));
            }
        }

        public static void SetupCache()
        {
            try
            {
                // An exception from any plat ends the loop and is discarded, so later plats are
                // not set up.
                foreach (var item in _platSetting)
                {
                    service.SetupAccessGateCache(item.Value.CustomId);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void ResetCache()
        {
            service.ClearCache();
        }

        /// <summary>
        /// 处理请求
        /// </summary>
        public static void ProcessEntryRequest(HttpContext context)
        {
            string subPath = context.Request.Url.Query;          

            // Example: query "?acme/home/1" becomes "acme/home/1" and then the segments
            // ["acme","home","1"].
            subPath = subPath.Trim().TrimStart('?');
            //获取参数值集合
            List<string> paramList = new List<string>(subPath.Split('/'));

            string platCode;
            if (SysSetting.Instance.IsSaasSys)
            {
                platCode = paramList[0];
                // Rejects an empty first segment, or one the service treats as an entry request
                // tag, since that segment must name the enterprise.
                if (paramList.Count < 1 || String.IsNullOrEmpty(paramList[0]) || service.IsEntryRequestTag(platCode))
                    throw new ArgumentNullException("该企业的服务部署的SaaS模式，[<SaasPath>/]", "SaaS部署模式下不能缺略关键参数标识“企业标识”");
                // In SaaS mode only the segments after the plat code, e.g. ["home","1"], reach the
                // entry service.
                paramList.RemoveAt(0);
            }
            else
                platCode = ConfigConstString.ApplicationPlatCode;

            PlatSetting visitSetting;
            _platSetting.TryGetValue(platCode, out visitSetting);
            // TryGetValue leaves visitSetting null for unknown codes.
            if(visitSetting==null)
            {
                throw new NotImplementedException("PlatCode:" + platCode + "不存在，请检查配置原因。");
            }

            // The plat's SaaS flag and the site's SaaS setting must agree in both directions.
            if (SysSetting.Instance.IsSaasSys && !visitSetting.IsSaasPlat)
                throw new ArgumentException("企业:“" + platCode + "”不是有效的SaaS部署模式，请在控制台操作并同步修改站点Web.config");

            if (visitSetting.IsSaasPlat && !SysSetting.Instance.IsSaasSys)
                throw new ArgumentException("本站点服务模式为非SaaS模式，企业:“" + visitSetting.PlatName + "”是有效的SaaS部署模式，请在控制台操作并同步修改站点Web.config保持模式一致");

            try
            {
                // The network type is resolved from the request host for this plat's CustomId and
                // passed with the segments to the entry service.
                int netType = ServiceFactory<IPlatSettingProvider>.CreateInstance().GetNetTypeByHostName(visitSetting.CustomId, context.Request.Url.Host);
                var visitEntry = service.ProcessEntryServiceStrById(visitSetting.CustomId, paramList.ToArray(), netType);
                visitEntry.Process(context.Response);
            }
            catch (EntryArgumentException e)
            {
                // These four exception types are reported as plain text in the response; any other
                // exception propagates to the caller.
                context.Response.Write(e.Message);
            }
            catch (EntryNotSupportedException e)
            {
                context.Response.Write(e.Message);
            }
            catch (PlatNotFoundException e)
            {
                context.Response.Write(e.Message);
            }
            catch (ServiceNotFoundException e)
            {
                context.Response.Write(e.Message);
            }
        }
    }
}
