// Replacement for the maker's platform (Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions
{
    public enum TeSheetGeometryExceptionType
    {
        Other, ImportFailed, InvalidImportGeometry, ValidationError, PartNotCompatibleWithSheetMetal, ThicknessReferencedShellsMissing, DoubledSurfaceModelsChecked,
        FileExportFailed, ExistingSketch, FlangeAngleExists, GeometryValidationReportWarning, InvalidPrimitive, InvalidPrimitiveCount, InvalidPrimitiveOrientation, TubeToFlange
    }


    public enum TeDesignedPartState { Designing, MaterialAssigned }

    public class TcSheetPartGeometryException : TcGeometryException
    {
        public TcSheetPartGeometryException(TeSheetGeometryExceptionType type, TeCADErrorSubTypeInfo subTypeInfo = TeCADErrorSubTypeInfo.None, IEnumerable<TeCADErrorSubTypeInfo> subTypeInfos = null)
            : base(type.ToString())
        {
            SheetGeometryExceptionType = type;
            SubTypeInfo = subTypeInfo;
            CadErrorSubTypeInfos = subTypeInfos?.ToList() ?? new List<TeCADErrorSubTypeInfo>();
        }

        public TcSheetPartGeometryException(string message, Exception inner) : base(message, inner)
        {
            SheetGeometryExceptionType = TeSheetGeometryExceptionType.Other;
            CadErrorSubTypeInfos = new List<TeCADErrorSubTypeInfo>();
        }

        public TeSheetGeometryExceptionType SheetGeometryExceptionType { get; }
        public TeCADErrorSubTypeInfo SubTypeInfo { get; }
        public IEnumerable<TeCADErrorSubTypeInfo> CadErrorSubTypeInfos { get; }
    }

    public class TcThicknessChangeException : TcGeometryException
    {
        public TcThicknessChangeException(string message) : base(message)
        {
        }
    }
}
