namespace SolmeTix;

/// <summary>
/// Collects the controllers that modules register, and binds them to the frames that the host binds.
/// </summary>
public class CompositionBatch : ICompositionBatch
{
    private readonly List<Func<object, Action>> _binders = new();
    private readonly Dictionary<object, List<Action>> _unbinders = new();

    public void RegisterController<TFrame>(Func<FrameController<TFrame>> createController)
    {
        _binders.Add(frame => frame is TFrame typedFrame ? createController().BindTo(typedFrame) : null);
    }

    /// <summary>
    /// Creates and binds each registered controller whose frame type the frame has.
    /// </summary>
    public void Bind(object frame)
    {
        _unbinders[frame] = _binders.Select(bind => bind(frame)).Where(unbind => unbind is not null).ToList();
    }

    public void Unbind(object frame)
    {
        if (_unbinders.Remove(frame, out var unbinders))
            unbinders.ForEach(unbind => unbind());
    }
}
