/*
 * Drives suggestion loading for an autocomplete frame. Changes to text, focus and the loading
 * flags all lead into OnTextChanged. When the list should be hidden, it clears everything;
 * otherwise it starts a load, debouncing later typing through a timer. Reaching the end of the
 * list calls LoadData with the current item count as skip. Each load replaces the cancellation
 * token, so only the latest request's continuations touch the indicator and the data source.
 * Unbind detaches the paging events and disposes both timers.
 */
using System.Collections;
using System.Collections.ObjectModel;

namespace SolmeTix;

[Generated]
public partial class AutocompleteFrameLoadingController : FrameController<IAutocompleteFrame>
{
    #region Members

    private ITimer _delayTimer;
    private ITimer _loadingIndicatorShowTimer;
    private VirtuallyScrollableFrame _virtuallyScrollableFrame;

    /// <summary>
    /// Page size requested when virtual scrolling is on.
    /// </summary>
    private const int TAKE = 20;

    #endregion

    #region BindUnbind

    protected override void Bind()
    {
        Frame.Items.WithVirtualScrolling();
        _virtuallyScrollableFrame = Frame.Items.AsVirtuallyScrollable();
        _virtuallyScrollableFrame.NextPageRequested += OnNextPageRequested;
        _virtuallyScrollableFrame.NextPageLoaded += OnNextPageLoaded;

        SubscribeOnPropertyChanged(Frame, nameof(Frame.Text), OnTextChanged);
        SubscribeOnPropertyChanged(Frame, nameof(Frame.VirtualScrollingEnabled), UpdateVirtualScrollingEnabled);
        SubscribeOnPropertyChanged(Frame, nameof(Frame.LoadOnFocus), OnLoadOnFocusChanged);
        SubscribeOnPropertyChanged(Frame, nameof(Frame.LoadOnBind), OnLoadOnBindChanged);
        SubscribeOnPropertyChanged(Frame, nameof(Frame.Active), OnFocusChanged);

        OnTextChanged();
        Frame.Items.AttachEmptySourceFrame(Frame.EmptyMessage);
    }

    protected override void Unbind()
    {
        if (_virtuallyScrollableFrame is not null)
        {
            _virtuallyScrollableFrame.NextPageRequested -= OnNextPageRequested;
            _virtuallyScrollableFrame.NextPageLoaded -= OnNextPageLoaded;
        }

        _delayTimer?.Dispose();
        _loadingIndicatorShowTimer?.Dispose();

        base.Unbind();
    }

    private void OnNextPageRequested()
    {
        // Skip equals the number of items already shown; with 40 loaded, the next request asks for
        // 20 items starting at 40.
        LoadData((Frame.Items.DataSource as ICollection).Count);
    }

    private void OnNextPageLoaded(bool hasNewItems)
    {
        if (_virtuallyScrollableFrame is null)
            return;

        // Paging stays on only if the last page brought items and the flag still allows it.
        _virtuallyScrollableFrame.Enabled = hasNewItems && Frame.VirtualScrollingEnabled;
    }

    #endregion

    private void OnTextChanged()
    {
        // Example: with blank text, LoadOnFocus true and the field active, the list stays visible
        // so it can show unfiltered suggestions.
        Frame.Items.SetHidden(string.IsNullOrWhiteSpace(Frame.Text) && !(Frame.LoadOnFocus && Frame.Active) && !Frame.LoadOnBind);
        // The empty message is hidden for blank text even when the list is shown on focus or bind.
        Frame.EmptyMessage.SetHidden(string.IsNullOrWhiteSpace(Frame.Text), "message");

        // With nothing to search, the pending delayed load is dropped, running loads are cancelled by
        // replacing the token, and the list is emptied.
        if (string.IsNullOrWhiteSpace(Frame.Text) && !(Frame.LoadOnFocus && Frame.Active) && !Frame.LoadOnBind)
        {
            _delayTimer?.Dispose();
            _loadingIndicatorShowTimer?.Dispose();

            RecreateToken();
            Frame.LoadingIndicator.Exists = false;
            Frame.ClearDataSource();
            return;
        }

        // _delayTimer stays null until the first call that gets past the clearing branch, so only
        // that call loads at once. Later calls dispose and reschedule the timer, so a load starts
        // after a delay of 200 with no further change.
        var loadStarted = false;
        if (_delayTimer is null)
        {
            LoadData();
            loadStarted = true;
        }

        _delayTimer?.Dispose();
        _delayTimer = Timer.Main.ScheduleAction(() =>
        {
            if (!loadStarted)
                LoadData();
        }, 200);
    }

