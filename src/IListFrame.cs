/*
 * A list frame's items, hiding, paging access, and a frame shown when its source is empty.
 */
using System.Collections;

namespace SolmeTix;

public interface IListFrame
{
    ICollection DataSource { get; }
    void SetHidden(bool hidden);
    void WithVirtualScrolling();
    VirtuallyScrollableFrame AsVirtuallyScrollable();
    void AttachEmptySourceFrame(Frame frame);
}
