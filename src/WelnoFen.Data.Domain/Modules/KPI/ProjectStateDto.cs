/*
 * KPI record of a project's state at one timestamp, holding luminaire entries; its Type is fixed
 * to ProjectState.
 */
using System;
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.KPI
{
    public record ProjectStateDto : KPIBaseDto
    {
        public override KPIType Type => KPIType.ProjectState;
        public DateTime Timestamp { get; set; }
        /// <summary>
        /// Starts as an empty list, so entries can be added without a null check.
        /// </summary>
        public ICollection<ProjectStateLuminaireDto> Luminaires { get; set; } =
            new List<ProjectStateLuminaireDto>();
    }
}
