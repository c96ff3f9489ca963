/*
 * Subtype of DosClientException that only forwards each constructor to its base counterpart,
 * letting callers catch this case by type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class ForbiddenException : DosClientException
{
  public ForbiddenException()
  {
  }

  public ForbiddenException(string message) : base(message)
  {
  }

  /// <summary>
  /// The base class stores the status code in HttpStatusCode.
  /// </summary>
  public ForbiddenException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  public ForbiddenException(string message, Exception inner) : base(message, inner)
  {
  }
  
  public ForbiddenException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
