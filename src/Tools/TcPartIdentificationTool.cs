using System.Collections.Generic;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Commands.TwoDimensionPartIdentification;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Identifies the parts drawn as 2D contours on the sketch plane of the active component: a
    /// click runs the identification, the complete command turns the found profiles into parts.
    /// </summary>
    public class TcPartIdentificationTool : Tool
    {
        private readonly CommandCapsule mCapsule;
        private TcCompleteCmd mCompleteCmd;

        public TcPartIdentificationTool(CommandCapsule capsule, InteractionMode interactionMode)
            : base(interactionMode)
        {
            mCapsule = capsule;
        }

        public TcPartIdentificationToolViewModel DataContext { get; private set; }

        /// <summary>The identified profiles, one list per group of parts.</summary>
        public List<List<TcProfileCustomObject>> ProfileCustomObjects { get; } = new List<List<TcProfileCustomObject>>();

        /// <summary>
        /// Drops the identified profiles and the tool guide command.
        /// </summary>
        public void Cleanup()
        {
            ProfileCustomObjects.Clear();
            if (mCompleteCmd != null)
            {
                mCompleteCmd.Command.Delete();
                mCompleteCmd = null;
            }
        }

        protected override void OnEnable(bool enable)
        {
            if (enable)
            {
                DataContext = new TcPartIdentificationToolViewModel();
                mCompleteCmd = new TcCompleteCmd();
                mCompleteCmd.Initialize();
                var toolGuideLayout = new ToolGuideLayout();
                toolGuideLayout.AddButtonGroup(1, mCompleteCmd.Command);
                SetToolGuideLayout(toolGuideLayout);
                StatusText = CadViewResources.DefaultPartIdentificationStatusTextMsg;
            }
            else
            {
                Cleanup();
            }

            mCapsule.Command.IsChecked = enable;
            base.OnEnable(enable);
        }

        /// <summary>
        /// Identifies the closed profiles of the sketch plane as parts (and its open contours).
        /// </summary>
        protected override bool OnClickEvent(System.Drawing.Point cursorPos, Line cursorRay)
        {
            if (DataContext?.DPlane == null)
            {
                return false;
            }

            DataContext.ExecutePartIdentification(TeTwoDimensionalPartExtractionMode.Profile);
            ProfileCustomObjects.Clear();
            var partName = DataContext.DPlane.Parent.Name;
            var index = 1;
            foreach (var group in DataContext.IdentifiedParts)
            {
                ProfileCustomObjects.Add(group.Select(profile => new TcProfileCustomObject(profile, partName + "_" + index++)).ToList());
            }

            return true;
        }
    }
}
