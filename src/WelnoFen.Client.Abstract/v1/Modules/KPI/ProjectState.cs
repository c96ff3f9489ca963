/*
 * Client KPI of a project's luminaire counts. Timestamp stays at zero ticks unless it is set.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.KPI;

public record ProjectState : KpiBase
{
    public override Data.Domain.Modules.KPI.KPIType Type => Data.Domain.Modules.KPI.KPIType.ProjectState;

    public DateTime Timestamp { get; set; }

    public ICollection<ProjectStateLuminaire> Luminaires { get; set; } = new List<ProjectStateLuminaire>();
}
