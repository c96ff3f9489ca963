/*
 * One news item returned to the client: identity, revision, three timestamps, the action to apply
 * and its content. The image arrives as Base64 text.
 */
using WelnoFen.Data.Domain.Modules.News;

namespace WelnoFen.Client.Abstract.v1.Modules.News;

public class NewsResponse
{
    public string Id { get; set; }
    public byte[] DcfGuidHash { get; set; }
    public bool IsLandenoNews { get; set; }
    public DateTime CreatedUtc { get; set; }
    public DateTime LastChangeUtc { get; set; }
    public DateTime PublishedUtc { get; set; }
    public long Revision { get; set; }
    public NewsResponseAction ResponseAction { get; set; }
    public string Subject { get; set; }
    public string Text { get; set; }
    public string ImageBase64 { get; set; }
    /// <summary>
    /// Empty or whitespace text gives null; any other text is decoded again on every read and
    /// throws FormatException if it is not valid Base64.
    /// </summary>
    public byte[] Image => string.IsNullOrWhiteSpace(ImageBase64) ? null : Convert.FromBase64String(ImageBase64);
    public string ClickLink { get; set; }

    public NewsResponse()
    {
        // ToUniversalTime treats the unspecified MinValue as local time, so each default is an
        // early placeholder with Kind Utc, clamped at MinValue.
        CreatedUtc = DateTime.MinValue.ToUniversalTime();
        LastChangeUtc = DateTime.MinValue.ToUniversalTime();
        PublishedUtc = DateTime.MinValue.ToUniversalTime();
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the timestamps still get their defaults.
    /// </summary>
    public NewsResponse(string id, long revision, NewsResponseAction responseAction) : this()
    {
        Id = id;
        Revision = revision;
        ResponseAction = responseAction;
    }
}
