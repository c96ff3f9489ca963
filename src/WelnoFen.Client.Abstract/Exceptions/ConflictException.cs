/*
 * Subtype of DosClientException; each constructor forwards its arguments unchanged to the matching
 * base constructor and adds no state of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class ConflictException : DosClientException
{
  public ConflictException()
  {
  }

  public ConflictException(string message) : base(message)
  {
  }

  /// <summary>
  /// One of two overloads here that leave HttpStatusCode non-null.
  /// </summary>
  public ConflictException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  public ConflictException(string message, Exception inner) : base(message, inner)
  {
  }
  
  public ConflictException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
