namespace Landeno.RalnerenBridge.Domain.Implementations.Services;

/// <summary>
/// Counts of one import, filled by ImportService.Import as it goes; the totals are known at its
/// start, so after a cancel or fault they show how far it got.
/// </summary>
public class ImportStatistics
{
    public int TotalSuccessful { get; set; }
    public int TotalFailed { get; set; }
    public int TotalWarnings { get; set; }
    public int RemovedSuccess { get; set; }
    public int RemovedTotal { get; set; }
    public int UpdatedSuccess { get; set; }
    public int UpdatedTotal { get; set; }
    public int FamiliesCreated { get; set; }
    public int FamiliesTotal { get; set; }
    public int InstancesPlaced { get; set; }
    public int InstancesTotal { get; set; }
}
