/*
 * Contract between an autocomplete frame and its controllers, expressed in terms of the untyped
 * item interface. Its read-only members expose sub-frames, flags and callbacks. Its internal
 * methods let controllers replace, extend or empty the list source and set the click handler,
 * without exposing these operations outside the assembly.
 */
namespace SolmeTix;

[Generated]
public partial interface IAutocompleteFrame : ITextEditorFrame
{
    /// <summary>
    /// The selected suggestion.
    /// </summary>
    IAutocompleteItemVM Value { get; set; }
    IListFrame Items { get; }
    CommandFrame ClearField { get; }
    IndicatorFrame LoadingIndicator { get; }
    TextFrame EmptyMessage { get; }
    Action<Exception> ErrorHandler { get; }
    bool VirtualScrollingEnabled { get; }
    bool LoadOnFocus { get; }
    bool LoadOnBind { get; }
    Func<string, int?, int?, CancellationToken, Task<IList<IAutocompleteItemVM>>> LoadingFunction { get; }
    Func<string> GetEmptyMessageText { get; }

    internal void UpdateDataSource(IList<IAutocompleteItemVM> items);
    internal void AddItemsToDataSource(IList<IAutocompleteItemVM> items);
    internal void ClearDataSource();
    internal void SetOnClick(Action<IAutocompleteItemVM> onClick);
}
