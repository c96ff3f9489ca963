/*
 * One luminaire line of a project state, with the DCF GUID hash as bytes. Every text defaults to
 * empty, never null.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.KPI;

public record ProjectStateLuminaire
{
    public byte[] DcfGuidHash { get; set; } = [];
    public string BrandName { get; set; } = string.Empty;
    public string ArticleName { get; set; } = string.Empty;
    public string ArticleNumber { get; set; } = string.Empty;
    public string Equipment { get; set; } = string.Empty;
    public int Count { get; set; }
}
