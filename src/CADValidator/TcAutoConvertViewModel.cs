using System;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.BoostDesign.Utilities;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign.CADValidator
{
    /// <summary>
    /// Auto conversion of a part to sheet metal: the user may pick the anchor face, then the part is
    /// converted and its anchor face (the picked one, else the automatically ranked one) is marked.
    /// </summary>
    public class TcAutoConvertViewModel
    {
        private readonly Part mPart;

        public TcAutoConvertViewModel(Part part)
        {
            mPart = part;
        }

        /// <summary>
        /// The auto conversion in progress, started by the auto convert command; null when none.
        /// </summary>
        public static TcAutoConvertViewModel Current { get; private set; }

        public Part Part => mPart;

        /// <summary>
        /// Starts an auto conversion of the part, replacing one in progress.
        /// </summary>
        public static TcAutoConvertViewModel Begin(Part part)
        {
            Current = part == null ? null : new TcAutoConvertViewModel(part);
            return Current;
        }

        /// <summary>
        /// Ends the auto conversion in progress.
        /// </summary>
        public static void End()
        {
            Current = null;
        }

        /// <summary>
        /// The face of the part that carries the anchor face attribute, or null.
        /// </summary>
        public DesignFace FindAnchorFaceByAttribute(TcCADPartGeometry cadGeometry)
        {
            return TcAnchorFaceSelector.GetMarkedAnchorFace(mPart);
        }

        /// <summary>
        /// Marks a face of this part as its anchor face; faces of other parts are refused.
        /// </summary>
        public bool SetAnchorFace(DesignFace face)
        {
            if (face == null || !mPart.Bodies.SelectMany(b => b.Faces).Contains(face))
            {
                return false;
            }

            TcAnchorFaceSelector.MarkAnchorFace(mPart, face);
            return true;
        }

        /// <summary>
        /// Converts the part to sheet metal, if it is not already, and makes sure it has an anchor
        /// face and roll direction. False when the part could not be converted.
        /// </summary>
        public bool Convert()
        {
            if (mPart.SheetMetal == null)
            {
                try
                {
                    mPart.ConvertToSheetMetal();
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }

            if (mPart.SheetMetal == null)
            {
                return false;
            }

            if (FindAnchorFaceByAttribute(null) == null && TcAnchorFaceSelector.SelectAnchorFace(mPart) == null)
            {
                return false;
            }

            TcAnchorFaceSelector.SetRoolDirectionAttribute(mPart);
            return true;
        }
    }
}
