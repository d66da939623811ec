/*
 * Registration side of a composition batch, which modules fill with controller factories.
 */
namespace SolmeTix;

public interface ICompositionBatch
{
    void RegisterController<TFrame>(Func<FrameController<TFrame>> createController);
}
