/*
 * KPI record that groups BrandInteraction entries and reports its kind as BrandInteractions
 * through the Type override.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.KPI;

public record BrandInteractions : KpiBase
{
    public override Data.Domain.Modules.KPI.KPIType Type => Data.Domain.Modules.KPI.KPIType.BrandInteractions;
    
    public ICollection<BrandInteraction> Interactions { get; set; }
    
    /// <summary>
    /// The list starts empty, so callers can add entries straight away.
    /// </summary>
    public BrandInteractions()
    {
        Interactions = new List<BrandInteraction>();
    }
}
