namespace SolmeTix;

/// <summary>
/// A scheduled action. Disposing it stops the action for good.
/// </summary>
public interface ITimer : IDisposable
{
}
