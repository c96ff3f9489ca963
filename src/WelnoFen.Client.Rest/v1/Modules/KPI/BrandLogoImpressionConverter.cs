/*
 * Maps one BrandLogoImpression to its DTO: the binary DcfGuidHash becomes a string through
 * DcfGuidConverter.ToString, and GuiLocation and Count are copied unchanged.
 */
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.KPI;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    public static class BrandLogoImpressionConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="impression"></param>
        /// <returns></returns>
        public static BrandLogoImpressionDto ToDto(BrandLogoImpression impression)
        {
            // BrandLogoImpressionsConverter calls this once for each element of a
            // BrandLogoImpressions list.
            return new BrandLogoImpressionDto
            {
                DcfGuidHash = DcfGuidConverter.ToString(impression.DcfGuidHash),
                GuiLocation = impression.GuiLocation,
                Count = impression.Count,
            };
        }
    }
}
