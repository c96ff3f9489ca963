/*
 * Maps a BrandLogoImpressions KPI to its DTO: Metadata goes through MetadataConverter and each
 * impression goes through BrandLogoImpressionConverter.
 */
using System.Linq;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Data.Domain.Modules.KPI;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    public static class BrandLogoImpressionsConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="impressions"></param>
        /// <returns></returns>
        public static BrandLogoImpressionsDto ToDto(BrandLogoImpressions impressions)
        {
            return new BrandLogoImpressionsDto()
            {
                Metadata = MetadataConverter.ToDto(impressions.Metadata),
                Impressions = impressions.Impressions.Select(BrandLogoImpressionConverter.ToDto).ToList()
            };
        }
    }
}
