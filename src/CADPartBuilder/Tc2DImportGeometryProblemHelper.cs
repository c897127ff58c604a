/*
 * Reads 2D import problem markers stored as text attributes on a part's import datum plane.
 * GetImportDatumPlane finds that plane, either from a modeler part or through a CAD part's
 * component. The other methods take that plane and either parse comma-separated
 * TeCADErrorSubTypeInfo names from it or test entries marked "IsIgnored". A null plane gives an
 * empty sequence or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    public static class Tc2DImportGeometryProblemHelper
    {
        public static DatumPlane GetImportDatumPlane(TcModelerPart modelerPart)
        {
            if (modelerPart != null)
            {
                var part = modelerPart.GetFoldedSpaceClaimPart();
                if (part != null)
                {
                    // Both conditions must hold: the plane has an "Import_Plane" attribute key and
                    // is named "2D Import" in any letter case. If several planes match, the first
                    // is returned; if none match, the result is null.
                    var datums = from datum in part.DatumPlanes
                        where datum.TextAttributes.ContainsKey("Import_Plane") &&
                              datum.Name.Equals("2D Import", StringComparison.InvariantCultureIgnoreCase)
                        select datum;
                    if (datums.Any())
                        return datums.FirstOrDefault();
                }
            }

            return null;
        }


        /// <summary>
        /// A null part or a null component gives null; otherwise the lookup runs on the component's
        /// modeler part.
        /// </summary>
        public static DatumPlane GetImportDatumPlane(TcCADPart cadPart)
        {
            if (cadPart != null && cadPart.Component != null)
                return GetImportDatumPlane(cadPart.Component.ModelerPart);

            return null;
        }

        public static IEnumerable<TeCADErrorSubTypeInfo> GetImportErrorTypes(DatumPlane importPlane,
            string attributeKey)
        {
            // If the key exists and its value is not "IsIgnored", the value is split on commas and
            // each piece is parsed as an enum name, so "A,B" yields two values. The query is lazy,
            // so a name Enum.Parse rejects throws only when the result is enumerated.
            if (importPlane != null && importPlane.TextAttributes.ContainsKey(attributeKey) &&
                importPlane.TextAttributes[attributeKey] != "IsIgnored")
            {
                importPlane.TryGetTextAttribute(attributeKey, out var problemDetail);

                if (!string.IsNullOrEmpty(problemDetail))
                    return from st in problemDetail.Split(',')
                        select (TeCADErrorSubTypeInfo) Enum.Parse(typeof(TeCADErrorSubTypeInfo), st);
            }
            else if (importPlane != null)
            {
                // If the key is missing or its value is "IsIgnored", the key itself becomes the
                // single reported error type, so attributeKey must be a TeCADErrorSubTypeInfo name
                // or Enum.Parse throws.
                var errorTypeInfo = (TeCADErrorSubTypeInfo) Enum.Parse(typeof(TeCADErrorSubTypeInfo),
                    attributeKey);
                return new List<TeCADErrorSubTypeInfo> {errorTypeInfo};
            }


            return Enumerable.Empty<TeCADErrorSubTypeInfo>();
        }

        /// <summary>
        /// Parses the "INVALID_SHEETMETAL_PART" value lazily, the same way as GetImportErrorTypes;
        /// a missing attribute or an empty value gives an empty sequence.
        /// </summary>
        public static IEnumerable<TeCADErrorSubTypeInfo> GetImportSubTypeErrors(DatumPlane importPlane)
        {
            if (importPlane != null && importPlane.TextAttributes.ContainsKey("INVALID_SHEETMETAL_PART"))
            {
                importPlane.TryGetTextAttribute("INVALID_SHEETMETAL_PART", out var subErrorTypes);

                if (!string.IsNullOrEmpty(subErrorTypes))
                    return from st in subErrorTypes.Split(',')
                        select (TeCADErrorSubTypeInfo) Enum.Parse(typeof(TeCADErrorSubTypeInfo), st);
            }

            return Enumerable.Empty<TeCADErrorSubTypeInfo>();
        }

        public static bool AreErrorTypeProblemsIgnored(DatumPlane importDatumPlane, string errorInfoType,
            IEnumerable<string> subErrorTypes)
        {
            var isIgnored = false;
            if (importDatumPlane != null)
            {
                // When sub-errors are given, the result is true only if every one is a key whose
                // value is "IsIgnored"; the first one that is not resets the result to false and
                // ends the loop. errorInfoType is checked only when there are no sub-errors.
                // subErrorTypes must not be null.
                if (subErrorTypes.Any())
                    foreach (var subError in subErrorTypes)
                        if (importDatumPlane.TextAttributes.ContainsKey(subError) &&
                            importDatumPlane.TextAttributes[subError] == "IsIgnored")
                            isIgnored = true;
                        else
                        {
                            isIgnored = false;
                            break;
                        }
                else if (importDatumPlane.TextAttributes.ContainsKey(errorInfoType) &&
                         importDatumPlane.TextAttributes[errorInfoType] == "IsIgnored")
                    isIgnored = true;
            }

            return isIgnored;
        }
    }
}
