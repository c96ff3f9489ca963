/*
 * Client KPI of brand-logo impressions. Type is fixed, so callers fill only Impressions.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.KPI;

public record BrandLogoImpressions : KpiBase
{
    public override Data.Domain.Modules.KPI.KPIType Type => Data.Domain.Modules.KPI.KPIType.BrandLogoImpressions;

    public ICollection<BrandLogoImpression> Impressions { get; set; } = new List<BrandLogoImpression>();
}
