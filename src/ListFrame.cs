using System.Collections;

namespace SolmeTix;

public class ListFrame<T> : Frame, IListFrame
{
    private VirtuallyScrollableFrame _virtuallyScrollableFrame;

    public ICollection DataSource { get; set; }

    /// <summary>
    /// Invoked by the view with the item that is clicked.
    /// </summary>
    public Action<T> ItemClick { get; set; }

    /// <summary>
    /// Shown by the view in place of the items while the source is empty, unless it is hidden.
    /// </summary>
    public Frame EmptySourceFrame { get; private set; }

    public void WithVirtualScrolling() => _virtuallyScrollableFrame ??= new VirtuallyScrollableFrame();

    /// <summary>
    /// Null until WithVirtualScrolling is called.
    /// </summary>
    public VirtuallyScrollableFrame AsVirtuallyScrollable() => _virtuallyScrollableFrame;

    public void AttachEmptySourceFrame(Frame frame) => EmptySourceFrame = frame;
}
