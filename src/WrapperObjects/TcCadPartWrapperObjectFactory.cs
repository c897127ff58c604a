using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.CoreComponents.Interface.DataScope;
using Valdano.DradaRio.CoreComponents.Interface.WrapperObjects;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.ProcessDataModel;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.WrapperObjects;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.WrapperObjects
{
    /// <summary>
    /// Builds the selection wrappers for a CAD part: one for the part, one per 2D feature with
    /// intact profile curves, and one per bend and form found in the folded sheet-metal occurrence.
    /// </summary>
    public sealed class TcCadPartWrapperObjectFactory : TiWrapperObjectFactory
    {
        #region TiWrapperObjectFactory
        void TiWrapperObjectFactory.Create(TcPDMObject pdmObject, TiDataScope dataScope)
        {
            var cadPart = (TcCADPart)pdmObject;
            // Nothing is built for a part with no component or a deleted one, and existing
            // wrappers for it are left as they are.
            if (cadPart.Component == null || cadPart.Component.SpaceClaimComponent.Component.IsDeleted)
                //special case: most probably the part has been deleted or the component is NULL
                return;

            var wrapperObjectRepository = TcComponentRegistry.Instance.GetRegisteredComponent<TiWrapperObjectRepository<TcPdmDocObjectWrapper>>();

            //--Add cad part wrapper--//
            var scOccurrence = TcComponentRegistry.Instance.GetRegisteredComponent<Valdano.DradaRio.AppFW.DocumentManagement.TiDocumentManager>().GetDocument(dataScope.RootPartUri)
                         .RootPart.GetPart().GetFoldedPart();
            // Occurrences are matched against the folded master part, so the root part must also
            // be resolved to its folded part for the comparison to hold.
            var sheetMetalPart = (cadPart.Component).ModelerPart.GetPart().GetFoldedPart();
            //Select only occurrences of the master part
            var materialLineOccurrences = scOccurrence.GetChildren<Component>().Where(
                component => component.Content.Master == sheetMetalPart).ToList();
            // Only the first matching occurrence is wrapped; an empty list is passed when the part
            // has no occurrence under the root.
            var lineOccurences = new List<IDocObject>();
            if (materialLineOccurrences.Any())
                lineOccurences.Add(materialLineOccurrences.First());

            // We need to remove the existing wrapper before, otherwise the "free nodes" won't update properly.
            RemoveCadPartWrapperIfAny(dataScope, cadPart, wrapperObjectRepository);
            // The same occurrence list serves as both document-object arguments of the wrapper.
            wrapperObjectRepository.Add(dataScope, new TcCadPartWrapper(cadPart, lineOccurences, lineOccurences));

            //--Add wrappers for 2d features with profile curves--//
            Remove2DFeatureWrapperIfAny(dataScope, cadPart, wrapperObjectRepository);
            // A feature with even one deleted profile curve gets no wrapper, because its wires
            // could not be resolved to occurrences.
            foreach (var twoDFeature in cadPart.TwoDFormFeatures.Where(f => !f.ProfileCurves.Any(c => c.IsDeleted)))
            {
                var wires = twoDFeature.ProfileCurves.Select(obj => obj.SCWireCurve.GetOccurrence()).ToList();
                var tc2DFormFeatureWrapper = new Tc2DFormFeatureWrapper(twoDFeature, wires,
                    wires);
                wrapperObjectRepository.Add(dataScope, tc2DFormFeatureWrapper);
            }

            //--Add wrappers for bends and forms--//
            if (materialLineOccurrences.Any())
                UpdateCustomObjectForFeatures(cadPart, dataScope, materialLineOccurrences.First().Content, wrapperObjectRepository);
        }

        /// <summary>
        /// Wraps each live bend and form with its matching sheet-metal occurrence object, matched
        /// by master, and drops wrappers whose model object is gone or was deleted.
        /// </summary>
        static void UpdateCustomObjectForFeatures(TcCADPart cadPart, TiDataScope dataScope, IPart sheetMetalPartOccurence, TiWrapperObjectRepository<TcPdmDocObjectWrapper> objectRepository)
        {
            var sheetMetalBendsAvailable = cadPart.Bends.Where(obj =>
                obj.SheetMetalBend != null && !obj.SheetMetalBend.SheetMetalBend.IsDeleted).Distinct();
            var sheetMetalFormsAvailable = cadPart.Forms.Where(obj =>
                obj.SheetMetalForm != null && !obj.SheetMetalForm.SheetMetalForm.IsDeleted).Distinct();
            // Except compares items already in the model lists, so this yields bends whose
            // sheet-metal object is null or deleted.
            var sheetMetalBendsDeleted = cadPart.Bends.Except(sheetMetalBendsAvailable);
            var sheetMetalFormsDeleted = cadPart.Forms.Except(sheetMetalFormsAvailable);

            if (sheetMetalPartOccurence.SheetMetal != null)
            {
                // Only InvalidCastException is caught; any wrapper already swapped before it is
                // thrown stays swapped, and the rest are skipped.
                try
                {
                    var bends = sheetMetalPartOccurence.SheetMetal.Bends.Where(obj => !obj.IsDeleted).ToList();
                    if (bends.Any())
                    {
                        foreach (var cadBendFeature in sheetMetalBendsAvailable)
                        {
                            var bend = bends.FirstOrDefault(obj => obj.Master == cadBendFeature.SheetMetalBend.SheetMetalBend);
                            // The old wrapper is removed even when no occurrence matches, so a
                            // bend without a match ends with no wrapper.
                            RemoveWrapperIfAny(dataScope, cadBendFeature, objectRepository);
                            if (bend != null)
                            {
                                objectRepository.Add(dataScope,
                                    new TcPdmDocObjectWrapper(
                                        cadBendFeature,
                                        new List<IDocObject> { bend },
                                        new List<IDocObject> { bend }));
                            }
                        }
                    }

                    var forms = sheetMetalPartOccurence.SheetMetal.Forms.Where(obj => !obj.IsDeleted).ToList();
                    if (forms.Any())
                    {
                        foreach (var cadFormFeature in sheetMetalFormsAvailable)
                        {
                            // Copy of the loop variable for use inside the lambda.
                            var feature = cadFormFeature;
                            var form = forms.FirstOrDefault(obj => obj.Master == feature.SheetMetalForm.SheetMetalForm);
                            RemoveWrapperIfAny(dataScope, cadFormFeature, objectRepository);
                            if (form != null)
                            {
                                objectRepository.Add(dataScope,
                                    new TcPdmDocObjectWrapper(
                                        cadFormFeature,
                                        new List<IDocObject> { form },
                                        new List<IDocObject> { form }));
                            }
                        }
                    }
                }
                catch (System.InvalidCastException)
                {
                    //this can happen, due to a bug, after upgrading dradario and running a utility to produce a sc file in v17, based on BDE file in v16, and then running it in v17, BFF can't initialize the SheetMetal object
                }
            }

            //Remove Bend and Form Wrapper if the Component has become invalid
            foreach (var cadFormFeature in sheetMetalFormsDeleted)
                RemoveWrapperIfAny(dataScope, cadFormFeature, objectRepository);
            // These removals run even when the part has no sheet-metal data or the cast failed.
            foreach (var cadBendFeature in sheetMetalBendsDeleted)
                RemoveWrapperIfAny(dataScope, cadBendFeature, objectRepository);
        }

        static void RemoveWrapperIfAny(TiDataScope dataScope, TcPDMObject pdmObject, TiWrapperObjectRepository<TcPdmDocObjectWrapper> wrapperObjectRepository)
        {
            var existingWrapper = wrapperObjectRepository.Find(dataScope, pdmObject);
            if (existingWrapper != null)
                wrapperObjectRepository.Remove(existingWrapper);
        }

        /// <summary>
        /// Removes the wrapper of this part and also every wrapper in the scope whose object is
        /// exactly a TcCADPart, so only one part wrapper survives in a scope.
        /// </summary>
        static void RemoveCadPartWrapperIfAny(TiDataScope dataScope, TcPDMObject pdmObject, TiWrapperObjectRepository<TcPdmDocObjectWrapper> wrapperObjectRepository)
        {
            RemoveWrapperIfAny(dataScope, pdmObject, wrapperObjectRepository);

            //The wrapper object repository keeps track of all wrapper objects currently active for synchronization.
            //At the moment of closing the coresponding cadparts are removedthat doesn't trigger the event which cleans up wrapper objects.
            //Because of this the cadPartWrapper will stay in the repository. At this point we want to remove it from the list. 
            //Otherwise an invalid document would be used in PropertyPage2/DimensionPage2. This problem is specifically met 
            //on the close cad part operation from boost design.
            //To prevent an invalid reference from being kept in the Wrapper repository we need to remove obsolete wrappers from the repository list.
            var wrappers = wrapperObjectRepository.GetWrapperObjects(dataScope);
            if (wrappers.Any())
            {
                // The exact type check leaves wrappers of subclasses of TcCADPart in place.
                var cadPartWrapperToRemove = wrappers.Where(w => w.PDMObject.GetType().Equals(typeof(TcCADPart)));
                if (cadPartWrapperToRemove.Any())
                    cadPartWrapperToRemove.ToList().ForEach(wrapper => wrapperObjectRepository.Remove(wrapper));
            }

        }

        /// <summary>
        /// Clears all 2D feature wrappers, not only those of this part: first those in the scope,
        /// then every Tc2DFormFeatureWrapper in every scope.
        /// </summary>
        static void Remove2DFeatureWrapperIfAny(TiDataScope dataScope, TcCADPart pdmObject, TiWrapperObjectRepository<TcPdmDocObjectWrapper> wrapperObjectRepository)
        {
            //Remove wrappers related to 2D Features
            foreach (var twoDFeature in pdmObject.TwoDFormFeatures)
            {
                RemoveWrapperIfAny(dataScope, twoDFeature, wrapperObjectRepository);

                //remove 2D feature wrapper
                var wrappers = wrapperObjectRepository.GetWrapperObjects(dataScope);
                if (wrappers.Any())
                {
                    // This scope-wide removal repeats for each feature and does work only on the
                    // first pass; if the part has no features, the final sweep still runs.
                    var wrapperToRemove = wrappers.Where(w => w.PDMObject.GetType().Equals(typeof(Tc2DFormFeature)));
                    if (wrapperToRemove.Any())
                        wrapperToRemove.ToList().ForEach(wrapper => wrapperObjectRepository.Remove(wrapper));
                }
            }

            var tc2DFormFeatureWrappers =
                wrapperObjectRepository.GetWrapperObjects().Where(w => w.GetType() == typeof(Tc2DFormFeatureWrapper));
            if (tc2DFormFeatureWrappers.Any())
                tc2DFormFeatureWrappers.ToList().ForEach(d => wrapperObjectRepository.Remove(d));
        }
        #endregion
    }
}
