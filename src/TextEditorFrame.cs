namespace SolmeTix;

public class TextEditorFrame : Frame, ITextEditorFrame
{
    private string _text = string.Empty;

    public string Text
    {
        get => _text;
        set
        {
            if (_text == value)
                return;

            _text = value;
            FirePropertyChanged("Text");
        }
    }

    private bool _active;

    /// <summary>
    /// Set by the view when the editor gains or loses the focus.
    /// </summary>
    public bool Active
    {
        get => _active;
        set
        {
            if (_active == value)
                return;

            _active = value;
            FirePropertyChanged("Active");
        }
    }
}
