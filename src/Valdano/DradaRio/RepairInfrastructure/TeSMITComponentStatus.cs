/*
 * Lists the three outcomes a component can have after conversion.
 */
namespace Valdano.DradaRio.RepairInfrastructure
{
    /// <summary>
    ///     智能修补组件转换状态
    /// </summary>
    public enum TeSMITComponentStatus
    {
        Skipped,
        ConvertedWithErrors,
        Converted
    }
}
