/*
 * Serves enterprise settings, host network types and entry redirect URLs from the Plat elements of
 * App_Data/AccessGate.xml under the application base directory. Every lookup reloads and parses
 * the file, except ProcessEntryServiceStrById, which first uses the Entry elements that
 * SetupAccessGateCache cached for the customId; those stay cached until ClearCache. An entry
 * request finds the customId's Plat and picks an Entry by tag and network type. It then fills that
 * entry's Url with the caller's remaining parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VALRELIO.Services.AccessGate.ServiceInterface;
using VALRELIO.Services.AccessGate.ServiceInterface.Exceptions;
using VALRELIO.Services.AccessGate.ServiceInterface.Model;

namespace VALRELIO.Services.AccessGate.Service
{
    /// <summary>
    /// 企业配置与入口服务，数据取自站点的 App_Data/AccessGate.xml
    /// </summary>
    public class AccessGateProvider : ISaasPlatSettingProvider, IPlatSettingProvider, IEntryServiceProvider
    {
        /// <summary>
        /// Entry elements keyed by customId. A cached array is never refreshed, so later edits to
        /// the file go unseen for that customId until ClearCache runs.
        /// </summary>
        private readonly Dictionary<int, XElement[]> cache = new Dictionary<int, XElement[]>();

        private static IEnumerable<XElement> ListPlat()
        {
            return XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "AccessGate.xml")).Elements("Plat");
        }

        private static XElement GetPlat(int customId)
        {
            // The int cast throws on a Plat without a CustomId attribute, so every Plat needs one.
            var plat = ListPlat().FirstOrDefault(p => (int)p.Attribute("CustomId") == customId);
            if (plat == null)
                throw new PlatNotFoundException("企业:“" + customId + "”不存在");
            return plat;
        }

        public IEnumerable<PlatSetting> ListPlatSetting()
        {
            return ListPlat().Select(p => new PlatSetting
            {
                PlatCode = (string)p.Attribute("PlatCode"),
                PlatName = (string)p.Attribute("PlatName"),
                CustomId = (int)p.Attribute("CustomId"),
                IsSaasPlat = (bool)p.Attribute("IsSaasPlat")
            });
        }

        public PlatSetting GetPlatSettingByCode(string platCode)
        {
            return ListPlatSetting().FirstOrDefault(p => p.PlatCode == platCode);
        }

        public int GetNetTypeByHostName(int customId, string hostName)
        {
            var host = GetPlat(customId).Elements("Host").FirstOrDefault(h => (string)h.Attribute("Name") == hostName);
            // A host name with no matching Host element yields 0 instead of an error, but an
            // unknown customId still throws PlatNotFoundException.
            return host == null ? 0 : (int)host.Attribute("NetType");
        }

        public void SetupAccessGateCache(int customId)
        {
            cache[customId] = GetPlat(customId).Elements("Entry").ToArray();
        }

        public void ClearCache()
        {
            cache.Clear();
        }

        public bool IsEntryRequestTag(string tag)
        {
            // Searches the entries of every Plat regardless of customId and never consults the
            // cache.
            return ListPlat().Elements("Entry").Any(e => String.Equals((string)e.Attribute("Tag"), tag, StringComparison.OrdinalIgnoreCase));
        }

        public VisitEntry ProcessEntryServiceStrById(int customId, string[] paramList, int netType)
        {
            string tag = paramList.FirstOrDefault();
            if (String.IsNullOrEmpty(tag))
                throw new EntryArgumentException("缺少关键参数“服务标识”");
            XElement[] entries;
            if (!cache.TryGetValue(customId, out entries))
                entries = GetPlat(customId).Elements("Entry").ToArray();
            // Tags match case-insensitively. No match at all is reported as
            // ServiceNotFoundException, which is distinct from a tag that exists only for other
            // network types.
            var tagEntries = entries.Where(e => String.Equals((string)e.Attribute("Tag"), tag, StringComparison.OrdinalIgnoreCase)).ToArray();
            if (tagEntries.Length == 0)
                throw new ServiceNotFoundException("服务:“" + tag + "”不存在");
            // Several entries may share a tag with one per network type, and the first whose
            // NetType equals netType wins.
            var entry = tagEntries.FirstOrDefault(e => (int)e.Attribute("NetType") == netType);
            if (entry == null)
                throw new EntryNotSupportedException("服务:“" + tag + "”不支持当前网络类型:" + netType);
            try
            {
                // The first parameter was the tag, so the rest fill the Url placeholders. With Url
                // "/svc/{0}/{1}" and paramList {"Mail","a","b"} the result is "/svc/a/b". With
                // only {"Mail","a"}, {1} has no argument and String.Format throws FormatException.
                return new VisitEntry { Url = String.Format((string)entry.Attribute("Url"), paramList.Skip(1).ToArray()) };
            }
            catch (FormatException)
            {
                throw new EntryArgumentException("服务:“" + tag + "”的参数个数不足");
            }
        }
    }
}
