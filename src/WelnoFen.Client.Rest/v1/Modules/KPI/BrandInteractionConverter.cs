/*
 * Maps one BrandInteraction to its DTO: the binary DcfGuidHash becomes a string through
 * DcfGuidConverter.ToString, and GuiLocation, Type and Count are copied unchanged.
 */
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.KPI;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    public static class BrandInteractionConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="interaction"></param>
        /// <returns></returns>
        public static BrandInteractionDto ToDto(BrandInteraction interaction)
        {
            // BrandInteractionsConverter calls this once for each element of a BrandInteractions
            // list.
            return new BrandInteractionDto
            {
                DcfGuidHash = DcfGuidConverter.ToString(interaction.DcfGuidHash),
                GuiLocation = interaction.GuiLocation,
                Type = interaction.Type,
                Count = interaction.Count,
            };
        }
    }
}
