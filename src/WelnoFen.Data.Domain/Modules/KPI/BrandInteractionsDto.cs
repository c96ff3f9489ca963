/*
 * KPI body that InsightRoutes reads when "type" names BrandInteractions; members not listed are
 * refused.
 */
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.KPI
{
    public record BrandInteractionsDto : KPIBaseDto
    {
        public override KPIType Type => KPIType.BrandInteractions;
        public ICollection<BrandInteractionDto> Interactions { get; set; } = new List<BrandInteractionDto>();
    }
}
