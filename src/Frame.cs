using System.ComponentModel;

namespace SolmeTix;

/// <summary>
/// Base of the frames: view models that the view draws. A frame is hidden while at least one reason
/// hides it.
/// </summary>
public abstract class Frame : INotifyPropertyChanged
{
    private readonly HashSet<string> _hiddenReasons = new();

    public event PropertyChangedEventHandler PropertyChanged;

    public bool Hidden => _hiddenReasons.Count > 0;

    protected void FirePropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public void SetHidden(bool hidden) => SetHidden(hidden, string.Empty);

    public void SetHidden(bool hidden, string reason)
    {
        var wasHidden = Hidden;
        if (hidden)
            _hiddenReasons.Add(reason);
        else
            _hiddenReasons.Remove(reason);

        if (wasHidden != Hidden)
            FirePropertyChanged("Hidden");
    }
}
