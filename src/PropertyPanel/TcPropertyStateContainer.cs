/*
 * Holds, per container context, a name-keyed map of property specifications with a read-only flag
 * for each property. A single lazily created instance registers three dictionaries in its
 * constructor. Initialize then fills the part and feature maps with fixed entries and leaves the
 * application-settings map empty for callers to fill. GetMapOf hands out the registered
 * dictionaries themselves, so callers such as the application-settings show strategy change this
 * shared state directly.
 */
using Valdano.DradaRio.AppFW.UIFramework;
using System.Collections.Generic;

namespace Valdano.DradaRio.BoostDesign.PropertyPanel
{
    public class TcPropertyStateContainer
    {
        /// <summary>
        /// Links each context value to one of the three dictionaries below. The links are set once
        /// in the constructor and never replaced, which is why Initialize clears the dictionaries
        /// rather than creating new ones.
        /// </summary>
        private readonly
            Dictionary<TeContatinerContext, Dictionary<string, TcPropertySpecification>> mMapOfContainerContext = 
            new Dictionary<TeContatinerContext, Dictionary<string, TcPropertySpecification>>();

        /// <summary>
        /// Specifications for part properties, keyed by property name.
        /// </summary>
        private readonly Dictionary<string, TcPropertySpecification> mPartPropertyStates =
            new Dictionary<string, TcPropertySpecification>();

        /// <summary>
        /// Map served for cFeatureContext; it holds both the bend entries and the Form entries.
        /// </summary>
        private readonly Dictionary<string, TcPropertySpecification> mBendFeaturePropertyStates =
            new Dictionary<string, TcPropertySpecification>();

        /// <summary>
        /// Left empty by Initialize; callers fill it through GetMapOf.
        /// </summary>
        private readonly Dictionary<string, TcPropertySpecification> mApplicationSettingsPropertyStates =
            new Dictionary<string, TcPropertySpecification>();

        /// <summary>
        /// Set by the first read of Instance; nothing here resets it.
        /// </summary>
        private static TcPropertyStateContainer sInstance;

        /// <summary>
        /// Private, so Instance is the only way to create the container.
        /// </summary>
        private TcPropertyStateContainer ()
        {
            // Dictionary.Add throws on a repeated key, so each context value may be registered
            // only once here.
            mMapOfContainerContext.Add(TeContatinerContext.cPartPropertiesContext, mPartPropertyStates);
            mMapOfContainerContext.Add(TeContatinerContext.cApplicationSettingsPropertiesContext,
                                       mApplicationSettingsPropertyStates);
            // Any context value not registered here makes GetMapOf return null.
            mMapOfContainerContext.Add(TeContatinerContext.cFeatureContext, mBendFeaturePropertyStates);
        }


        public static TcPropertyStateContainer Instance
        {
            get
            {
                // Creates and fills the container on first access; later reads return the same
                // object without running Initialize again.
                if (sInstance == null)
                {
                    sInstance = new TcPropertyStateContainer();
                    // Initialize must follow construction, because the constructor only registers
                    // the still empty dictionaries.
                    sInstance.Initialize();
                }
                return sInstance;
            }
        }

        public Dictionary<string, TcPropertySpecification> GetMapOf(TeContatinerContext context)
        {
            Dictionary<string, TcPropertySpecification> propertyState;
            // TryGetValue sets propertyState to null for an unregistered context, so callers must
            // handle null.
            mMapOfContainerContext.TryGetValue(context, out propertyState);

            return propertyState;
        }

