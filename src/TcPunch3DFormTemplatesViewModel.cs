/*
 * Holds the user's settings for placing a 2D form template: rotation angle, file path and
 * operation option flags. GetTemplateCreationOption turns the flags into one
 * Te2DTemplateCreationOption value.
 */
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcPunch3DFormTemplatesViewModel : TcBaseViewModel, TiHasRotationAngle, TiHasNotchCreationOption
    {
        public double RotationAngle { get; set; }
        public string FilePath { get; set; }
        public bool EnableUnionOperationOption { get; set; }
        public bool EnableIntersectionOperationOption { get; set; }
        public bool EnableComplementOperationOption { get; set; }

        /// <summary>
        /// Complement takes precedence when both Complement and Intersection are enabled. With
        /// neither enabled the result is None, whatever the union flag holds.
        /// </summary>
        public Te2DTemplateCreationOption GetTemplateCreationOption()
        {
            var tc2DTemplateCreationOption = Te2DTemplateCreationOption.None;
            if (EnableComplementOperationOption)
            {
                tc2DTemplateCreationOption = Te2DTemplateCreationOption.Complement;
            }
            else if (EnableIntersectionOperationOption)
            {
                tc2DTemplateCreationOption = Te2DTemplateCreationOption.Intersection;
            }

            return tc2DTemplateCreationOption;
        }
    }
}
