/*
 * Maps a BrandInteractions KPI to its DTO: Metadata goes through MetadataConverter and each
 * interaction goes through BrandInteractionConverter.
 */
using System.Linq;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Data.Domain.Modules.KPI;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    public static class BrandInteractionsConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="interactions"></param>
        /// <returns></returns>
        public static BrandInteractionsDto ToDto(BrandInteractions interactions)
        {
            return new BrandInteractionsDto()
            {
                Metadata = MetadataConverter.ToDto(interactions.Metadata),
                Interactions = interactions.Interactions.Select(BrandInteractionConverter.ToDto).ToList()
            };
        }
    }
}
