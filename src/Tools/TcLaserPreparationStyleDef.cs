/*
 * Supplies display styles for drawing. Each internal getter forwards to a private property, and
 * that property builds a new GraphicStyle on every call. Callers therefore receive independent
 * objects, so changing one returned style leaves later calls and other callers unaffected. Every
 * style uses a WhiteSmoke fill and a line width of 2, except the contour direction style.
 */
using System.Drawing;
using SpaceClaim.Api.V16.Modeler;
using Valdano.DradaRio.BendProcessDataModel.Interfaces;
using SpaceClaim.Api.V16.Display;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    public static class TcLaserPreparationStyleDef
    {
        /// <summary>
        /// The six internal getters only forward to the matching private property, so their results
        /// keep the property's new-instance-per-call behavior.
        /// </summary>
        internal static GraphicStyle GetContourStyle()
        {
            return ContourStyle;
        }

        internal static GraphicStyle GetNonSequencedStyle()
        {
            return NonSequencedStyle;
        }

        internal static GraphicStyle GetCurrentSequenceStyle()
        {
            return CurrentSequenceStyle;
        }

        internal static GraphicStyle GetLaserPathStyle()
        {
            return LaserPathStyle;
        }

        internal static GraphicStyle GetContourDirectionStyle()
        {
            return ContourDirectionStyle;
        }

        internal static GraphicStyle GetCursorRayStyle()
        {
            return CursorRayStyle;
        }

        /// <summary>
        /// Same fill, line color and width as NonSequencedStyle, but it is still built as a
        /// separate instance, so the two never share state.
        /// </summary>
        private static GraphicStyle CursorRayStyle
        {
            get
            {
                return new GraphicStyle
                {
                    FillColor = Color.WhiteSmoke,
                    LineColor = Color.Black,
                    LineWidth = 2f
                };
            }
        }

        private static GraphicStyle ContourStyle
        {
            get
            {
                return new GraphicStyle
                {
                    FillColor = Color.WhiteSmoke,
                    LineColor = Color.Blue,
                    LineWidth = 2f
                };
            }
        }

        private static GraphicStyle NonSequencedStyle
        {
            get
            {
                return new GraphicStyle
                {
                    FillColor = Color.WhiteSmoke,
                    LineColor = Color.Black,
                    LineWidth = 2f
                };
            }
        }

        /// <summary>
        /// Differs from ContourStyle only in its red line color.
        /// </summary>
        private static GraphicStyle CurrentSequenceStyle
        {
            get
            {
                return new GraphicStyle
                {
                    FillColor = Color.WhiteSmoke,
                    LineColor = Color.Red,
                    LineWidth = 2f
                };
            }
        }

        private static GraphicStyle LaserPathStyle
        {
            get
            {
                return new GraphicStyle
                {
                    FillColor = Color.WhiteSmoke,
                    LineColor = Color.DarkBlue,
                    LineWidth = 2f
                };
            }
        }

        /// <summary>
        /// Fill and line are both transparent, leaving the yellow text color as the only visible
        /// color. The width of 4 is still set, even though the line color is transparent.
        /// </summary>
        private static GraphicStyle ContourDirectionStyle
        {
            get
            {
                return new GraphicStyle
                {
                    FillColor = Color.Transparent,
                    TextColor = Color.Yellow,
                    LineColor = Color.Transparent,
                    LineWidth = 4
                };
            }
        }

    }
}
