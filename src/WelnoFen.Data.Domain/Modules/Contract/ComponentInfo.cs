/*
 * Pairs a component identifier with a display name; both may be null.
 */
namespace WelnoFen.Data.Domain.Modules.Contract;

public class ComponentInfo
{
    public string? ComponentId { get; set; }
    public string? ComponentName { get; set; }
}
