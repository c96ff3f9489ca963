/*
 * Chooses a converter for a KpiBase by its runtime type: BrandInteractions, BrandLogoImpressions
 * and ProjectState each go to their own converter, and the result is returned as KPIBaseDto.
 */
using System;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Data.Domain.Modules.KPI;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    public static class KPIBaseConverter
    {
        /// <summary>
        /// Converts the production to dto
        /// </summary>
        /// <param name="kpi"></param>
        /// <returns></returns>
        public static KPIBaseDto ToDto(KpiBase kpi)
        {
            // Any other subtype reaches the discard arm and throws NotImplementedException naming
            // its type, so a new KPI needs an arm here before KPIModule can send it. A null kpi
            // also ends there, and kpi.GetType() then throws NullReferenceException.
            return kpi switch
            {
                BrandInteractions interactions => BrandInteractionsConverter.ToDto(interactions),
                BrandLogoImpressions impressions => BrandLogoImpressionsConverter.ToDto(impressions),
                ProjectState projectState => ProjectStateConverter.ToDto(projectState),
                _ => throw new NotImplementedException($"Not implemented for KPI of type {kpi.GetType()}")
            };
        }
    }
}
