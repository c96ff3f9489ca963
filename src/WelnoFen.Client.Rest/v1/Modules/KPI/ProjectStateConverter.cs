/*
 * Maps a ProjectState KPI to its DTO: Metadata goes through MetadataConverter, Timestamp is copied
 * unchanged, and each luminaire goes through ProjectStateLuminaireConverter.
 */
using System.Linq;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Data.Domain.Modules.KPI;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    public static class ProjectStateConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="projectState"></param>
        /// <returns></returns>
        public static ProjectStateDto ToDto(ProjectState projectState)
        {
            // ToList runs the luminaire mapping immediately, so the DTO holds a filled list rather
            // than a deferred query.
            return new ProjectStateDto()
            {
                Metadata = MetadataConverter.ToDto(projectState.Metadata),
                Timestamp = projectState.Timestamp,
                Luminaires = projectState.Luminaires.Select(ProjectStateLuminaireConverter.ToDto).ToList()
            };
        }
    }
}
