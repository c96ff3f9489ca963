/*
 * Gathers what a client sends when it asks for news. That includes its identity, locale and
 * sector, OEM details, the DcfGuidHashes it covers, and the news items and revisions it already
 * knows.
 */
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.News
{
    public class NewsRequestDto
    {
        public string InstanceId { get; set; }
        public string WindowsUserId { get; set; }
        public string DxVersion { get; set; }
        public string UserId { get; set; }
        public int Lcid { get; set; }
        public string Sector { get; set; }
        public NewsRequestType NewsRequestType { get; set; }
        public bool IsOem { get; set; }
        public string OemDcfGuidHash { get; set; }
        public ICollection<string> DcfGuidHashes { get; set; }
        public ICollection<KnownNews> KnownNews { get; set; }

        /// <summary>
        /// Both collections start as empty lists, so callers can add hashes and known items at once
        /// without null checks.
        /// </summary>
        public NewsRequestDto()
        {
            DcfGuidHashes = new List<string>();
            KnownNews = new List<KnownNews>();
        }
    }
}
