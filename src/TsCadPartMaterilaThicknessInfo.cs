/*
 * Pairs a material name and thickness with a validity flag that is stored, not computed.
 */
namespace Valdano.DradaRio.BoostDesign
{
    public struct TsCadPartMaterilaThicknessInfo
    {
        public string MaterialName { get; set; }

        public double Thickness { get; set; }

        public bool IsThicknessValid { get; set; }
    }
}
