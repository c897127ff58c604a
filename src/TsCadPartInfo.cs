/*
 * Bundles the geometry, features, material data and export settings of one part into a value type.
 * Copying the struct copies the references it holds, not the objects behind them. The features
 * appear twice, grouped in CadFeatures and as three separate sequences, and nothing here links the
 * two, so each must be set on its own.
 */
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsCadPartInfo
    {
        public TcCADPartGeometry CadPartGeometry { get; set; }

        public TsCadPartFeatures CadFeatures { get; set; }

        public IEnumerable<TcCADFormFeature> CadFormFeatures { get; set; }

        public IEnumerable<TcCADBendFeature> CadBendFeatures { get; set; }

        public IEnumerable<Tc2DFormFeature> TwoDFormFeatures { get; set; }

        public TcRawMaterial RawMaterial { get; set; }

        public TcMaterial Material { get; set; }

        /// <summary>
        /// Zero when never set, and nothing here checks it against Material or RawMaterial.
        /// </summary>
        public double ImportedPartThickness { get; set; }

        public string DesignToolList { get; set; }

        public Valdano.DradaRio.ValdanoTechInfraInterface.TeUnfoldStrategyType UnfoldStrategy { get; set; }

        public string OriginalFile { get; set; }

        public TeGeoExportGeometryType ExportGeometryType { get; set; }
    }
}
