namespace Valdano.DradaRio.BoostDesign.Addin
{
    /// <summary>
    /// Registers the add-in's sheet metal handlers with the host; resolved from the component
    /// registry when the add-in initializes.
    /// </summary>
    public interface TiSheetMetalHandlersInitializer
    {
        void AddSheetMetalHandlers();
    }
}
