using System.ComponentModel;

namespace SolmeTix;

/// <summary>
/// Base of the controllers that modules register. The composition binds one to each frame of type
/// TFrame and unbinds it again.
/// </summary>
public abstract class FrameController<TFrame>
{
    private readonly List<Action> _unsubscribers = new();
    private CancellationTokenSource _tokenSource;

    public TFrame Frame { get; private set; }

    /// <summary>
    /// Binds the controller to the frame and returns what unbinds it.
    /// </summary>
    internal Action BindTo(TFrame frame)
    {
        Frame = frame;
        Bind();
        return Unbind;
    }

    protected abstract void Bind();

    /// <summary>
    /// Drops all that SubscribeOnPropertyChanged subscribed.
    /// </summary>
    protected virtual void Unbind()
    {
        _unsubscribers.ForEach(unsubscribe => unsubscribe());
        _unsubscribers.Clear();
    }

    protected void SubscribeOnPropertyChanged(INotifyPropertyChanged source, string propertyName, Action handler)
    {
        PropertyChangedEventHandler onChanged = (_, e) =>
        {
            if (e.PropertyName == propertyName)
                handler();
        };
        source.PropertyChanged += onChanged;
        _unsubscribers.Add(() => source.PropertyChanged -= onChanged);
    }

    /// <summary>
    /// Cancels the token that was handed out last and hands out a new one.
    /// </summary>
    protected CancellationToken RecreateToken()
    {
        _tokenSource?.Cancel();
        _tokenSource = new CancellationTokenSource();
        return _tokenSource.Token;
    }
}
