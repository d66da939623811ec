namespace SolmeTix;

/// <summary>
/// Marks the classes and interfaces of the control.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
public sealed class GeneratedAttribute : Attribute
{
}
