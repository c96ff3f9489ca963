/*
 * Base exception for the client's error types, adding an optional HTTP status code to the usual
 * message and inner exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class DosClientException : Exception
{
  /// <summary>
  /// Stays null unless an httpStatusCode overload ran; get-only, so fixed once constructed.
  /// </summary>
  public int? HttpStatusCode { get; }

  public DosClientException()
  {
  }

  public DosClientException(string message) : base(message)
  {
  }

  public DosClientException(string message, int httpStatusCode) : base(message)
  {
    HttpStatusCode = httpStatusCode;
  }

  public DosClientException(string message, Exception inner) : base(message, inner)
  {
  }
  
  public DosClientException(string message, Exception inner, int httpStatusCode) : base(message, inner)
  {
    HttpStatusCode = httpStatusCode;
  }
}
