/*
 * Backend form of one logo impression, with the hash as hex text.
 */
namespace WelnoFen.Data.Domain.Modules.KPI
{
    public record BrandLogoImpressionDto
    {
        public string DcfGuidHash { get; set; } = string.Empty;
        public string GuiLocation { get; set; } = string.Empty;
        public int Count { get; set; }
    }
}
