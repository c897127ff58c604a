/*
 * Adds a length readout to a DfM tool that shows the record's labelled values. The start and end
 * positions are moved by the component placement, and the readout is anchored at the start, aimed
 * along the start-to-end direction and targeted at the end. Each value gets its converter from
 * TcValueConverterFactory. The result is true only when the record had readouts to show.
 */
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Tools;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.DFMInfrastructure;
using Vector = SpaceClaim.Api.V16.Geometry.Vector;

namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy.IndicatorsAndReadouts
{
    public static class TcDfMReadouts
    {
        public static bool CreateReadouts(TsDfmHighlightInfo dfmHighlightInfo, TcDfMTool dfmTool)
        {
            bool result = false;

            if (dfmHighlightInfo.Readouts != null)
            {
                TcPosition readOutStartPosition = new TcTransform(TcSpaceClaimUtils.ComponentPlacement) * dfmHighlightInfo.ReadOutStartPos;
                TcPosition readOutEndPosition = new TcTransform(TcSpaceClaimUtils.ComponentPlacement) * dfmHighlightInfo.ReadOutEndPos;

                Vector vector = (readOutEndPosition.Point - readOutStartPosition.Point);
                // A zero-length vector has no direction, so it falls back to +X; for example,
                // start and end both at (0,0,0) give direction (1,0,0).
                if (Accuracy.LengthIsZero(vector.Magnitude))
                {
                    vector = Vector.Create(1.0, 0.0, 0.0);
                }

                Readout readout = dfmTool.CreateLengthReadout(readOutStartPosition.Point, vector.Direction, false, false);
                readout.IsReadOnly = false;
                readout.UseLeader = dfmHighlightInfo.UseReadOutLeader;

                // Each key becomes a field label. A value whose converter type is not Length gets
                // a null converter.
                var fields = dfmHighlightInfo.Readouts.Keys.Select(key =>
                    new ReadoutField(key, TcValueConverterFactory.GetValueConverter(dfmHighlightInfo.Readouts[key]))
                );
                readout.SetFields(fields.ToArray());
                readout.TargetPoint = readOutEndPosition.Point;

                result = true;
            }
            return result;
        }
    }
}
