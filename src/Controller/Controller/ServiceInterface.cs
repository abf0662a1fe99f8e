/*
 * Declares the contracts for enterprise settings, host network types and entry resolution, plus
 * the models and exceptions they exchange. An entry request yields a VisitEntry, and its Process
 * redirects the response to the resolved Url. Each exception stands for one way that resolution
 * can fail.
 */
using System;
using System.Collections.Generic;
using System.Web;
using VALRELIO.Services.AccessGate.ServiceInterface.Model;

namespace VALRELIO.Services.AccessGate.ServiceInterface
{
    /// <summary>
    /// SaaS 企业配置服务
    /// </summary>
    public interface ISaasPlatSettingProvider
    {
        IEnumerable<PlatSetting> ListPlatSetting();
        /// <summary>按企业标识获取企业配置，不存在时为 null</summary>
        PlatSetting GetPlatSettingByCode(string platCode);
    }

    /// <summary>
    /// 企业配置服务
    /// </summary>
    public interface IPlatSettingProvider
    {
        /// <summary>获取访问者所用主机名的网络类型，未配置的主机名为 0</summary>
        int GetNetTypeByHostName(int customId, string hostName);
    }

    /// <summary>
    /// 入口服务
    /// </summary>
    public interface IEntryServiceProvider
    {
        /// <summary>
        /// Loads a customId's entries ahead of ProcessEntryServiceStrById, so later calls for that
        /// customId skip rereading the configuration.
        /// </summary>
        void SetupAccessGateCache(int customId);
        void ClearCache();
        bool IsEntryRequestTag(string tag);
        /// <summary>
        /// paramList starts with the service tag, and its remaining items are the arguments
        /// substituted into the chosen entry's Url.
        /// </summary>
        VisitEntry ProcessEntryServiceStrById(int customId, string[] paramList, int netType);
    }
}

namespace VALRELIO.Services.AccessGate.ServiceInterface.Model
{
    /// <summary>
    /// 企业配置
    /// </summary>
    public class PlatSetting
    {
        public string PlatCode { get; set; }
        public string PlatName { get; set; }
        public int CustomId { get; set; }
        public bool IsSaasPlat { get; set; }
    }

    /// <summary>
    /// 访问入口：重定向到服务地址
    /// </summary>
    public class VisitEntry
    {
        public string Url { get; set; }

        public void Process(HttpResponse response)
        {
            // Passing false keeps ASP.NET from ending the response with a thread abort, so the
            // rest of the request pipeline still runs after the redirect.
            response.Redirect(Url, false);
        }
    }
}

namespace VALRELIO.Services.AccessGate.ServiceInterface.Exceptions
{
    /// <summary>
    /// 入口参数错误
    /// </summary>
    public class EntryArgumentException : Exception
    {
        /// <summary>
        /// Raised for a missing service tag, or converted from a FormatException when too few
        /// parameters fill the entry's Url.
        /// </summary>
        public EntryArgumentException(string message) : base(message) { }
    }

    /// <summary>
    /// 当前网络类型不支持该入口
    /// </summary>
    public class EntryNotSupportedException : Exception
    {
        public EntryNotSupportedException(string message) : base(message) { }
    }

    /// <summary>
    /// 企业不存在
    /// </summary>
    public class PlatNotFoundException : Exception
    {
        public PlatNotFoundException(string message) : base(message) { }
    }

    /// <summary>
    /// 服务不存在
    /// </summary>
    public class ServiceNotFoundException : Exception
    {
        public ServiceNotFoundException(string message) : base(message) { }
    }
}
