/*
 * Declares an exception type that adds no state of its own, so catch blocks can tell it apart only
 * by its type.
 */
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Data.Domain.Exceptions
{
    [ExcludeFromCodeCoverage]
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException() {}
        public EntityNotFoundException(string message) : base(message) { }
        public EntityNotFoundException(string message, Exception inner) : base(message, inner) { }
    }
}
