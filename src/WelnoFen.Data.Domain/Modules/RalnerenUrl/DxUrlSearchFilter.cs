/*
 * Search criteria for DxUrl records; every field is nullable, so any may be left unset.
 */
namespace WelnoFen.Data.Domain.Modules.RalnerenUrl;

public class DxUrlSearchFilter
{
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
    public string? DxUrlId { get; set; }
}
