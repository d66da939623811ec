/*
 * Holds the state of an autocomplete text field: the selected item, a caller-supplied paged
 * loader, an empty-message provider, an error callback and three loading flags. Each of these
 * setters raises a change notification only when the stored value differs. The frame also owns
 * sub-frames for the suggestion list, the clear command, the loading indicator and the empty
 * message. Its explicit IAutocompleteFrame members let controllers work with the untyped item
 * interface. Load results are adapted from List<T> to IList<IAutocompleteItemVM>, and items passed
 * back in are cast to T before they reach the list's data source.
 */
using System.Collections.ObjectModel;

namespace SolmeTix;

[Generated]
public partial class AutocompleteFrame<T> : TextEditorFrame, IAutocompleteFrame where T : AutocompleteItemVM
{
    public delegate Task<List<T>> LoadingFunctionDelegate(string term, int? skip, int? take, CancellationToken cancellationToken);

    #region Value

    private T _value;

    public T Value
    {
        get => _value;
        set
        {
            // T is constrained to a class, so == compares references here: assigning a distinct
            // but equal-looking item still raises the notification.
            if (_value == value)
                return;

            _value = value;
            FirePropertyChanged("Value");
        }
    }

    #endregion

    #region LoadingFunction

    private LoadingFunctionDelegate _loadingFunction;

    public LoadingFunctionDelegate LoadingFunction
    {
        get => _loadingFunction;
        set
        {
            if (_loadingFunction == value)
                return;

            _loadingFunction = value;
            FirePropertyChanged("LoadingFunction");
        }
    }

    #endregion

    #region GetEmptyMessageText

    private Func<string> _getEmptyMessageText;

    public Func<string> GetEmptyMessageText
    {
        get => _getEmptyMessageText;
        set
        {
            if (_getEmptyMessageText == value)
                return;

            _getEmptyMessageText = value;
            FirePropertyChanged("GetEmptyMessageText");
        }
    }

    #endregion

    #region ErrorHandler

    private Action<Exception> _errorHandler;

    public Action<Exception> ErrorHandler
    {
        get => _errorHandler;
        set
        {
            if (_errorHandler == value)
                return;

            _errorHandler = value;
            FirePropertyChanged("ErrorHandler");
        }
    }

    #endregion

    #region VirtualScrollingEnabled

    private bool _virtualScrollingEnabled;

    public bool VirtualScrollingEnabled
    {
        get => _virtualScrollingEnabled;
        set
        {
            if (_virtualScrollingEnabled == value)
                return;

            _virtualScrollingEnabled = value;
            FirePropertyChanged("VirtualScrollingEnabled");
        }
    }

    #endregion

    #region LoadOnFocus

    private bool _loadOnFocus;

    public bool LoadOnFocus
    {
        get => _loadOnFocus;
        set
        {
            if (_loadOnFocus == value)
                return;

            _loadOnFocus = value;
            FirePropertyChanged("LoadOnFocus");
        }
    }

    #endregion

    #region LoadOnBind  

    private bool _loadOnBind;

    public bool LoadOnBind
    {
        get => _loadOnBind;
        set
        {
            if (_loadOnBind == value)
                return;

            _loadOnBind = value;
            FirePropertyChanged("LoadOnBind");
        }
    }

    #endregion


    #region Items

    /// <summary>
    /// Created once with the frame and never replaced; only its DataSource changes.
    /// </summary>
    public ListFrame<T> Items { get; } = new();

    #endregion

    #region ClearField

    public CommandFrame ClearField { get; } = new();

    #endregion

    #region LoadingIndicator

    public IndicatorFrame LoadingIndicator { get; } = new();

    #endregion

    #region EmptyMessage

    public TextFrame EmptyMessage { get; } = new();

    #endregion


    #region IAutocompleteFrame Implementation

    IListFrame IAutocompleteFrame.Items => Items;
    /// <summary>
    /// Assigning an item that is not a T stores null through the as cast, which clears the
    /// selection.
    /// </summary>
    IAutocompleteItemVM IAutocompleteFrame.Value { get => Value; set => Value = value as T; }
    Func<string, int?, int?, CancellationToken, Task<IList<IAutocompleteItemVM>>> IAutocompleteFrame.LoadingFunction => GetLoadingFunction;
    
    /// <summary>
    /// Awaits the typed loader and upcasts each item into a new list; a null result passes through
    /// as null rather than an empty list.
    /// </summary>
    private async Task<IList<IAutocompleteItemVM>> GetLoadingFunction(string term, int? skip, int? take, CancellationToken cancellationToken)
    {
        var result = await LoadingFunction(term, skip, take, cancellationToken);
        return result?.Select(x => (IAutocompleteItemVM)x).ToList();
    }

    void IAutocompleteFrame.UpdateDataSource(IList<IAutocompleteItemVM> items)
    {
        // Builds a fresh ObservableCollection and replaces the whole source; an item that is not a
        // T becomes a null entry.
        Items.DataSource = items.Select(x => x as T).ToObservableCollection();
    }

    void IAutocompleteFrame.AddItemsToDataSource(IList<IAutocompleteItemVM> items)
    {
        // Expects the source to be an ICollection<T>, as UpdateDataSource and ClearDataSource
        // leave it, and appends in place so already loaded pages stay.
        var dataSourceCollection = (ICollection<T>)Items.DataSource;
        dataSourceCollection.AddRange(items.Select(x => x as T));
    }

    void IAutocompleteFrame.ClearDataSource()
    {
        // Sets an empty collection rather than null, so a later AddItemsToDataSource still has a
        // collection to append to.
        Items.DataSource = new ObservableCollection<T>();
    }

    public object GetSubFrameByName(string name) => FramesPropertyGetterCache.GetSubFrameOfType(this, name);

    void IAutocompleteFrame.SetOnClick(Action<IAutocompleteItemVM> onClick)
    {
        Items.ItemClick = onClick;
    }
    #endregion
}
