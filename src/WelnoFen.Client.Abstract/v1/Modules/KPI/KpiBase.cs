namespace WelnoFen.Client.Abstract.v1.Modules.KPI;

/// <summary>
/// Common part of every KPI; the concrete record names its KPIType.
/// </summary>
public abstract record KpiBase
{
    public abstract Data.Domain.Modules.KPI.KPIType Type { get; }

    public Metadata Metadata { get; set; } = new();
}
