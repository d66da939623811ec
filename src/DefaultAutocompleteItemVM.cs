/*
 * List item that shows one line of text, set through the constructor.
 */
namespace SolmeTix;

[Generated]
public partial class DefaultAutocompleteItemVM : AutocompleteItemVM
{
    public TextFrame Text { get; } = new();

    public DefaultAutocompleteItemVM(string text)
    {
        Text.Text = text;
    }
}
