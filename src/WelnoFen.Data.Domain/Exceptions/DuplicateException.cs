/*
 * Defines an exception type whose three constructors pass their message and inner exception
 * straight to Exception, adding nothing more.
 */
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Data.Domain.Exceptions
{
    [ExcludeFromCodeCoverage]
    public class DuplicateException: Exception
    {
        public DuplicateException() {}
        public DuplicateException(string message) : base(message) { }
        public DuplicateException(string message, Exception inner) : base(message, inner) { }
    }
}
