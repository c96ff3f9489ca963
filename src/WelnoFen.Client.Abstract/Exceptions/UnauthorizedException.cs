/*
 * Subtype of DosClientException whose constructors only delegate to the base ones, so it carries
 * the same message, inner exception and optional status code.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class UnauthorizedException : DosClientException
{
  /// <summary>
  /// Leaves HttpStatusCode null and uses the default Exception message.
  /// </summary>
  public UnauthorizedException()
  {
  }

  public UnauthorizedException(string message) : base(message)
  {
  }

  public UnauthorizedException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  public UnauthorizedException(string message, Exception inner) : base(message, inner)
  {
  }
  
  public UnauthorizedException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
