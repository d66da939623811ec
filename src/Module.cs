/*
 * Base of modules, which add their controllers to a composition batch.
 */
namespace SolmeTix;

public abstract class Module
{
    public abstract void RegisterServices(ICompositionBatch batch);
}
