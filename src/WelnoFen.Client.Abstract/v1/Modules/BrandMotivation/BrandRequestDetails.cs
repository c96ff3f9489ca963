/*
 * Mutable record of request details whose four strings and product list all start empty, so none
 * is null unless a caller assigns null.
 */
using System.Collections.Generic;

namespace WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;

public record BrandRequestDetails
{
  public string OriginalName { get; set; } = string.Empty;
  public string EnteredName { get; set; } = string.Empty;
  public string Message { get; set; } = string.Empty;
  public string Subject { get; set; } = string.Empty;
  
  public ICollection<Product> Products { get; set; } = new List<Product>();
}