    private void LoadData(int skip = 0)
    {
        // Set in Bind before the first OnTextChanged, so it is not null here; paging is switched
        // off while a load starts.
        _virtuallyScrollableFrame.Enabled = false;
        // Only first-page loads schedule the indicator, and only after a delay of 200, so page
        // appends never show it and quick loads avoid a flash.
        if (skip == 0)
        {
            _loadingIndicatorShowTimer?.Dispose();
            _loadingIndicatorShowTimer = Timer.Main.ScheduleAction(() =>
            {
                Frame.LoadingIndicator.Exists = true;
            }, 200);
        }

        // RecreateToken gives each request a new token, so a newer request supersedes the older
        // one, and a superseded request's continuations leave the newer one's state alone.
        var token = RecreateToken();
        // With virtual scrolling off, skip and take are both null, asking the loader for the full
        // result; with it on, take is TAKE items starting at skip.
        Frame.LoadingFunction(Frame.Text, Frame.VirtualScrollingEnabled ? skip : null, Frame.VirtualScrollingEnabled ? TAKE : null, token)
            .OnContinueOnUI(() =>
            {
                if (token.IsCancellationRequested)
                    return;
                // Cancels the pending show so a load that finished in time never displays the
                // indicator.
                _loadingIndicatorShowTimer?.Dispose();
                Frame.LoadingIndicator.Exists = false;
            })
            .OnFaultOnUI(ex =>
            {
                if (token.IsCancellationRequested)
                    return;
                // Reports the page as yielding nothing before passing the exception to the
                // optional handler.
                _virtuallyScrollableFrame?.CompleteLoadingNextPage(false);
                Frame.ErrorHandler?.Invoke(ex);
            })
            .OnCompletedOnUI(items =>
            {
                if (token.IsCancellationRequested)
                    return;
                // A null result is treated as an empty collection.
                ObservableCollection<IAutocompleteItemVM> collection = items?.ToObservableCollection() ?? new ObservableCollection<IAutocompleteItemVM>();

                // skip 0 means a new search and replaces the list; any other skip appends a page.
                if (skip == 0)
                    Frame.UpdateDataSource(collection);
                else
                    Frame.AddItemsToDataSource(collection);

                // Passes true only when this page returned at least one item.
                _virtuallyScrollableFrame?.CompleteLoadingNextPage(!items.IsNullOrEmpty());
            });
    }

    private void UpdateVirtualScrollingEnabled()
    {
        if (_virtuallyScrollableFrame is not null)
            _virtuallyScrollableFrame.Enabled = Frame.VirtualScrollingEnabled;
    }

    private void OnLoadOnFocusChanged()
    {
        // Only switching the flag on triggers a reload; switching it off leaves the list until the
        // next text change.
        if (!Frame.LoadOnFocus)
            return;

        OnTextChanged();
    }

    private void OnLoadOnBindChanged()
    {
        // Same rule as LoadOnFocus: only enabling the flag re-evaluates the list.
        if (!Frame.LoadOnBind)
            return;

        OnTextChanged();
    }

    private void OnFocusChanged()
    {
        // Reacts only to gaining focus while LoadOnFocus is set; losing focus changes nothing.
        if (!Frame.LoadOnFocus || !Frame.Active)
            return;

        OnTextChanged();
    }
}
