/*
 * Subtype of DosClientException with no members of its own; all five constructors pass through to
 * the base overload of the same shape.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class InactiveOAuthTokenException : DosClientException
{
  public InactiveOAuthTokenException()
  {
  }

  public InactiveOAuthTokenException(string message) : base(message)
  {
  }

  public InactiveOAuthTokenException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  /// <summary>
  /// Keeps the cause in InnerException but leaves HttpStatusCode null.
  /// </summary>
  public InactiveOAuthTokenException(string message, Exception inner) : base(message, inner)
  {
  }
  
  public InactiveOAuthTokenException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
