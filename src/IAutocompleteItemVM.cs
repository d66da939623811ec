/*
 * Marker interface for autocomplete item view models; it has no members.
 */
namespace SolmeTix;

public interface IAutocompleteItemVM
{
}
