/*
 * Wires user actions: keeps the empty-message text in step with its provider, makes a clicked
 * suggestion the value, and makes the clear command empty the text.
 */
namespace SolmeTix;

[Generated]
public partial class AutocompleteFrameController : FrameController<IAutocompleteFrame>
{
    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, nameof(Frame.GetEmptyMessageText), UpdateEmptyMessage);
        // Runs once at bind so the provider already set applies immediately.
        UpdateEmptyMessage();

        Frame.SetOnClick(OnClick);
        Frame.ClearField.Execute = OnClear;
    }

    private void UpdateEmptyMessage()
    {
        Frame.EmptyMessage.Text = Frame.GetEmptyMessageText?.Invoke();
    }

    private void OnClick(IAutocompleteItemVM itemVM)
    {
        Frame.Value = itemVM;
    }

    private void OnClear()
    {
        Frame.Text = string.Empty;
    }
}
