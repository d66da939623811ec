namespace SolmeTix;

/// <summary>
/// Base of the item view models that a list frame shows.
/// </summary>
public abstract class ExtendedItemVM
{
}
