/*
 * Subtype of DosClientException that adds no fields or logic, forwarding all five constructors to
 * the matching base constructors.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class UnsuccessfulRequestException : DosClientException
{
  public UnsuccessfulRequestException()
  {
  }

  public UnsuccessfulRequestException(string message) : base(message)
  {
  }

  public UnsuccessfulRequestException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  public UnsuccessfulRequestException(string message, Exception inner) : base(message, inner)
  {
  }
  /// <summary>
  /// The fullest overload: message, cause and status code all reach the base class, so
  /// HttpStatusCode is non-null.
  /// </summary>
  public UnsuccessfulRequestException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