        /// <summary>
        /// Resets all three maps to their defaults. Because it is public, calling it again discards
        /// entries and changes callers made, and replaces specification objects a caller may still
        /// hold with new ones.
        /// </summary>
        public void Initialize()
        {
            // Clearing first is required, because a second call would otherwise hit Add on names
            // already present and throw.
            mPartPropertyStates.Clear();
            mBendFeaturePropertyStates.Clear();
            mApplicationSettingsPropertyStates.Clear();

            // Each key equals the name passed to its specification, so a lookup by property name
            // finds the matching entry.
            mPartPropertyStates.Add("BendTable", new TcPropertySpecification("BendTable", readOnly: true));
            mPartPropertyStates.Add("OriginalFile", new TcPropertySpecification("OriginalFile", readOnly: true));
            mPartPropertyStates.Add("Revision", new TcPropertySpecification("Revision", readOnly: true));
            mPartPropertyStates.Add("LastChanged", new TcPropertySpecification("LastChanged", readOnly: true));
            mPartPropertyStates.Add("ManuallyChanged",
                                    new TcPropertySpecification("ManuallyChanged", readOnly: true));
            mPartPropertyStates.Add("MaterialName", new TcPropertySpecification("MaterialName", readOnly: true));
            mPartPropertyStates.Add("MaterialThickness",
                                    new TcPropertySpecification("MaterialThickness", readOnly: true));
            mPartPropertyStates.Add("RawMaterialName",
                                    new TcPropertySpecification("RawMaterialName", readOnly: true));
            mPartPropertyStates.Add("DesignToolList", new TcPropertySpecification("DesignToolList", readOnly: true));
            mPartPropertyStates.Add("KFactor", new TcPropertySpecification("KFactor", readOnly: true));
            // ExportGeometryType, DefaultFormState, AssemblyProcessState, the two notch
            // replacement entries and IsSheetMetal are the only part entries created with readOnly
            // false.
            mPartPropertyStates.Add("ExportGeometryType",
                                    new TcPropertySpecification("ExportGeometryType", readOnly: false));
            mPartPropertyStates.Add("UnfoldStrategy", new TcPropertySpecification("UnfoldStrategy", readOnly: true));
            mPartPropertyStates.Add("DefaultFormState",
                                    new TcPropertySpecification("DefaultFormState", readOnly: false));
            mPartPropertyStates.Add("AssemblyProcessState",
                                    new TcPropertySpecification("AssemblyProcessState", readOnly: false));
            mPartPropertyStates.Add("NotchReplacementOption",
                                    new TcPropertySpecification("NotchReplacementOption", readOnly: false));
            mPartPropertyStates.Add("NotchReplacementType",
                                    new TcPropertySpecification("NotchReplacementType", readOnly: false));
            mPartPropertyStates.Add("IsSheetMetal", new TcPropertySpecification("IsSheetMetal", readOnly: false));

            // Every feature entry is created with readOnly true.
            mBendFeaturePropertyStates.Add("BendingType", new TcPropertySpecification("BendingType", readOnly: true));
            mBendFeaturePropertyStates.Add("BendMethod", new TcPropertySpecification("BendMethod", readOnly: true));
            mBendFeaturePropertyStates.Add("UpperToolCategory",
                                           new TcPropertySpecification("UpperToolCategory", readOnly: true));
            mBendFeaturePropertyStates.Add("LowerToolCategory",
                                           new TcPropertySpecification("LowerToolCategory", readOnly: true));
            mBendFeaturePropertyStates.Add("UpperToolType",
                                           new TcPropertySpecification("UpperToolType", readOnly: true));
            mBendFeaturePropertyStates.Add("LowerToolType",
                                           new TcPropertySpecification("LowerToolType", readOnly: true));
            mBendFeaturePropertyStates.Add("FeatureProcessStatus",
                                           new TcPropertySpecification("FeatureProcessStatus", readOnly: true));
            mBendFeaturePropertyStates.Add("WorkStep", new TcPropertySpecification("WorkStep", readOnly: true));
            // KFactor also appears in the part map; the maps are separate dictionaries, so the
            // same name is allowed in both.
            mBendFeaturePropertyStates.Add("KFactor", new TcPropertySpecification("KFactor", readOnly: true));
            mBendFeaturePropertyStates.Add("BendAllowance",
                                           new TcPropertySpecification("BendAllowance", readOnly: true));
            mBendFeaturePropertyStates.Add("BendDeduction",
                                           new TcPropertySpecification("BendDeduction", readOnly: true));
            mBendFeaturePropertyStates.Add("BendRadius", new TcPropertySpecification("BendRadius", readOnly: true));
            mBendFeaturePropertyStates.Add("FormingType", new TcPropertySpecification("FormingType", readOnly: true));
            mBendFeaturePropertyStates.Add("BendSteps", new TcPropertySpecification("BendSteps", readOnly: true));
            mBendFeaturePropertyStates.Add("PreBendAngle",
                                           new TcPropertySpecification("PreBendAngle", readOnly: true));
            mBendFeaturePropertyStates.Add("UnfoldStrategyType",
                                           new TcPropertySpecification("UnfoldStrategyType", readOnly: true));
            // The Form entries share this map with the bend entries above, because the constructor
            // registers no separate map for them.
            mBendFeaturePropertyStates.Add("FormToolType", new TcPropertySpecification("FormToolType", readOnly: true));
            mBendFeaturePropertyStates.Add("FormOutline", new TcPropertySpecification("FormOutline", readOnly: true));
            mBendFeaturePropertyStates.Add("FormHeight", new TcPropertySpecification("FormHeight", readOnly: true));
            mBendFeaturePropertyStates.Add("FormLength", new TcPropertySpecification("FormLength", readOnly: true));
            mBendFeaturePropertyStates.Add("FormWidth", new TcPropertySpecification("FormWidth", readOnly: true));
            mBendFeaturePropertyStates.Add("FormDiameter", new TcPropertySpecification("FormDiameter", readOnly: true));
            mBendFeaturePropertyStates.Add("FormInnerDiameter",
                                           new TcPropertySpecification("FormInnerDiameter", readOnly: true));
            mBendFeaturePropertyStates.Add("FormSpacing", new TcPropertySpecification("FormSpacing", readOnly: true));
            mBendFeaturePropertyStates.Add("FormTaperAngle",
                                           new TcPropertySpecification("FormTaperAngle", readOnly: true));
            mBendFeaturePropertyStates.Add("FormThreadsize",
                                           new TcPropertySpecification("FormThreadsize", readOnly: true));
            mBendFeaturePropertyStates.Add("FormTopRadius",
                                           new TcPropertySpecification("FormTopRadius", readOnly: true));
            mBendFeaturePropertyStates.Add("FormBottomRadius",
                                           new TcPropertySpecification("FormBottomRadius", readOnly: true));
            mBendFeaturePropertyStates.Add("FormOuterDiameter",
                                           new TcPropertySpecification("FormOuterDiameter", readOnly: true));
            mBendFeaturePropertyStates.Add("FormLength1", new TcPropertySpecification("FormLength1", readOnly: true));
            mBendFeaturePropertyStates.Add("ManufacturingBendDeduction",
                                           new TcPropertySpecification("ManufacturingBendDeduction", readOnly: true));
            mBendFeaturePropertyStates.Add("ManufacturingRadius",
                                           new TcPropertySpecification("ManufacturingRadius", readOnly: true));
            mBendFeaturePropertyStates.Add("BendAngle", new TcPropertySpecification("BendAngle", readOnly: true));
            mBendFeaturePropertyStates.Add("OpeningAngle", new TcPropertySpecification("OpeningAngle", readOnly: true));
            mBendFeaturePropertyStates.Add("FormToolId", new TcPropertySpecification("FormToolId", readOnly: true));
            // Any new name must be unique within its map, or Add throws when Instance first
            // creates the container.
            mBendFeaturePropertyStates.Add("FormAlternativeText",
                                           new TcPropertySpecification("FormAlternativeText", readOnly: true));
        }
    }
}
