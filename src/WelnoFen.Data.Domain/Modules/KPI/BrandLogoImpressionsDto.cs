/*
 * KPI body read for the BrandLogoImpressions type. Type comes from the override, not from the
 * payload.
 */
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.KPI
{
    public record BrandLogoImpressionsDto : KPIBaseDto
    {
        public override KPIType Type => KPIType.BrandLogoImpressions;
        public ICollection<BrandLogoImpressionDto> Impressions { get; set; } = new List<BrandLogoImpressionDto>();
    }
}
