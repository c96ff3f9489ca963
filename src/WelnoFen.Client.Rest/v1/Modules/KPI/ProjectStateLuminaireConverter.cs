/*
 * Maps one ProjectStateLuminaire to its DTO: the binary DcfGuidHash becomes a string through
 * DcfGuidConverter.ToString, while the brand, article and equipment text and Count are copied
 * unchanged.
 */
using System.Linq;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.KPI;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    public static class ProjectStateLuminaireConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="luminaire"></param>
        /// <returns></returns>
        public static ProjectStateLuminaireDto ToDto(ProjectStateLuminaire luminaire)
        {
            // ProjectStateConverter calls this once for each element of ProjectState.Luminaires.
            // The hash uses the same string form as the brand interaction and logo impression
            // DTOs.
            return new ProjectStateLuminaireDto
            {
                DcfGuidHash = DcfGuidConverter.ToString(luminaire.DcfGuidHash),
                BrandName = luminaire.BrandName,
                ArticleName = luminaire.ArticleName,
                ArticleNumber = luminaire.ArticleNumber,
                Equipment = luminaire.Equipment,
                Count = luminaire.Count,
            };
        }
    }
}
