/*
 * Registers both autocomplete controllers, each through a factory that creates a new instance.
 */
namespace SolmeTix;

[Generated]
public partial class AutocompleteModule : Module
{
    public override void RegisterServices(ICompositionBatch batch)
    {
        batch.RegisterController(() => new AutocompleteFrameController());
        batch.RegisterController(() => new AutocompleteFrameLoadingController());
    }
}
