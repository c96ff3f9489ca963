// Stand-in for the Autodesk Revit API (RevitAPI.dll): the command attribute Revit reads before it runs an external command.
namespace Autodesk.Revit.Attributes;

public enum TransactionMode
{
    Manual = 1
}

[AttributeUsage(AttributeTargets.Class)]
public class TransactionAttribute(TransactionMode mode) : Attribute
{
    public TransactionMode Mode { get; } = mode;
}
