/*
 * Mutable record whose strings default to empty and Count to zero.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;

public record Product
{
  public string ProductNumber { get; set; } = string.Empty;
  public string ProductName { get; set; } = string.Empty;
  public int Count { get; set; }
}
