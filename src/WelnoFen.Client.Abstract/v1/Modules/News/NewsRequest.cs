/*
 * Request for news. It names the installation, user, version, language and sector, says which kind
 * of request it is, and lists the hashed identifiers and the news items the caller already knows.
 */
using WelnoFen.Data.Domain.Modules.News;

namespace WelnoFen.Client.Abstract.v1.Modules.News;

public class NewsRequest
{
    public string InstanceId { get; set; }
    public string WindowsUserId { get; set; }
    public string DxVersion { get; set; }
    public string UserId { get; set; }
    public int Lcid { get; set; }
    public string Sector { get; set; }
    public NewsRequestType NewsRequestType { get; set; }
    public bool IsOem { get; set; }
    public byte[] OemDcfGuidHash { get; set; }
    public ICollection<byte[]> DcfGuidHashes { get; set; }
    public ICollection<KnownNews> KnownNews { get; set; }

    public NewsRequest()
    {
        // Both collections start empty, so an unfilled request holds empty lists, not null.
        DcfGuidHashes = new List<byte[]>();
        KnownNews = new List<KnownNews>();
    }
}
