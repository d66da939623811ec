/*
 * Abstract base for autocomplete list items, with no members of its own.
 */
namespace SolmeTix;

[Generated]
public abstract partial class AutocompleteItemVM : ExtendedItemVM, IAutocompleteItemVM
{
    protected AutocompleteItemVM()
    {
    }
}
