/*
 * Subtype of DosClientException distinguished only by its type; every constructor delegates to the
 * base overload taking the same arguments, so HttpStatusCode behaves identically.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class UnknownOAuthStatusCodeException : DosClientException
{
  public UnknownOAuthStatusCodeException()
  {
  }

  public UnknownOAuthStatusCodeException(string message) : base(message)
  {
  }

  /// <summary>
  /// Sets HttpStatusCode without an inner exception.
  /// </summary>
  public UnknownOAuthStatusCodeException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  public UnknownOAuthStatusCodeException(string message, Exception inner) : base(message, inner)
  {
  }
  
  public UnknownOAuthStatusCodeException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
