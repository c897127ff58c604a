/*
 * Turns a form profile choice into a TsFormProfileData value that describes the form's outline.
 * GetProfileData dispatches on the profile name: template names load geometry from files, while
 * standard shape names such as circle, rectangle, square or oblong read their sizes from the form
 * parameters. Template files go through Get2DTemplateProfileData (2D formats read by the 2D format
 * converter, or SpaceClaim scripts), Get3DTemplateProfileData (a SpaceClaim document loaded inside
 * a command-manager task) or Get2DProcessingTemplateData (.mmt text). GetContourInfo converts each
 * read contour into curve elements and decides its outer flag, and GetReferencePoint picks the
 * reference point for script profiles. The class holds no state besides constant file extensions,
 * and it fetches registered components from the component registry on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.InfrastructureInterface.DataManagement;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.InfrastructureInterface.Serialization;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.ImportExport.Api.SheetMetal;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.CoreComponents.TaskFramework;
using Valdano.DradaRio.UndoRedoClientFramework;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.BoostDesign.Resources;
using SpaceClaim.Api.V16.Extensibility;
using Point = SpaceClaim.Api.V16.Geometry.Point;
using Vector = SpaceClaim.Api.V16.Geometry.Vector;
using Valdano.DradaRio.TechnologyUtility;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// Provides punchform profile data.
    /// </summary>
    public static class TcPunch3DFormProfileDataProvider
    {
        #region Private members

        /// <summary>
        /// Extensions are stored in lower case because Get2DTemplateProfileData lowers the file's
        /// extension before comparing, so "Part.GEO" and "part.geo" select the same reader.
        /// </summary>
        private const String FILETYPE_WZG = ".wzg";
        private const String FILETYPE_GEO = ".geo";
        private const String FILETYPE_VLG = ".vlg";
        private const String FILETYPE_GMV = ".gmv";
        private const String FILETYPE_SCSCRIPT = ".scscript";

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the profile data.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="sketcherFace">The sketcher face.</param>
        /// <param name="formParameters">The form parameters.</param>
        /// <param name="formShapeParameters">The form shape parameters.</param>
        /// <param name="partThickness">The part thickness.</param>
        /// <param name="is2DPlaneActivated">if set to <c>true</c> [is 2D plane activated].</param>
        /// <param name="sectionPlane">The section plane.</param>
        /// <returns></returns>
        public static TsFormProfileData GetProfileData(string profile, IDesignFace sketcherFace, TcFormParameters formParameters, TcFormShapeParameters formShapeParameters, double partThickness, bool is2DPlaneActivated, Plane sectionPlane)
        {
            // Every branch assigns this. Template names are compared exactly and case-sensitively,
            // so "templateprofile" falls through to the final branch and yields a zero-size
            // profile named "templateprofile".
            TsFormProfileData formProfileData;
            // The three template branches hide SpaceClaim checkpoints while files are loaded, so
            // the loading does not create undo steps. In the 2D processing branch, if the loader
            // throws, the flag is not reset, because no finally block is used there.
            if (profile == "TemplateProfile")
            {
                // The undo/redo manager is looked up from the registry. The finally block restores
                // the hidden-checkpoint flag even when the 3D loader throws, for instance for a
                // missing file.
                TiUndoRedoClientManager undoRedoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>();
                undoRedoManager.SpaceClaimCheckPointHidden = true;
                try
                {
                    // Only FilePath is used here; unlike the 2D template branch there is no
                    // AlternativeGeometry fallback, so an empty FilePath makes
                    // Get3DTemplateProfileData throw InvalidOperationException.
                    formProfileData = Get3DTemplateProfileData(formParameters.GetValue("FilePath"));
                }
                finally
                {
                    undoRedoManager.SpaceClaimCheckPointHidden = false;
                }
            }
            else if (profile == "2DTemplateProfile")
            {
                TiUndoRedoClientManager undoRedoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>();
                undoRedoManager.SpaceClaimCheckPointHidden = true;
                // FilePath wins when set, and AlternativeGeometry is read only when FilePath is
                // null or empty. The chosen path may be relative, in which case
                // Get2DTemplateProfileData resolves it against the punch 3D forms folder.
                var formTemplateFilePath = formParameters.GetValue("FilePath");
                if (string.IsNullOrEmpty(formTemplateFilePath))
                {
                    formTemplateFilePath = formParameters.GetValue("AlternativeGeometry");
                }
                try
                {
                    formProfileData = Get2DTemplateProfileData(formTemplateFilePath, formShapeParameters);
                }
                finally
                {
                    undoRedoManager.SpaceClaimCheckPointHidden = false;
                }
            }
            else if (profile == "2DProcessingTemplate")
            {
                TiUndoRedoClientManager undoRedoManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiUndoRedoClientManager>();
                undoRedoManager.SpaceClaimCheckPointHidden = true;
                // Get2DProcessingTemplateData accepts only existing .mmt files; anything else
                // returns a default profile whose IsProcessingTemplate stays unset.
                formProfileData = Get2DProcessingTemplateData(formParameters.GetValue("FilePath"));
                undoRedoManager.SpaceClaimCheckPointHidden = false;
            }
            else if (profile.ToUpperInvariant().Contains("CIRCLE"))
            {
                // GetCircleDiameter tries D, then D2, then ThreadSize. With none of them present
                // the value is 0, giving a zero-size circle rather than an exception.
                double radius = GetCircleDiameter(formParameters, partThickness);
                formProfileData = new TsFormProfileData(0, 0, radius, "Circle");
                // With the 2D plane active, the frame comes entirely from the section plane (its Z
                // axis and origin); otherwise it comes from the sketcher face's normal and centre
                // point. Only the circle and oblong branches set ReferenceFrame.
                Vector faceNormal = is2DPlaneActivated ? sectionPlane.Frame.DirZ.UnitVector : TcSpaceClaimFaceUtils.GetFaceNormal(sketcherFace);
                Frame refFrame = Frame.Create(is2DPlaneActivated ? sectionPlane.Frame.Origin : TcSpaceClaimFaceUtils.GetFaceCenterPoint(sketcherFace), faceNormal.Direction);
                formProfileData.ReferenceFrame = refFrame;                     
            }
            else if (profile.ToUpper().Contains("RECTANGLE"))
            {
                // All rectangle variants read L1 and L2 through the helper that also takes the
                // part thickness; the profile name then decides which shape tag is stored.
                double varL1 = TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L1", partThickness);
                double varL2 = TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L2", partThickness);

                // DOUBLE RECTANGLE is tested before ROUNDED, so a name containing both is stored
                // as DoubleRectangle.
                if (profile.ToUpper().Contains("DOUBLE RECTANGLE"))
                {
                    formProfileData = new TsFormProfileData(varL1, varL2, 0, "DoubleRectangle");
                    // Spacing is parsed with the invariant culture, so "2.5" means two and a half
                    // whatever the machine's locale; a value that is not a number throws
                    // FormatException out of GetProfileData.
                    formProfileData.Spacing = Convert.ToDouble(formParameters.GetValue("Spacing"), System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (profile.ToUpper().Contains("ROUNDED"))
                {
                    formProfileData = new TsFormProfileData(varL1, varL2, 0, "RoundedRectangle");
                }
                else
                {
                    formProfileData = new TsFormProfileData(varL1, varL2, 0, "Rectangle");
                }
            }
            else if (profile.ToUpper().Contains("SQUARE"))
            {
                // A square stores its single edge length L in the first size slot and zeros
                // elsewhere.
                double varL = TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L", partThickness);
                formProfileData = new TsFormProfileData(varL, 0, 0, "Square");
            }
            else if (profile.ToUpper().Contains("OBLONG"))
            {
                double varL1 = TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L1", partThickness);
                double varL2 = TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "L2", partThickness);
                formProfileData = new TsFormProfileData(varL1, varL2, 0, "Oblong");
                // The frame follows the same rule as for circles: the section plane when
                // is2DPlaneActivated is true, otherwise the sketcher face.
                Vector faceNormal = is2DPlaneActivated ? sectionPlane.Frame.DirZ.UnitVector : TcSpaceClaimFaceUtils.GetFaceNormal(sketcherFace);
                Frame refFrame = Frame.Create(is2DPlaneActivated ? sectionPlane.Frame.Origin : TcSpaceClaimFaceUtils.GetFaceCenterPoint(sketcherFace), faceNormal.Direction);
                formProfileData.ReferenceFrame = refFrame; 
            }
            else
            {
                //As it could be possible that form file parameters are empty then for circle form, SpaceClaimHelper.GetProfileFrame containing all parameter values as zero
                // then created circle when templateprofile without formshape was coming and due to which form was failing to create. 
                //Hence for safance reason it is made zero.
                formProfileData = new TsFormProfileData(0, 0, 0, profile);
            }
            return formProfileData;
        }

        /// <summary>
        /// Gets the punch tool profile data.
        /// </summary>
        /// <param name="punchToolInfo">The punch tool information.</param>
        /// <returns></returns>
        public static TsFormProfileData GetPunchToolProfileData(TcPunchToolInfo punchToolInfo)
        {
            // This default is returned only when the generated tool contour has contours; both
            // other paths return a freshly read 2D template instead.
            TsFormProfileData formProfileData = new TsFormProfileData(0, 0, 0, "TemplateProfile");
            // A usable tool drawing is read from PreviewImagePath as a 2D template with empty form
            // shape parameters. A .gmv drawing is therefore read with no property parameters, and
            // a script gets the Center reference point.
            if (punchToolInfo.IsToolDrawingUsable)
            {
                TcFormShapeParameters formShapeParams = new TcFormShapeParameters();
                return Get2DTemplateProfileData(punchToolInfo.PreviewImagePath, formShapeParams );
            }
            else
            {
                // Without a usable drawing, the contour is generated from the tool type and its
                // six parameter values; the two trailing zeros are passed as fixed arguments.
                TcSheetMetalModel toolContour = TcSpaceClaim2DFormatConverter.GetCutToolContour((Int32)punchToolInfo.ToolType,
                    punchToolInfo.ToolParametersValue1,
                    punchToolInfo.ToolParametersValue2,
                    punchToolInfo.ToolParametersValue3,
                    punchToolInfo.ToolParametersValue4,
                    punchToolInfo.ToolParametersValue5,
                    punchToolInfo.ToolParametersValue6,
                    0, 0);

                // When generation yields no contours, execution falls through to reading
                // PreviewImagePath as a template.
                if (toolContour.Contours.Any())
                {
                    List<TsProfileContour> contours = new List<TsProfileContour>();
                    // Each generated contour is converted by GetContourInfo, whose returned outer
                    // flag is used, and it is given false as the third argument, as closed
                    // contours are in Get2DTemplateProfileData.
                    contours.AddRange(toolContour.Contours.Select(tcContour => new { tcContour, tcContour.IsOuter }).Select(a => new { a, contourInfo = GetContourInfo(a.tcContour, toolContour) }).Select(a => new TsProfileContour(a.contourInfo.Item1, a.contourInfo.Item2, false)));
                    formProfileData.Contours = contours;
                    // Generated tool contours are tagged with the same file type as .wzg files and
                    // referenced at the origin, matching how .wzg templates are positioned in
                    // Get2DTemplateProfileData.
                    formProfileData.FomrTemplateFileType = TeFormTemplateFileType.TruToolgeo;
                    var pt = Point.Origin; 
                    formProfileData.FormProfileReferencePoint = pt;

                    return formProfileData;
                }
            }
            TcFormShapeParameters cutToolFormShape = new TcFormShapeParameters();
            return Get2DTemplateProfileData(punchToolInfo.PreviewImagePath, cutToolFormShape);
        }

        /// <summary>
        /// Get 2D template profile data.
        /// </summary>
        /// <param name="templateFilePath">2dformpfile Template file path.</param>
        /// <returns>Profile Data.</returns>
        public static TsFormProfileData Get2DTemplateProfileData(string templateFilePath, TcFormShapeParameters formShapeParameters)
        {
            // These start values are returned unchanged when the file does not exist. When one of
            // the caught exceptions occurs, any fields already set, such as the file type, are
            // returned with them.
            TsFormProfileData profileData = new TsFormProfileData(0, 0, 0, "TemplateProfile");
            
            try
            {
                // Relative paths are taken relative to the product's punch 3D forms folder.
                // Example: "Forms\Bead.geo" becomes that folder joined with "Forms\Bead.geo".
                if(!Path.IsPathRooted(templateFilePath))
                {
                    var productFolder = TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>();
                    templateFilePath = Path.Combine(productFolder.GetPunch3DFormsPath(), templateFilePath);
                }
                if (File.Exists(templateFilePath))
                {
                    string extension = Path.GetExtension(templateFilePath);
                    Point profileReferencePoint = Point.Origin;

                    List<TsProfileContour> contours = new List<TsProfileContour>();
                    // Four extensions share the 2D converter path and differ only in the file type
                    // tag set below.
                    if (extension.ToLower() == FILETYPE_GEO || extension.ToLower() == FILETYPE_WZG || extension.ToLower() == FILETYPE_VLG || extension.ToLower() == FILETYPE_GMV)
                    {
                        if (extension.ToLower() == FILETYPE_GEO)
                        {
                            profileData.FomrTemplateFileType = TeFormTemplateFileType.VisiLine;
                        }
                        if (extension.ToLower() == FILETYPE_WZG)
                        {
                            profileData.FomrTemplateFileType = TeFormTemplateFileType.TruToolgeo;
                        }
                        if (extension.ToLower() == FILETYPE_VLG)
                        {
                            profileData.FomrTemplateFileType = TeFormTemplateFileType.VisiLinegeo;
                        }
                        if (extension.ToLower() == FILETYPE_GMV)
                        {
                            profileData.FomrTemplateFileType = TeFormTemplateFileType.Parametric_GMV;
                        }
                        // Only parametric .gmv files are read with the form shape property
                        // parameters; other formats are read without them.
                        TcSheetMetalModel sheemetalData = profileData.FomrTemplateFileType == TeFormTemplateFileType.Parametric_GMV ? TcSpaceClaim2DFormatConverter.Read2DFormProfileTemplate(templateFilePath, formShapeParameters.PropertyParameters) : TcSpaceClaim2DFormatConverter.Read2DFormProfileTemplate(templateFilePath);
                        // The template profile is the first contour whose elements are all black.
                        // All returns true for a contour with no elements, so an empty contour
                        // also qualifies.
                        TcContour templateProfile = sheemetalData.Contours.FirstOrDefault(ct => ct.Elements.All(e => e.Style.Color == TeElementColor.Black));
                        // The reference point is chosen in this order: the origin for .vlg and
                        // .wzg files, otherwise the centre of gravity of the all-black contour,
                        // otherwise that of the first outer contour. With no contours at all it
                        // stays at the origin.
                        if (profileData.FomrTemplateFileType == TeFormTemplateFileType.VisiLinegeo || profileData.FomrTemplateFileType == TeFormTemplateFileType.TruToolgeo)
                        {
                            profileReferencePoint =  Point.Create(0, 0, 0);
                        }
                        //If 2D form has only closed contours then ProfileReferencePoint should be Contour Centre of Gravity
                        else if (templateProfile != null)
                        {
                            profileReferencePoint = Point.Create(templateProfile.ContourCenterOfGravity.X, templateProfile.ContourCenterOfGravity.Y, 0);
                        }
                        //If 2D form has open contour then ProfileReferencePoint should be Bend-Line Center of Gravity
                        else if(sheemetalData.Contours.Any())
                        {
                            var pt = sheemetalData.Contours.FirstOrDefault(ct => ct.IsOuter).ContourCenterOfGravity;
                            profileReferencePoint = Point.Create(pt.X, pt.Y, 0);
                        }

                        // Closed contours go through GetContourInfo, whose adjusted outer flag is
                        // used, and they are given false as the third argument.
                        contours.AddRange(sheemetalData.Contours.Select(tcContour => new { tcContour, contourInfo = GetContourInfo(tcContour, sheemetalData) }).Select(a => new TsProfileContour(a.contourInfo.Item1, a.contourInfo.Item2, false)));

                        // Open and mark contours are added only for .vlg files and only when at
                        // least one open contour exists, so a .vlg with mark contours but no open
                        // contours keeps none of them. These use the contour's own IsOuter rather
                        // than the adjusted flag; open contours get true as the third argument,
                        // and mark contours get false.
                        if (sheemetalData.OpenContours.Any() && profileData.FomrTemplateFileType == TeFormTemplateFileType.VisiLinegeo)
                        {
                            contours.AddRange(sheemetalData.OpenContours.Select(tcContour => new { tcContour, contourInfo = GetContourInfo(tcContour, sheemetalData) }).Select(a => new TsProfileContour(a.contourInfo.Item1, a.tcContour.IsOuter, true)));
                            contours.AddRange(sheemetalData.MarkContours.Select(tcContour => new { tcContour, contourInfo = GetContourInfo(tcContour, sheemetalData) }).Select(a => new TsProfileContour(a.contourInfo.Item1, a.tcContour.IsOuter, false)));
                        }
                        if (sheemetalData.Bends.Any())
                        {
                            // Only simple bends contribute: each one's lines become trimmed curve
                            // segments keyed by that bend. Other bend kinds are left out of the
                            // dictionary, and SetBendLineDict is called only when the model has
                            // bends.
                            Dictionary<TcBend, List<CurveSegment>> bendlineDictionary = new Dictionary<TcBend, List<CurveSegment>>();
                            foreach (TcBend bend in sheemetalData.Bends)
                            {
                                if (bend is TcSimpleBend)
                                {
                                    List<CurveSegment> result = ((TcSimpleBend)bend).GetBendData().Lines.Select(tcLineElement => (CurveSegment)TcModeler.CreateTrimmedCurve(tcLineElement, 0)).ToList();

                                    bendlineDictionary.Add(bend, result);                                   
                                }
                            }
                            profileData.SetBendLineDict(bendlineDictionary);
                        }
                        if (profileData.FomrTemplateFileType == TeFormTemplateFileType.VisiLinegeo)
                        {
                            // Texts are copied only for .vlg templates; other formats leave Texts
                            // at the profile data's default.
                            profileData.Texts = sheemetalData.Texts;
                        }
                    }
                    else if (extension.ToLower() == FILETYPE_SCSCRIPT)
                    {
                        // A script is read as one closed outer contour. The reader reports through
                        // isScriptRun whether the script was executed, and that flag is stored
                        // even when no curves come back.
                        profileData.FomrTemplateFileType = TeFormTemplateFileType.ScScript;
                        bool isScriptRun = false;
                        var curveElements = TcSpaceClaimProfileReader.ReadProfile(templateFilePath, TeFormTemplateFileType.ScScript, out isScriptRun).ToList();

                        if (curveElements.Any())
                        {
                            TsProfileContour contour = new TsProfileContour(curveElements, true, false);
                            contours.Add(contour);
                            // The reference point follows the ProfileOrigin setting. It is
                            // computed only when curves exist, so an empty script leaves the
                            // origin.
                            List<ITrimmedCurve> trimmedCurves = curveElements.Select(curve => curve.Curve).Cast<ITrimmedCurve>().ToList();
                            profileReferencePoint = GetReferencePoint(formShapeParameters, trimmedCurves);
                        }
                        profileData.IsScriptRun = isScriptRun;
                    }
                    // Contours and the reference point are assigned for every existing file, even
                    // one with an unrecognised extension, which then yields an empty contour list
                    // and the origin.
                    profileData.Contours = contours;
                    profileData.FormProfileReferencePoint = profileReferencePoint;
                }
            }
            catch (TcGeoDotNetInterfaceException exception)
            {
                // Converter errors and invalid-operation errors are reported as status messages
                // with the same id and then swallowed, so callers get the partly filled profile.
                // Other exception types propagate.
                TcMessageUtility.ReportStatus(23311175, TeMessageType.Error, exception.Message);
            }
            catch (InvalidOperationException exception)
            {
                TcMessageUtility.ReportStatus(23311175, TeMessageType.Error, exception.Message);
            }
            return profileData;
        }

        /// <summary>
        /// Gets the 2D processing template data.
        /// </summary>
        /// <param name="templateFilePath">The template file path.</param>
        /// <returns></returns>
        public static TsFormProfileData Get2DProcessingTemplateData(string templateFilePath)
        {
            TsFormProfileData profileData = new TsFormProfileData(0, 0, 0, "TemplateProfile");
            // The extension check lowers the case, so ".MMT" is accepted. The path is used as
            // given, so File.Exists resolves a relative path against the process's working
            // directory, not the forms folder.
            if (File.Exists(templateFilePath) && Path.GetExtension(templateFilePath).ToLower() == ".mmt")
            {
                string text = TcSpaceClaim2DFormatConverter.Read2DProcessingTemplate(templateFilePath);
                profileData.IsProcessingTemplate = true;
                profileData.ProcessingTemplateText = text;
            }
            return profileData;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the contour info.
        /// </summary>
        /// <param name="tcContour">The tc contour.</param>
        /// <param name="sheemetalData">The sheemetal data.</param>
        /// <returns></returns>
        private static Tuple<List<TcCurveElement>, Boolean> GetContourInfo(TcContour tcContour, TcSheetMetalModel sheemetalData)
        {
            // Each element becomes a trimmed curve segment carrying the contour's raw outer flag,
            // its converted colour, and its text and number attributes; the rule below does not
            // adjust this per-element flag.
            List<TcCurveElement> curveElements = new List<TcCurveElement>();
            foreach (TiContourElement contourElement in tcContour.Elements)
            {
                TcCurveElement curveElement = new TcCurveElement { Curve = (CurveSegment)TcModeler.CreateTrimmedCurve(contourElement, 0), IsOuter = tcContour.IsOuter, CurveColor = TsElementStyle.ConvertColor(contourElement.Style.Color) };
                curveElement.AddTextAttributes(contourElement.GetTextAttributes());
                curveElement.AddNumberAttributes(contourElement.GetNumberAttributes());
                curveElements.Add(curveElement);
            }
            Boolean isOuter = tcContour.IsOuter;
            // An inner contour is promoted to outer when it has at least one black element and no
            // other contour in the model has any. Example: contours A (inner, one black line) and
            // B (inner, red only) give A an outer flag of true; if B also had a black line, A
            // would stay inner.
            if (!tcContour.IsOuter)
            {
                if (tcContour.Elements.Any(e => e.Style.Color == TeElementColor.Black))
                {
                    // Except removes the contour itself by equality, so the check covers only the
                    // remaining contours; contours that are already outer skip it entirely.
                    IEnumerable<TcContour> contours = sheemetalData.Contours.Except(new List<TcContour> { tcContour });
                    if (!contours.Any(c => c.Elements.Any(e => e.Style.Color == TeElementColor.Black)))
                    {
                        isOuter = true;
                    }
                }
            }
            return new Tuple<List<TcCurveElement>, bool>(curveElements, isOuter);
        }

        /// <summary>
        /// Get 3D template profile data.
        /// </summary>
        /// <param name="templateFilePath">Template file path.</param>
        /// <returns>3D Profile Data.</returns>
        private static TsFormProfileData Get3DTemplateProfileData(string templateFilePath)
        {
            // The path is checked before the task starts, so a null, empty or missing path throws
            // InvalidOperationException without loading anything.
            TsFormProfileData profileData = new TsFormProfileData(0, 0, 0, "TemplateProfile");
            TiCommandManager commandManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>();
            if (String.IsNullOrEmpty(templateFilePath) || !File.Exists(templateFilePath))
            {
                throw new InvalidOperationException(CadViewResources.InvalidFormTemplateFilePath);
            }
            // Loading runs as a command-manager task named "Load Forms"; the lambda fills
            // profileData, which is returned after ExecuteTask.
            commandManager.ExecuteTask("Load Forms", () =>
            {
                Document document = TcSpaceClaimInternalDocLoader.Load(templateFilePath);
                SheetMetalAspect sheetMetalAspect = document.MainPart.SheetMetal;
                List<TsProfileContour> alltemplateContours = new List<TsProfileContour>();
                // Documents with sheet metal forms use those forms; otherwise the loose curves of
                // the parts are collected instead.
                if (sheetMetalAspect != null && sheetMetalAspect.Forms.Any())
                {
                    SheetMetalForm sheetMetalForm = null;
                    foreach (SheetMetalForm form in sheetMetalAspect.Forms)
                    {
                        try
                        {
                            // Reading a form's profile or boundary can throw
                            // ArgumentNullException, and that form then adds no contour. The
                            // chosen form is the first one whose Profile read succeeded, because
                            // the assignment comes after that read.
                            Profile formProfile = form.Profile;
                            if (sheetMetalForm == null)
                            {
                                sheetMetalForm = form;
                            }
                            List<TcCurveElement> curveElements = new List<TcCurveElement>();
                            curveElements.AddRange(formProfile.Boundary.Select(curve => new TcCurveElement { Curve = CurveSegment.Create(curve.Geometry, curve.Bounds) }));
                            // Every form's boundary becomes its own contour with both flags true,
                            // so a template with three forms yields three contours while only the
                            // first is kept as SheetMetalForm.
                            alltemplateContours.Add(new TsProfileContour(curveElements, true, true));
                        }
                        catch (ArgumentNullException)
                        {
                            //Catch no boundary exception.
                        }

                    }
                    // If every form threw while its profile was read, no form is chosen and
                    // loading fails with the not-defined message.
                    if (sheetMetalForm == null)
                    {
                        throw new InvalidOperationException(CadViewResources.FormFeatureNotDefinedInTemplateFile);
                    }
                    profileData.Contours = alltemplateContours;
                    profileData.SheetMetalForm = sheetMetalForm;
                    // The reference point is the origin of the chosen form's profile plane; this
                    // branch leaves the file type at its default.
                    profileData.FormProfileReferencePoint = sheetMetalForm.Profile.Plane.Frame.Origin;
                }
                else
                {
                    // Curves are gathered from the main part and its datum planes, then from the
                    // first component's template part and its datum planes; no other component is
                    // read.
                    List<DesignCurve> designCurves = new List<DesignCurve>();
                    Part parentPart = document.MainPart;
                    designCurves.AddRange(parentPart.Curves);
                    if (parentPart.DatumPlanes.Any())
                    {
                        designCurves.AddRange(parentPart.DatumPlanes.SelectMany(dp => dp.Curves));
                    }
                    if (parentPart.Components.Any())
                    {
                        Part childpart = parentPart.Components.First().Template;
                        designCurves.AddRange(childpart.Curves);
                        if (childpart.DatumPlanes.Any())
                        {
                            designCurves.AddRange(childpart.DatumPlanes.SelectMany(dp => dp.Curves));
                        }
                    }
                    if (designCurves.Any())
                    {
                        // All collected curves form a single contour, and its reference point is
                        // their common centre of gravity.
                        IEnumerable<ITrimmedCurve> trimmedCurves = designCurves.Select(dc => dc.Shape);
                        List<TcCurveElement> curveElements = new List<TcCurveElement>();
                        curveElements.AddRange(trimmedCurves.Select(curve => new TcCurveElement { Curve = CurveSegment.Create(curve.Geometry, curve.Bounds) }));
                        alltemplateContours.Add(new TsProfileContour(curveElements, true, true));
                        profileData.Contours = alltemplateContours;
                        profileData.FormProfileReferencePoint = Tc2DProcessingUtility.GetCentreOfGravity(trimmedCurves);
                        profileData.FomrTemplateFileType = TeFormTemplateFileType.GeoDotNet;
                        // This return leaves only the lambda; reaching the throw below means
                        // neither forms nor curves were found.
                        return;
                    }
                    throw new InvalidOperationException(CadViewResources.FormFeatureNotDefinedInTemplateFile);
                }
            });

            return profileData;
        }

        /// <summary>
        /// Gets the circle diameter from form parameters, considering alternative parameters.
        /// </summary>
        /// <param name="formParameters">Form parameters.</param>
        /// <param name="partThickness">Thickness of the part.</param>
        /// <returns></returns>
        private static double GetCircleDiameter(TcFormParameters formParameters, double partThickness)
        {
            // Parameters are tried in the order D, D2, ThreadSize. Presence is checked in upper or
            // lower case, and the helper reads the value together with the part thickness.
            double radius=0;
            if (formParameters.HasParameter("D") || formParameters.HasParameter("d"))
            {
                radius = TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "D", partThickness);
            }
            else if (formParameters.HasParameter("D2") || formParameters.HasParameter("d2"))
            {
                radius = TcPunch3DFormHelper.GetCaseSensitiveParameterValue(formParameters, "D2", partThickness);
            }
            else if (formParameters.HasParameter("ThreadSize"))
            {
                // ThreadSize is parsed with the invariant culture, doubled and scaled by 0.001;
                // for example, ThreadSize "8" gives 2 * 8 * 0.001 = 0.016.
                radius = (2 * Convert.ToDouble(formParameters.GetValue("ThreadSize"), System.Globalization.CultureInfo.InvariantCulture)) * 0.001;
            }
            return radius;
        }

        /// <summary>
        /// Gets the Reference Point based on ProfileOrigin value in formShapeParameters.
        /// Default value is ProfileOrigin set to Center. 
        /// </summary>
        /// <param name="formShapeParameters">Form Shape Parameters.</param>
        /// <param name="trimmedCurves">Trimmed Curves.</param>
        /// <returns>Reference Point depeding on setting in the form shape parameters.</returns>
        private static Point GetReferencePoint(TcFormShapeParameters formShapeParameters, List<ITrimmedCurve> trimmedCurves)
        {
            Point point;
            // Endpoints are sorted by Z, then Y, then X. For endpoints (0,0), (10,0), (0,5) and
            // (10,5) at Z = 0, the order is (0,0), (10,0), (0,5), (10,5), so the first is (0,0)
            // and the last is (10,5).
            List<Point> points = Tc2DProcessingUtility.GetCurveEndpoints(trimmedCurves).OrderBy(p => p.Z).ThenBy(p1 => p1.Y).ThenBy(p => p.X).ToList();
            string propValue;
            // A missing or empty ProfileOrigin value means Center.
            formShapeParameters.PropertyParameters.TryGetValue("ProfileOrigin", out propValue);
            if (string.IsNullOrEmpty(propValue))
            {
                propValue = "Center";
            }
            // Values are matched case-sensitively; anything other than LeftBottom or RightTop,
            // such as "leftbottom", falls to the default and uses the centre of gravity.
            switch (propValue)
            {
                case "Center":
                    point = Tc2DProcessingUtility.GetCentreOfGravity(trimmedCurves);
                    break;
                case "LeftBottom":
                    point = points.First();
                    break;
                case "RightTop":
                    point = points.Last();
                    break;
                default:
                    point = Tc2DProcessingUtility.GetCentreOfGravity(trimmedCurves);
                    break;
            }
            return point;
        }
        #endregion
    }
}
