/*
 * Turns a sheet geometry failure into a list of result entries. It reads the failure's type, sub
 * type and sub error types, picks a part state from the type, and builds each entry with the Catia
 * error type. Two types expand into one entry per sub error type when any are given. Every other
 * type, including unlisted ones, yields exactly one entry.
 */
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
using System.Collections.Generic;
using System.Linq;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    public static class TcCADPartBuilderHelper
    {
        /// <summary>
        /// Passes the exception's three properties to GetResultInfos and returns its list
        /// unchanged.
        /// </summary>
        public static IEnumerable<TsResultInfo> GetExceptionResultInfos(TcSheetPartGeometryException geometryException)
        {
            return GetResultInfos(geometryException.SheetGeometryExceptionType,
                geometryException.SubTypeInfo, geometryException.CadErrorSubTypeInfos);
        }

        /// <summary>
        /// Every branch adds at least one entry, so the returned list is never empty. The error
        /// type is always Catia; only the part state and sub type vary by branch.
        /// </summary>
        public static IEnumerable<TsResultInfo> GetResultInfos(TeSheetGeometryExceptionType excetionType, TeCADErrorSubTypeInfo subTypeInfo,
            IEnumerable<TeCADErrorSubTypeInfo> subErrorTypes)
        {
            var resultInfos = new List<TsResultInfo>();
            switch (excetionType)
            {
                case TeSheetGeometryExceptionType.ThicknessReferencedShellsMissing:
                    // Sub error types take precedence over subTypeInfo. Three sub types give three
                    // MissingThickness entries and subTypeInfo is ignored. A null or empty
                    // sequence falls back to one entry that carries subTypeInfo.
                    if (subErrorTypes != null && subErrorTypes.Any())
                    {
                        resultInfos.AddRange(subErrorTypes.Select(e => GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia,
                            ValdanoTechInfraInterface.TeCADPartState.MissingThickness, e)));
                    }
                    else
                    {
                        resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.MissingThickness, subTypeInfo));
                    }
                    break;
                // Uses the same expansion as the thickness case, with SurfaceModelDouble as the
                // state. With no sub error types, one entry carries subTypeInfo.
                case TeSheetGeometryExceptionType.DoubledSurfaceModelsChecked:
                    if (subErrorTypes != null && subErrorTypes.Any())
                    {
                        resultInfos.AddRange(subErrorTypes.Select(e => GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia,
                            ValdanoTechInfraInterface.TeCADPartState.SurfaceModelDouble, e)));
                    }
                    else
                    {
                        resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia,
                            ValdanoTechInfraInterface.TeCADPartState.SurfaceModelDouble, subTypeInfo));
                    }
                    break;
                // From here on, subErrorTypes is not read. Each case adds one entry built from
                // subTypeInfo and the part state matching the exception type.
                case TeSheetGeometryExceptionType.FileExportFailed:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.FileExportFailed, subTypeInfo));
                    break;
                case TeSheetGeometryExceptionType.ExistingSketch:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.Sketch, subTypeInfo));
                    break;
                case TeSheetGeometryExceptionType.InvalidPrimitiveCount:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.InvalidPrimitiveCount, subTypeInfo));
                    break;
                case TeSheetGeometryExceptionType.InvalidPrimitive:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.InvalidPrimitive, subTypeInfo));
                    break;
                case TeSheetGeometryExceptionType.InvalidPrimitiveOrientation:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.InvalidPrimitiveOrientation, subTypeInfo));
                    break;
                case TeSheetGeometryExceptionType.FlangeAngleExists:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.FlangeAngle, subTypeInfo));
                    break;
                case TeSheetGeometryExceptionType.Other:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.Other, subTypeInfo));
                    break;
                case TeSheetGeometryExceptionType.TubeToFlange:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.TubeToFlange, subTypeInfo));
                    break;
                // Any exception type without its own case maps to the Unknown state, so callers
                // still get one entry.
                default:
                    resultInfos.Add(GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType.Catia, ValdanoTechInfraInterface.TeCADPartState.Unknown, subTypeInfo));
                    break;
            }

            // AddRange has already enumerated the Select projections, so the caller gets a filled
            // list and not a deferred query.
            return resultInfos;
        }

        /// <summary>
        /// All entries are built through this constructor wrapper, so every result entry is created
        /// in one place.
        /// </summary>
        private static TsResultInfo GetResultInfo(ValdanoTechInfraInterface.TeCADErrorType cadErrorType,
            ValdanoTechInfraInterface.TeCADPartState exceptionState, TeCADErrorSubTypeInfo errorSubTypeInfo)
        {
            return new TsResultInfo(cadErrorType, exceptionState, errorSubTypeInfo);
        }
    }
}
