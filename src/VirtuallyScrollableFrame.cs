namespace SolmeTix;

/// <summary>
/// Paging of a list: the view asks for the next page when the list is scrolled to its end.
/// </summary>
public class VirtuallyScrollableFrame
{
    public event Action NextPageRequested;
    public event Action<bool> NextPageLoaded;

    public bool Enabled { get; set; }

    /// <summary>
    /// Called by the view when the list is scrolled to its end. Does nothing unless Enabled.
    /// </summary>
    public void RequestNextPage()
    {
        if (Enabled)
            NextPageRequested?.Invoke();
    }

    public void CompleteLoadingNextPage(bool hasNewItems) => NextPageLoaded?.Invoke(hasNewItems);
}
