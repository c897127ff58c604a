/*
 * Extends the CAD parameter with a thickness and a thickness-filter flag. TtngSerialize writes
 * both after the base data, and the container constructor reads them back under the same keys.
 */
using System;
using System.Collections.Generic;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.CADInfrastructure;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Parameter of the thickness tasks: a CAD parameter (objects, feature index, material name)
    /// with the thickness to assign and whether the material's thicknesses are to be filtered.
    /// </summary>
    public class TcThicknessAssignmentTaskParam : TcCADParam
    {
        /// <summary>
        /// A null object list is replaced by an empty one, so the base constructor never receives
        /// null from here.
        /// </summary>
        public TcThicknessAssignmentTaskParam(IEnumerable<TcPDMObject> associatedObjects, int featureIndex, string materialName, TcLength thickness, bool filterThickness)
            : base(associatedObjects ?? new List<TcPDMObject>(), featureIndex)
        {
            MaterialName = materialName;
            Thickness = thickness;
            FilterThickness = filterThickness;
        }

        public TcThicknessAssignmentTaskParam(TiSerializationContainer container)
            : base(container)
        {
            // The thickness is read as a whole serialized object, matching how TtngSerialize adds
            // the TcLength. The flag is a plain boolean.
            Thickness = container.GetObject<TcLength>(THICKNESS);
            FilterThickness = container.GetBoolean(FILTER_THICKNESS);
        }

        public TcLength Thickness { get; set; }

        public bool FilterThickness { get; set; }

        public override Guid TypeGuid => new Guid("2B7F9C14-6A3E-4D8B-B05F-91C7E4A26D58");

        public override void TtngSerialize(TiSerializationContainer container)
        {
            base.TtngSerialize(container);
            container.AddValue(THICKNESS, Thickness);
            container.AddValue(FILTER_THICKNESS, FilterThickness);
        }

        /// <summary>
        /// These key strings are what is stored, so values written under an old name are no longer
        /// found after a rename.
        /// </summary>
        private const string THICKNESS = "Thickness";
        private const string FILTER_THICKNESS = "FilterThickness";
    }
}
