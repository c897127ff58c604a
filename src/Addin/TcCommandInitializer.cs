/*
 * Builds the add-in's full set of command capsules, initializes each one, and then fills in any
 * text, tooltip, disabled tooltip, image and help link the command does not already carry. The
 * values come from resource strings keyed on the command's name. The capsule array is kept in a
 * field so that a later culture change can walk the same commands, blank their localized
 * properties and run the same fill-in again. InitializeCommands must therefore run first: the
 * culture handler is attached only at its end and reads the array it built.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.BoostDesign.Commands;
using Valdano.DradaRio.BoostDesign.Commands._2DBendLine;
using Valdano.DradaRio.BoostDesign.Commands._2DGeometryCompare;
using Valdano.DradaRio.BoostDesign.Commands._2DProcessingCommand;
using Valdano.DradaRio.BoostDesign.Commands._2DTemplate;
using Valdano.DradaRio.BoostDesign.Commands.DfM;
using Valdano.DradaRio.BoostDesign.Commands.ExportPunchFormProfile;
using Valdano.DradaRio.BoostDesign.Commands.FoilRemoval;
using Valdano.DradaRio.BoostDesign.Commands.FormTemplateIdentification;
using Valdano.DradaRio.BoostDesign.Commands.Hatching;
using Valdano.DradaRio.BoostDesign.Commands.LaserPreparation;
using Valdano.DradaRio.BoostDesign.Commands.PunchTools;
using Valdano.DradaRio.BoostDesign.Commands.ThicknenUp;
using Valdano.DradaRio.BoostDesign.Commands.Variants;
using Valdano.DradaRio.BoostDesign.ReactorViews;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Addin
{
    public class TcCommandInitializer
    {
        /// <summary>
        /// Set only by InitializeCommands and read by OnCultureChanged. It is null until
        /// InitializeCommands has run, and a second call replaces it and attaches the culture
        /// handler a second time.
        /// </summary>
        private CommandCapsule[] mCapsules;

        public void InitializeCommands()
        {
            // Several entries reuse one class with different string arguments, such as the label
            // and option-group commands. The lookups below key on each command's Name, not its
            // class.
            mCapsules = new CommandCapsule[]
            {
                new TcFoilRemovalCommand(TcNameConstants.FoilRemovalCmd),
                new TcFoilRemovalSetHeightCommand("FoilRemovalSetHeightCmd"),
                new TcFoilRemovalSetAngleCommand("FoilRemovalSetAngleCmd"),
                new TcFoilRemovalSetUpperRadiusCommand("FoilRemovalSetUpperRadiusCmd"),
                new TcFoilRemovalSetLowerRadiusCommand("FoilRemovalSetLowerRadiusCmd"),
                new TcFoilRemovalSetQtyCommand("FoilRemovalSetQtyCmd"),
                new TcFoilRemovalSetOrientationCommand("FoilRemovalSetOrientationCmd"),
                new TcCheckProfileContourIntersectionCommand("FoilRemovalEnableIntersectionCmd"),
                new TcDefaultFoilRemovalOptionCommand("FoilRemovalDefaultOptionCommand"),
                new TcDefineFoilRemovalCommand("FoilRemovalDefinePatternCommand"),
                new TcFoilRemovalJustAttributeCommand("FoilRemovalJustAttributeCommand"),
                new TcFoilRemovalSetLabelCommand("FoilRemovalSetOrientationLabelCmd"),
                new TcFoilRemovalSetLabelCommand("FoilRemovalSetHeightLabelCmd"),
                new TcFoilRemovalSetLabelCommand("FoilRemovalSetAngleLabelCmd"),
                new TcFoilRemovalSetLabelCommand("FoilRemovalSetUpperRadiusLabelCmd"),
                new TcFoilRemovalSetLabelCommand("FoilRemovalSetLowerRadiusLabelCmd"),
                new TcFoilRemovalSetLabelCommand("FoilRemovalSetQtyLabelCmd"),
                new TcFoilRemovalSetLabelCommand("FoilRemovalOptionGroupCommand"),
                new TcLaserPreparationCommand(),
                new TcLaserPreparationChangeStartPositionCmd("LaserPreparationChangeStartPositionCmd"),
                new TcLaserPreparationEditSequenceCmd("LaserPreparationEditSequenceCmd"),
                new TcLaserPreparationSetSequenceOptionCmd("LaserPreparationSetSequenceOptionCmd"),
                new TcLaserPreparationSetOptionLabelCmd("LaserPreparationSetContourOrientationLabelCmd"),
                new TcLaserPreparationOptionGroupCmd("LaserPreparationOptionGroupCmd"),
                new TcLaserPreparationDeleteFromSequenceCmd("LaserPreparationDeleteFromSequenceCmd"),
                new TcLaserPreparationSelectReferenceElementCmd("LaserPreparationSelectReferenceElementCmd"),
                new TcLaserPreparationChangeContourDirectionCmd("LaserPreparationChangeContourOrientationCmd", null,
                    BoostDesignCommands.ChangeDirection, null),
                new TcLaserPreparationSetContourOrientationCmd("LaserPreparationSetContourOrientationCmd"),
                new TcAllDFMRulesCommand(),
                new TcBendClosestSeparationRuleCommand(),
                new TcBendInnerRadiusRuleCommand(),
                new TcBendMinimumInnerRadiusRuleCommand(),
                new TcCheckToolTypeAssignmentRuleCommand(),
                new TcDFMAnalyserCommand(),
                new TcDfmAnalyserGroupCommand(),
                new TcDfMMoreRulesCommand(),
                new TcDifferentFormDirectionRuleCommand(),
                new TcMaximumBendLengthRuleCommand(),
                new TcMinimumFlangeLengthRuleCommand(),
                new TcPartThicknessRuleCommand(),
                new TcPartUnfoldRuleCommand(),
                new TcExportPunchFormProfileCommand(),
                new TcSelectEntitiesCmd(),
                new TcSelectReferencePointCmd(),
                new TcExportPunchFormToolCompleteCmd(),
                new TcMarkGeometryCommand(),
                new TcNoProcessingTypeCommand(),
                new TcCutProcessingTypeCommand(),
                new TcDefaultProcessingTypeCommand(),
                new TcHatchDefinitionCommand(),
                new TcHatchDefinitionLableCommand("HatchingOffsetLabelCmd"),
                new TcHatchDefinitionLableCommand("HatchingAngleLabelCmd"),
                new TcHatchDefinitionLableCommand("HatchingParametersOptionsGroupCommand"),
                new TcHatchingOffsetCommand(),
                new TcHachingSetAngleCommand(),
                new TcBaselineFaceDefinitionCommand(),
                new TcAutoIndentifyPartsCmd(),
                new TcMarkBendCommand(),
                new TcLayoutAssistantCommand(),
                new TcThickenUpCommand(),
                new TcFormTemplateIdentificationCommand(),
                new TcReplaceThinSlitCommand(),
                new TcAddOriginalFileCommand(),
                new Tc2DExportViewCommand(),
                new TcPunchCommand(),
                new TcPunchLabelItemCommand(),
                new TcSelectVlgFileCmd(),
                new TcPunchProfileSetLabelCommand("PunchProfileOrientationLabelCmd"),
                new TcPunchSetOrientationCommand("PunchSetOrientationCmd"),
                new TcPunchToolOptionCommand("PunchPlacementOptionsGroupCommand"),
                new TcVariantsCommand(),
                new TcVariantsGroupCommand(),
                new TcActionListAndVariantsTabCommand(),
                new Tc2DCompareCommand(),
                new Tc2DRibbonGroupCommand(),
                new TcDfMToolCommand(),
                new TcFailedUnfoldHighlightCommand(),
                new TcPunchToolTypesBaseCommand("AllPunchToolsCommand", TeCutToolType.eAllPunches),
                new TcPunchToolTypesBaseCommand("SquarePunchToolsCommand", TeCutToolType.eSquarePunch),
                new TcPunchToolTypesBaseCommand("FormPunchToolsCommand", TeCutToolType.eFormPunch),
                new TcPunchToolTypesBaseCommand("OblongPunchToolsCommand", TeCutToolType.eOblongPunch),
                new TcPunchToolTypesBaseCommand("MarkPunchToolsCommand", TeCutToolType.eMarkingPunch),
                new TcPunchToolTypesBaseCommand("MultiBendPunchToolsCommand", TeCutToolType.eMultiBendPunch),
                new TcPunchToolTypesBaseCommand("RectanglePunchToolsCommand", TeCutToolType.eRectangularPunch),
                new TcPunchToolTypesBaseCommand("RoundPunchToolsCommand", TeCutToolType.eRoundPunch),
                new TcPunchToolTypesBaseCommand("EmbossingPunchToolsCommand", TeCutToolType.eEmbossingPunch),
                new TcPunchToolOptionCommand("PunchToolsGroupCommand"),
                new Tc2DTemplateToolOptionCmd("TwoDTemplateOptionGroup"),
                new Tc2DTemplateToolOptionCmd("TwoDTemplatePlacementOptionsGroupCommand"),
                new TcUnionOperationOptionCmd(),
                new TcIntersectionOperationOptionCmd(),
                new TcComplementOperationOptionCmd(),
                new TcPunchToolOptionCommand("ProfilePlacementOptionsGroupCommand"),
                new TcFormIdentificationToolCompleteCommand(),
                new TcSMITCommand(),
                new TcExplodeAssemblyCommand(),
                new TcImportPartCommand(),
                new TcOpenDataManagerDesignCommand(),
                new TcAutoConvertCommand(),
                new TcAutoConvertSetAnchorFaceBySelectCmd(),
                new TcAutoConvertCompleteCmd(),
                new TcSaveStructureCommand(),
                new TcExport3DViewCommand(),
                new TcTwoDBendLineDefinitionCommand(),
                new TcFormProfileComparisonCommand(),
                new TcProfileComparisonCompleteCommand(),
            };

            foreach (CommandCapsule c in mCapsules)
            {
                // Initialize runs before the fill-in, so whatever text, hint or image the command
                // holds when Initialize returns is kept, and only the properties still empty are
                // taken from resources.
                c.Initialize();
                AssignTooltipsAndHelpId(c);
            }

            // Attached only after every capsule is initialized, so the handler always walks a
            // fully built array.
            Options.CultureChanged += OnCultureChanged;
        }

        private void OnCultureChanged(object sender, EventArgs e)
        {
            // Each property the fill-in owns is blanked first, because AssignTooltipsAndHelpId
            // writes only properties that are empty; without the reset the old values would stay.
            foreach (CommandCapsule c in mCapsules)
            {
                // The image is not reset, so it keeps whatever it had. Text a command set for
                // itself is cleared too, and it stays null unless a resource exists for it.
                c.Command.Text = null;
                c.Command.Hint = null;
                c.Command.DisabledHint = null;
                c.Command.HelpId = null;

                AssignTooltipsAndHelpId(c);
            }
        }

        /// <summary>
        /// Derives every lookup key from the command's Name. Each step skips a property that
        /// already holds a value (for the help ID, a non-blank one), so values set elsewhere
        /// survive repeated calls.
        /// </summary>
        private void AssignTooltipsAndHelpId(CommandCapsule capsule)
        {
            string commandName = capsule.Command.Name;

            // The suffix arguments are themselves resource names; GetCommandResourceString
            // resolves them before the final lookup.
            InitCommandPropertyIfEmpty(commandName, capsule.Command.Text, x => capsule.Command.Text = x,
                "_CommandText");
            InitCommandPropertyIfEmpty(commandName, capsule.Command.Hint, x => capsule.Command.Hint = x,
                "_CommandToolTip");
            InitCommandPropertyIfEmpty(commandName, capsule.Command.DisabledHint,
                x => capsule.Command.DisabledHint = x, "_CommandDisabledToolTip");

            // A missing key, or a resource that is not an Image, makes the cast yield null, and
            // the image is then left unset.
            if (capsule.Command.Image == null)
            {
                string resourceName = commandName + "_Image";
                var image = BoostDesignCommands.ResourceManager.GetObject(resourceName) as System.Drawing.Image;

                if (image != null)
                {
                    capsule.Command.Image = image;
                }
            }

            // Whitespace-only counts as unset here, unlike the IsNullOrEmpty test used for the
            // text properties, so an empty ID left by a failed format is retried on the next
            // culture change.
            if (string.IsNullOrWhiteSpace(capsule.Command.HelpId))
            {
                string commandHelpFile = TcHelpFileUtil.GetHelpFileId();
                // The directory comes from the path of the executable that started the process.
                var directory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

                string value = GetCommandResourceString(capsule.Command.Name, "_CommandHelpId");
                // No help ID is built when the resource is missing or empty, so the command keeps
                // its empty or blank HelpId.
                if (!string.IsNullOrEmpty(value))
                {
                    SetCommandHelpId(capsule, commandHelpFile, value, directory);
                }
            }
        }

        /// <summary>
        /// Writes through the setter only when the current value is null or empty and the lookup
        /// returns non-null. An empty resource string is still written, while a missing key leaves
        /// the property as it was.
        /// </summary>
        private void InitCommandPropertyIfEmpty(string commandName, string oldValue,
                                                Action<string> propertySetter, string suffix)
        {
            if (string.IsNullOrEmpty(oldValue))
            {
                string value = GetCommandResourceString(commandName, suffix);
                if (value != null)
                {
                    propertySetter(value);
                }
            }
        }

        /// <summary>
        /// Resolves in two steps: resourceName is first looked up as a key whose value is the
        /// suffix, and resourceId plus that suffix is then the key of the wanted string. For
        /// example, if the resource named _CommandText held S, the text for PunchSetOrientationCmd
        /// would come from key PunchSetOrientationCmd followed by S. GetString returns null for a
        /// missing key, and concatenating a null adds nothing, so a missing suffix resource makes
        /// the second lookup use the bare command name. Both lookups use the current UI culture.
        /// </summary>
        private string GetCommandResourceString(string resourceId, string resourceName)
        {
            string suffix = BoostDesignCommands.ResourceManager.GetString(resourceName);
            string textResourceKey = resourceId + suffix;
            return BoostDesignCommands.ResourceManager.GetString(textResourceKey);
        }

        private void SetCommandHelpId(CommandCapsule capsule, string commandHelpFile, string value, string directory)
        {
            try
            {
                // Produces a compiled-help URL of the form directory\file::/topic.htm; for example
                // directory D, help file F and value V give D\F::/V.htm. The invariant culture
                // keeps the formatting independent of the user's locale.
                string helpId = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}\\{1}::/{2}", directory, commandHelpFile, value + ".htm");
                capsule.Command.HelpId = helpId;
            }
            catch (ArgumentException ex)
            {
                // On an ArgumentException the help ID is set empty and the exception logged, so
                // one bad entry does not abort the loop that sets up the remaining commands.
                capsule.Command.HelpId = string.Empty;
                TcLogger.LogMessage(ex);
            }
        }
    }
}
