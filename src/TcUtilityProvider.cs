/*
 * Declares two capability interfaces: one with union, intersection and complement toggles plus a
 * template-option getter for notch creation, one holding a rotation angle.
 */
namespace Valdano.DradaRio.BoostDesign
{
    public interface TiHasNotchCreationOption
    {
        bool EnableUnionOperationOption { get; set; }
        bool EnableIntersectionOperationOption { get; set; }
        bool EnableComplementOperationOption { get; set; }

        Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface.Te2DTemplateCreationOption
            GetTemplateCreationOption();

    }

    public interface TiHasRotationAngle
    {
        double RotationAngle { get; set; }
    }
}
