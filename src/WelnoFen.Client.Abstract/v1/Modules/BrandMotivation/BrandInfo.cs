/*
 * One brand-info answer: a brand name, possibly null.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;

public record BrandInfo
{
  public string? BrandName { get; set; }
}
