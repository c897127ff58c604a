/*
 * Adds and removes problems on the PDM accessor for one CAD part, based on the part's state, its
 * assembly structure and its thickness. HandleProblem first clears the part-is-an-assembly
 * problem, then branches on the state to add or remove problems, and returns whether the part
 * counts as valid. For the PART state it calls IsValidAssemblyStructure, which inspects the
 * components of the root part of the document that the data scope's root part URI points to. Each
 * add method has a matching remove method built with the same problem identifier. The CAD part,
 * data scope and accessor all come through the base class constructor.
 */
namespace Valdano.DradaRio.BoostDesign.Reactors
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using SpaceClaim.Api.V16;
    using SpaceClaim.Api.V16.Extensibility;
    using SpaceClaim.Api.V16.Geometry;
    using SpaceClaim.Api.V16.Modeler;
    using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
    using Valdano.DradaRio.AppFW.BaseFramework.DataScope;
    using Valdano.DradaRio.AppFW.BaseFramework.Enums;
    using Valdano.DradaRio.AppFW.BaseFramework.TechInterfaces;
    using Valdano.DradaRio.AppFW.BaseFramework.Units;
    using Valdano.DradaRio.AppFW.DocumentManagement;
    using Valdano.DradaRio.BoostDesign.Tasks;
    using Valdano.DradaRio.CADInfrastructure;
    using Valdano.DradaRio.CoreComponents.Interface.DataScope;
    using Valdano.DradaRio.CoreComponents.Interface.Error;
    using Valdano.DradaRio.CoreComponents.Interface.TaskFramework;
    using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
    using Valdano.DradaRio.CoreComponents.TaskFramework;
    using Valdano.DradaRio.CoreComponents.TaskFramework.SolutionTasks;
    using Valdano.DradaRio.Interface.NativeInterfaces;
    using Valdano.DradaRio.ProcessDataModel;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
    using Valdano.DradaRio.SpaceClaimInfra.UIFramework.SdkExtensions.Components;
    using Valdano.DradaRio.SystemFW;
    using Valdano.DradaRio.TaskFramework;
    using Valdano.DradaRio.ValdanoTechInfraInterface;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

    /// <summary>
    /// CAD part problem handler class.
    /// </summary>
    public class TcPartProblemHandler : TcCADProblemHandlerBase, TiProblemStrategy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcPartProblemHandler" /> class.
        /// </summary>
        /// <param name="cadPart">CAD part object.</param>
        /// <param name="dataScope">Data scope object.</param>
        /// <param name="pdmAccessor">Pdm accessor.</param>
        public TcPartProblemHandler(TcCADPart cadPart, TiDataScope dataScope, TcPDMAccessor pdmAccessor) : base(cadPart, dataScope, pdmAccessor)
        {
        }

        /// <summary>
        /// Method to add or remove problems for different part problems
        /// based on different states of the current CAD part.
        /// </summary>
        /// <param name="partProblemType">Part state.</param>
        /// <param name="param">Task parameters.</param>
        /// <param name="subTypeInfo">Error Sub Type Info.</param>
        /// <returns>Updated state.</returns>
        public bool HandleProblem(TeCADPartState partProblemType, object param, TeCADErrorSubTypeInfo subTypeInfo = TeCADErrorSubTypeInfo.None)
        {
            // The parameter carries the CAD part itself as its serializable value. Every problem
            // in the switch uses it except the empty-part surface warning when that warning is
            // added.
            TcCADTiSerializableParam<TcCADPart> taskParam = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), -1) { PDMTiSerializableValue = this.CADPart };

            // isValid starts true and is set false only for NOT_EXISTING, PART and ASSEMBLY, so
            // EMPTY_PART and any other state return true.
            var isValid = true;

            // This runs before the switch on every call, so the part-is-an-assembly problem
            // survives only if the PART branch adds it again during the same call. All other
            // states leave it cleared.
            this.PDMAccessor.ClearAllProblemsFor(this.CADPart, TcCadProblemIdentifiers.PartIsAnAssemblyProblem);

            switch (partProblemType)
            {
                case TeCADPartState.NOT_EXISTING:
                    // A part that does not exist yet gets the create-new-part problem, the same
                    // one that AddValidationProblem adds.
                    this.PDMAccessor.AddProblemFor(this.CADPart, new TcProblem(TcCadProblemIdentifiers.CreateNewPartProblem, new List<string>(), taskParam));

                    isValid = false;
                    break;

                case TeCADPartState.PART:
                    // The assembly aspect of this designed part decides both the assembly problem
                    // and the undissolved-component check below.
                    var pdmPart = this.PDMAccessor.GetPDMObject<Valdano.DradaRio.TechnologyUtility.TcDesignedPart>(false);

                    var assemblyAspect = pdmPart.AssemblyAspect;

                    if (this.IsValidAssemblyStructure())
                    {
                        // The assembly problem is added only when three things hold: the structure
                        // is valid, the root document is not exploded, and the designed part has
                        // no assembly aspect.
                        if (!TcDocumentHelper.IsDocumentExploded(this.DataScope.RootPartUri) && assemblyAspect == null)
                        {
                            this.PDMAccessor.AddProblemFor(this.CADPart, new TcProblem(TcCadProblemIdentifiers.PartIsAnAssemblyProblem, new List<string>(), taskParam));
                        }
                    }
                    else
                    {
                        // An invalid structure adds this problem instead, and the
                        // part-is-an-assembly problem stays cleared from the step above.
                        this.PDMAccessor.AddProblemFor(this.CADPart, new TcProblem(TcCadProblemIdentifiers.InvalidPartAssemblyStructure, new List<string>(), taskParam));
                    }

                    // For Situation of automatic exploded CAD documents
                    if (assemblyAspect != null)
                    {
                        // Only components that were not exploded and whose template still holds at
                        // least one design body count. A leftover component with no bodies adds
                        // nothing.
                        if (assemblyAspect.NotExplodedComponents.Any(c => c.Template.GetChildren<DesignBody>().Any()))
                        {
                            this.PDMAccessor.AddProblemFor(this.CADPart, new TcProblem(TcCadProblemIdentifiers.AssemblyHasUndissolvedComponents, new List<string>(), taskParam));
                        }
                    }

                    // PART returns false whichever of the problems above were added.
                    isValid = false;
                    break;

                case TeCADPartState.ASSEMBLY:
                    // ASSEMBLY adds nothing and returns false. Its assembly problem was already
                    // cleared before the switch.
                    isValid = false;
                    break;

                case TeCADPartState.EMPTY_PART:
                    // This parameter lists the part in its object list, unlike taskParam. The
                    // removal in the else branch still passes taskParam.
                    var problemParam = new TcCADParam(new List<TcPDMObject> { this.CADPart });

                    // The warning is added only when the component exists and has both surface
                    // bodies and bodies. A null component, or either collection being empty, leads
                    // to the removal instead.
                    if (this.CADPart.Component != null && this.CADPart.Component.SurfaceBodies.Any() && this.CADPart.Component.Bodies.Any())
                    {
                        // surface body present with empty part
                        this.PDMAccessor.AddProblemFor(this.CADPart, new TcProblem(TcCadProblemIdentifiers.PresenceOfSurfacesInPartWarning, new List<string>(), problemParam));
                    }
                    else
                    {
                        this.PDMAccessor.RemoveProblemFor(this.CADPart, new TcProblem(TcCadProblemIdentifiers.PresenceOfSurfacesInPartWarning, new List<string>(), taskParam));
                    }

                    break;
            }

            return isValid;
        }

        /// <summary>
        /// Method to add validation problem.
        /// </summary>
        public void AddValidationProblem()
        {
            // Adds the same create-new-part problem as the NOT_EXISTING branch, but does not clear
            // the assembly problem first and returns nothing.
            TcCADTiSerializableParam<TcCADPart> taskParam = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), -1) { PDMTiSerializableValue = this.CADPart };

            var problem = new TcProblem(TcCadProblemIdentifiers.CreateNewPartProblem, new List<string>(), taskParam);
            this.PDMAccessor.AddProblemFor(this.CADPart, problem);
        }

        /// <summary>
        /// Method to remove validation problem.
        /// </summary>
        public void RemoveValidationProblem()
        {
            TcCADTiSerializableParam<TcCADPart> taskParam = new TcCADTiSerializableParam<TcCADPart>(new List<TcPDMObject>(), -1) { PDMTiSerializableValue = this.CADPart };

            // The problem is built exactly as in AddValidationProblem, with the same identifier
            // and the same kind of parameter, so the removal names the problem that method adds.
            var problem = new TcProblem(TcCadProblemIdentifiers.CreateNewPartProblem, new List<string>(), taskParam);
            this.PDMAccessor.RemoveProblemFor(this.CADPart, problem);
        }

        /// <summary>
        /// Method to add thickness mismatch problem.
        /// </summary>
        public void AddThicknessMismatchProblem()
        {
            // The message arguments come in a fixed order: first the imported thickness, then the
            // part's current thickness. Both are formatted with the current culture, so the
            // decimal separator follows the user's locale.
            var problem = new TcProblem(
                new TcTaskTypeIdentification("Thickness_Mismatch_With_RawMaterial"),
                new List<string>
                {
                    this.CADPart.ImportedPartThickness.ToString(CultureInfo.CurrentCulture),
                    this.CADPart.GetThickness().Value.ToString(CultureInfo.CurrentCulture)
                },
                new TcStringTaskParam());
            this.PDMAccessor.AddProblemFor(this.CADPart, problem);
        }

        /// <summary>
        /// Method to remove raw material error and thickness mismatch problem.
        /// </summary>
        public void RemoveRawMaterialAndThicknessMismatchProblem()
        {
            // The removal shares only the identifier string with the added problem. Its argument
            // list is empty, and it does not need the thickness values.
            var problem = new TcProblem(
                new TcTaskTypeIdentification("Thickness_Mismatch_With_RawMaterial"),
                new List<string>(),
                new TcStringTaskParam());

            this.PDMAccessor.RemoveProblemFor(this.CADPart, problem);
        }

        /// <summary>
        /// No non-empty component counts as valid. More than one non-empty component is invalid, as
        /// is a single one holding more than one body. Otherwise the result is the IsAssembly flag
        /// of that single non-empty component. Example: components A (empty) and B (one body) leave
        /// one non-empty component with one body, so the last branch decides.
        /// </summary>
        private bool IsValidAssemblyStructure()
        {
            // Starting at true is what makes a root part with no non-empty components count as
            // valid.
            var isValidStructure = true;

            // The document is resolved from the data scope's root part URI through the registered
            // document manager, not from the CAD part.
            var document = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().GetDocument(this.DataScope.RootPartUri);
            var modelerPart = document.RootPart;

            // Each component is tested on its underlying SpaceClaim component. Empty components
            // are dropped, so only the non-empty ones decide the result.
            var nonemptyComponents = (from components in modelerPart.Components
                                      where !TcSpaceClaimComponentUtils.IsEmptyComponent(components.SpaceClaimComponent.Component)
                                      select components).ToList();

            if (nonemptyComponents.Any())
            {
                if (nonemptyComponents.Count > 1)
                {
                    // Two or more non-empty components, for example A and B each holding one body,
                    // make the structure invalid at once.
                    isValidStructure = false;
                }
                else if (nonemptyComponents.Count == 1 && nonemptyComponents.First().Bodies.Count() > 1)
                {
                    // A single non-empty component with two bodies is also invalid.
                    isValidStructure = false;
                }
                else
                {
                    // The only case left is one non-empty component with at most one body, and its
                    // IsAssembly flag decides the result.
                    isValidStructure = nonemptyComponents.First().IsAssembly;
                }
            }

            return isValidStructure;
        }
    }
}
