/*
 * Maps TePunch3DFormType values to localized display text taken from CadViewResources.
 * TcPunchToolConverterBase.GetValueString calls this when it turns a form type into display text.
 */
using System;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;

namespace Valdano.DradaRio.BoostDesign
{
    public static class TcPunch3DFormTypeExtensions
    {
        /// <summary>
        /// Uses a one-to-one switch in which each listed value returns the resource named
        /// TePunch3DFormType_ followed by the member name. For example, CUP_OBLONG returns
        /// CadViewResources.TePunch3DFormType_CUP_OBLONG. A new enum member needs its own case and
        /// resource entry here. Without them, turning it into display text throws instead of
        /// showing a name.
        /// </summary>
        public static string AsDisplayString(this TePunch3DFormType formType)
        {
            switch (formType)
            {
                // UNDEFINED has its own resource text, so an unset form type still displays
                // without throwing.
                case TePunch3DFormType.UNDEFINED:
                    return CadViewResources.TePunch3DFormType_UNDEFINED;

                case TePunch3DFormType.BRIDGE_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_BRIDGE_RECTANGLE;

                case TePunch3DFormType.CARD_GUIDE_DOUBLE_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_CARD_GUIDE_DOUBLE_RECTANGLE;

                case TePunch3DFormType.CENTER_BOSS_CIRCLE:
                    return CadViewResources.TePunch3DFormType_CENTER_BOSS_CIRCLE;

                case TePunch3DFormType.COUNTERSINK_CIRCLE:
                    return CadViewResources.TePunch3DFormType_COUNTERSINK_CIRCLE;

                case TePunch3DFormType.CUP_CIRCLE:
                    return CadViewResources.TePunch3DFormType_CUP_CIRCLE;

                case TePunch3DFormType.CUP_OBLONG:
                    return CadViewResources.TePunch3DFormType_CUP_OBLONG;

                case TePunch3DFormType.CUP_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_CUP_RECTANGLE;

                case TePunch3DFormType.CUP_SQUARE:
                    return CadViewResources.TePunch3DFormType_CUP_SQUARE;

                case TePunch3DFormType.EXTRUSION_CIRCLE:
                    return CadViewResources.TePunch3DFormType_EXTRUSION_CIRCLE;

                case TePunch3DFormType.EXTRUSION_OBLONG:
                    return CadViewResources.TePunch3DFormType_EXTRUSION_OBLONG;

                case TePunch3DFormType.EXTRUSION_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_EXTRUSION_RECTANGLE;

                case TePunch3DFormType.EXTRUSION_SQUARE:
                    return CadViewResources.TePunch3DFormType_EXTRUSION_SQUARE;

                case TePunch3DFormType.FORM_COUNTERSINK_CIRCLE:
                    return CadViewResources.TePunch3DFormType_FORM_COUNTERSINK_CIRCLE;

                case TePunch3DFormType.KNOCK_OUT_CIRCLE:
                    return CadViewResources.TePunch3DFormType_KNOCK_OUT_CIRCLE;

                case TePunch3DFormType.KNOCK_OUT_OBLONG:
                    return CadViewResources.TePunch3DFormType_KNOCK_OUT_OBLONG;

                case TePunch3DFormType.KNOCK_OUT_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_KNOCK_OUT_RECTANGLE;

                case TePunch3DFormType.KNOCK_OUT_SQUARE:
                    return CadViewResources.TePunch3DFormType_KNOCK_OUT_SQUARE;

                case TePunch3DFormType.LOUVER_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_LOUVER_RECTANGLE;

                case TePunch3DFormType.PUNCH_CIRCLE:
                    return CadViewResources.TePunch3DFormType_PUNCH_CIRCLE;

                case TePunch3DFormType.PUNCH_OBLONG:
                    return CadViewResources.TePunch3DFormType_PUNCH_OBLONG;

                case TePunch3DFormType.PUNCH_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_PUNCH_RECTANGLE;

                case TePunch3DFormType.PUNCH_SQUARE:
                    return CadViewResources.TePunch3DFormType_PUNCH_SQUARE;

                case TePunch3DFormType.THREAD_PUNCH_CIRCLE:
                    return CadViewResources.TePunch3DFormType_THREAD_PUNCH_CIRCLE;

                case TePunch3DFormType.ROUNDED_LOUVER_RECTANGLE:
                    return CadViewResources.TePunch3DFormType_ROUNDED_LOUVER_RECTANGLE;

                case TePunch3DFormType.DIMPLE_CIRCLE:
                    return CadViewResources.TePunch3DFormType_DIMPLE_CIRCLE;

                // Any value without a case throws NotSupportedException, including an integer cast
                // to the enum that matches no member. Callers that display arbitrary values should
                // expect this exception.
                default:
                    throw new NotSupportedException("Specified type for TePunch3DFormType found!");
            }
        }
    }
}
