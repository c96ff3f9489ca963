/*
 * Backend form of one brand interaction. The hash is text, which InsightRoutes requires to be hex.
 */
namespace WelnoFen.Data.Domain.Modules.KPI
{
    public record BrandInteractionDto
    {
        public string DcfGuidHash { get; set; } = string.Empty;
        public string GuiLocation { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public int Count { get; set; }
    }
}
