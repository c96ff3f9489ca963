/*
 * Holds a URL together with its Id, DxUrlId and Lcid.
 */
namespace WelnoFen.Data.Domain.Modules.RalnerenUrl;

public class DxUrl
{
    public string? Id { get; set; }
    public string? DxUrlId { get; set; }
    public int Lcid { get; set; }
    public string? Url { get; set; }
}
