/*
 * Subtype of DosClientException that adds nothing: each of its five constructors hands its
 * arguments to the base constructor with the same signature.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Abstract.Exceptions;

[ExcludeFromCodeCoverage]
public class EntityNotFoundException : DosClientException
{
  public EntityNotFoundException()
  {
  }

  public EntityNotFoundException(string message) : base(message)
  {
  }

  public EntityNotFoundException(string message, int httpStatusCode) : base(message, httpStatusCode)
  {
  }

  /// <summary>
  /// HttpStatusCode stays null here; the next overload also records a code.
  /// </summary>
  public EntityNotFoundException(string message, Exception inner) : base(message, inner)
  {
  }
  
  public EntityNotFoundException(string message, Exception inner, int httpStatusCode) : base(message, inner, httpStatusCode)
  {
  }
}
