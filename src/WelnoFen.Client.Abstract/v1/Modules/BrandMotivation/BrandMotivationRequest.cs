using System.Collections.Generic;

namespace WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;

public record BrandMotivationRequest
{
  /// <summary>
  /// Starts as an empty list; an empty request is not sent to the backend.
  /// </summary>
  public ICollection<BrandRequestDetails> Brands { get; set; } = new List<BrandRequestDetails>();
}
