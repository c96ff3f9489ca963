using System.Diagnostics;

namespace Landeno.MathTypes
{
    /// <summary>
    /// Reports failed checks through <see cref="Trace"/>. Execution always goes on: callers
    /// handle the failed case themselves after reporting it.
    /// </summary>
    public static class MathTypesModule
    {
        public static void Assert<T>(T sender, bool condition, string? message = null)
        {
            if (!condition)
            {
                Fail(sender, message ?? "Assertion failed");
            }
        }

        public static void Fail<T>(T sender, string message)
        {
            var source = sender is System.Type type ? type.FullName : sender?.ToString();
            Trace.TraceError("Landeno.MathTypes: {0} ({1})", message, source);
        }
    }
}
