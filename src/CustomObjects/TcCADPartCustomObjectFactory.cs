/*
 * Builds the custom objects for a CAD part. It makes one for the part, one for each bend or form
 * whose sheet-metal geometry is not deleted, and one for each 2D form feature whose profile curves
 * are all intact. Each object is created through the registered TcCustomObjectFactory, and its
 * geometry is initialized inside a CreateCustomObject task run by the command manager.
 * GetCustomizableObjects returns the part followed by all its bends, forms and 2D form features,
 * with no filtering.
 */
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.StartupComponent;
using Valdano.DradaRio.CoreComponents.Interface.CustomObjects;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.CustomObjects
{
    public class TcCADPartCustomObjectFactory : TiCustomObjectFactory
    {
        public IEnumerable<TiCustomObject> Create(TiModelerPart modelerPart, TcPDMObject pdmObject)
        {
            // Both casts use as, so an argument of another type becomes null, and a null cadPart
            // throws at the Component check below.
            var mainPart = modelerPart as TcModelerPart;
            var cadPart = pdmObject as TcCADPart;

            var customObjects = new List<TiCustomObject>();
            // A part with no component or with deleted geometry yields an empty list, so none of
            // its feature objects are created either.
            if (cadPart.Component == null || cadPart.CadPartGeometry.IsDeleted())
            {
                return customObjects;
            }

            TiCustomObject cadPartCustomObject = null;

            var partCustomObject = new TcCADPartCustomObject(cadPart);
            TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>().ExecuteTask("CreateCustomObject",
                () =>
                {
                    var factory = TcComponentRegistry.Instance.GetRegisteredComponent<TcCustomObjectFactory>();
                    // The part's object always gets the fixed ID RootPart, while feature objects
                    // get indexed IDs.
                    cadPartCustomObject = factory.Create(mainPart, "RootPart", partCustomObject);
                    cadPartCustomObject.InitGeometry();
                });
            customObjects.Add(cadPartCustomObject);

            customObjects.AddRange(CreateBendZoneCustomObjects(mainPart, cadPart));

            customObjects.AddRange(Create2DFormFeatureCustomObjects(mainPart, cadPart));

            return customObjects;
        }

        public IEnumerable<TcPDMObject> GetCustomizableObjects(TcPDMObject pdmObject)
        {
            var part = pdmObject as TcCADPart;
            var customizableObjects = new List<TcPDMObject>() {part};
            customizableObjects.AddRange(part.Bends);
            customizableObjects.AddRange(part.Forms);
            customizableObjects.AddRange(part.TwoDFormFeatures);
            return customizableObjects;
        }

        private static IEnumerable<TiCustomObject> CreateBendZoneCustomObjects(TcModelerPart modelerPart,
            TcCADPart cadPart)
        {
            // Bends come first, then forms, and one running index spans the combined sequence.
            // With two live bends and one live form, the IDs are TcCADBendFeature_0,
            // TcCADBendFeature_1 and TcCADFormFeature_2. Indexing happens after filtering, so
            // deleted features leave no gaps. ToArray creates every object here instead of leaving
            // it to the caller's enumeration.
            return
                cadPart.Bends.Where(bend => !bend.SheetMetalBend.SheetMetalBend.IsDeleted)
                    .Select(bend => new { Feature = (TcCADFeature)bend, Name = "TcCADBendFeature_" })
                    .Concat(
                        cadPart.Forms.Where(form => !form.SheetMetalForm.SheetMetalForm.IsDeleted)
                            .Select(form => new { Feature = (TcCADFeature)form, Name = "TcCADFormFeature_" }))
                    .Select(
                        (fs, index) =>
                            CreateFeatureCustomObject(modelerPart, fs.Feature, fs.Name + index))
                    .ToArray();
        }

        private static IEnumerable<TiCustomObject> Create2DFormFeatureCustomObjects(TcModelerPart modelerPart,
            TcCADPart cadPart)
        {
            // A feature is skipped if any of its profile curves is deleted. These IDs have no
            // underscore: the first kept feature gets Tc2DFormFeature0 and the next gets
            // Tc2DFormFeature1.
            return
                cadPart.TwoDFormFeatures.Where(feature => !feature.ProfileCurves.Any(c => c.IsDeleted))
                    .Select(feature => new { Feature = feature, Name = "Tc2DFormFeature" })
                    .Select(
                        (fs, index) => Create2DFormFeatureCustomObject(modelerPart, fs.Feature, fs.Name + index))
                    .ToArray();
        }


        /// <summary>
        /// Bend and form features alike are wrapped in a TcCADBendFeatureCustomObject, and the
        /// custom object is created and initialized under the given id inside a CreateCustomObject
        /// task.
        /// </summary>
        private static TiCustomObject CreateFeatureCustomObject(TcModelerPart modelerPart,
            TcCADFeature cadFeature, string id)
        {
            TiCustomObject customObject = null;

            var cadBendFeatureCustomObj = new TcCADBendFeatureCustomObject(cadFeature);
            TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>().ExecuteTask("CreateCustomObject",
                () =>
                {
                    var factory = TcComponentRegistry.Instance.GetRegisteredComponent<TcCustomObjectFactory>();
                    customObject = factory.Create(modelerPart, id, cadBendFeatureCustomObj);
                    customObject.InitGeometry();
                });

            return customObject;
        }


        /// <summary>
        /// Follows the same steps as CreateFeatureCustomObject, but wraps the feature in a
        /// Tc2DFormFeatureCustomObject.
        /// </summary>
        private static TiCustomObject Create2DFormFeatureCustomObject(TcModelerPart modelerPart,
            Tc2DFormFeature cadFeature, string id)
        {
            TiCustomObject customObject = null;

            var cadFeatureCustomObj = new Tc2DFormFeatureCustomObject(cadFeature);
            TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>().ExecuteTask("CreateCustomObject",
                () =>
                {
                    var factory = TcComponentRegistry.Instance.GetRegisteredComponent<TcCustomObjectFactory>();
                    customObject = factory.Create(modelerPart, id, cadFeatureCustomObj);
                    customObject.InitGeometry();
                });

            return customObject;
        }
    }
}
