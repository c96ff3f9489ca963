/*
 * Subtype of DosClientException whose constructors mirror the base ones one for one, so catch
 * handlers can tell this failure apart by type alone.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class FailedChallengeResponseException : DosClientException
{
  public FailedChallengeResponseException()
  {
  }

  public FailedChallengeResponseException(string message) : base(message)
  {
  }

  public FailedChallengeResponseException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  public FailedChallengeResponseException(string message, Exception inner) : base(message, inner)
  {
  }
  
  /// <summary>
  /// Sets both InnerException and HttpStatusCode through the base class.
  /// </summary>
  public FailedChallengeResponseException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
