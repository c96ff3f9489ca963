/*
 * Three kinds of KPI values; BrandLogoImpressions, listed first, is the default.
 */
namespace WelnoFen.Data.Domain.Modules.KPI;

public enum KPIType
    {
        BrandLogoImpressions,
        BrandInteractions,
        ProjectState
    }
