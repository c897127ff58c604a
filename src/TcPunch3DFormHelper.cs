using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.FormToolProfiles;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// What the punch and 3D form tools need of a form tool: its parameters, types and the form data
    /// placed on the sketch face. Library lookups go through the registered
    /// <see cref="TcPunch3DFormInfoProvider"/>.
    /// </summary>
    public static class TcPunch3DFormHelper
    {
        private static TcPunch3DFormInfoProvider Provider =>
            TcComponentRegistry.Instance.GetRegisteredComponent<TiPunch3DFormInfoProvider>() as TcPunch3DFormInfoProvider ?? new TcPunch3DFormInfoProvider();

        public static TcFormParameters GetFormParameters(string profile) => Provider.GetFormParameters(profile) as TcFormParameters ?? new TcFormParameters();

        public static TcFormShapeParameters GetFormShapeParameters(string profile) => Provider.GetFormShapeParameters(profile) as TcFormShapeParameters ?? new TcFormShapeParameters();

        public static TcFormParameters GetMatchingFormParameters(string toolId) => Provider.GetFormToolParametersUsingID(toolId) as TcFormParameters ?? new TcFormParameters();

        public static string GetFormType(string profile) => Provider.GetFormType(profile);

        public static string GetFormTypeByToolID(string toolId) => Provider.GetFormTypeByToolID(toolId);

        public static IEnumerable<string> GetFormTypes() => Provider.GetFormTypes();

        /// <summary>
        /// The forming type the library gives the form tool of the profile (its type), or none.
        /// </summary>
        public static TeFormingType GetFormingType(string profile)
        {
            var tool = new TcCutTechnologyProvider().GetPunch3DFormTool(profile);
            TeFormingType formingType;
            return tool != null && Enum.TryParse(tool.Type, true, out formingType) ? formingType : TeFormingType.None;
        }

        /// <summary>
        /// The outer measure named by <paramref name="key"/> (upper case: H, D, L, L1, L2...). A tool
        /// that gives the inner measure (lower case key) is measured inside the sheet, so the outer
        /// one adds the thickness once for a height, twice (both sides) for other measures.
        /// </summary>
        public static double GetCaseSensitiveParameterValue(TcFormParameters formParameters, string key, double partThickness)
        {
            string value;
            if (formParameters.TryGetValue(key, out value))
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }

            if (formParameters.TryGetValue(key.ToLowerInvariant(), out value))
            {
                var sides = key.StartsWith("H", StringComparison.Ordinal) ? 1 : 2;
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) + sides * partThickness;
            }

            return 0.0;
        }

        /// <summary>
        /// The face to place forms on: the selected face, else the planar face of the main part
        /// lying in the section plane.
        /// </summary>
        public static IDesignFace GetSketcherDesignFace()
        {
            var window = Window.ActiveWindow;
            if (window == null)
            {
                return null;
            }

            var selected = window.ActiveContext.Selection.OfType<IDesignFace>().FirstOrDefault();
            if (selected != null)
            {
                return selected;
            }

            var sectionPlane = window.SceneContext.SectionPlane;
            var part = window.Document?.MainPart;
            if (sectionPlane == null || part == null)
            {
                return null;
            }

            return part.Bodies.SelectMany(b => b.Faces).FirstOrDefault(f =>
            {
                var plane = f.Shape.GetGeometry<Plane>();
                return plane != null && AreCoplanar(plane, sectionPlane);
            });
        }

        /// <summary>
        /// True when the datum plane lies in the section plane, i.e. forms are added on the 2D plane.
        /// </summary>
        public static bool IsAddOn2DPlane(IDatumPlane datumPlane, Plane sectionPlane)
        {
            var plane = datumPlane?.Shape.GetGeometry<Plane>();
            return plane != null && sectionPlane != null && AreCoplanar(plane, sectionPlane);
        }

        /// <summary>
        /// Shows the placement options (orientation) while a form tool with parameters is chosen.
        /// </summary>
        public static void SetOptionsPanelCommandState(TcFormParameters formParameters, double partThickness)
        {
            var hasTool = formParameters != null && formParameters.PropertyParameters.Any() && partThickness > 0;
            foreach (var name in new[] { "PunchPlacementOptionsGroupCommand", "PunchProfileOrientationLabelCmd", "PunchSetOrientationCmd" })
            {
                var command = Command.GetCommand(name);
                if (command != null)
                {
                    command.IsVisible = hasTool;
                    command.IsEnabled = hasTool;
                }
            }
        }

        /// <summary>
        /// Form data of a parameter form tool: its contours placed at <paramref name="point"/>, the
        /// tool's outer height and forming type, and its direction.
        /// </summary>
        public static TsSheetMetalFormData GetFormData(IEnumerable<TsProfileContour> contours, IDesignFace sketcherFace, TcFormParameters formParameters,
            string profile, TeFormingProfile formingProfile, double rotationAngle, Point point, double partThickness)
        {
            var height = GetCaseSensitiveParameterValue(formParameters, "H", partThickness);
            var formData = new TsSheetMetalFormData(GetFormingType(TcPunchToolsLocalizationHelper.ConvertFromLocalizedString(profile)), contours, height, sketcherFace, formingProfile, rotationAngle)
            {
                StartPoint = point,
                AlternativeText = profile,
                FormLength = GetCaseSensitiveParameterValue(formParameters, "L", partThickness),
                FormWidth = GetCaseSensitiveParameterValue(formParameters, "L2", partThickness),
            };
            string direction;
            if (formParameters.TryGetValue("FormDirection", out direction))
            {
                SetDirection(formData, direction);
            }

            return formData;
        }

        /// <summary>
        /// Form data of a template form tool: the template form's height (from its parameters) with
        /// the contours placed at <paramref name="point"/>.
        /// </summary>
        public static TsSheetMetalFormData GetTemplateFormData(IEnumerable<TsProfileContour> contours, IDesignFace sketcherFace, SheetMetalForm templateForm,
            string profile, Point point, TeFormingProfile formingProfile, double rotationAngle, string direction)
        {
            var template = new TcSheetMetalForm(templateForm, templateForm.Faces);
            var height = template.FormParameters.Height.IsSet ? template.FormParameters.Height.Value : 0.0;
            var formData = new TsSheetMetalFormData(template.FormingType, contours, height, sketcherFace, formingProfile, rotationAngle)
            {
                StartPoint = point,
                AlternativeText = profile,
            };
            SetDirection(formData, direction);
            return formData;
        }

        private static void SetDirection(TsSheetMetalFormData formData, string direction)
        {
            TeFormingDirection formingDirection;
            if (Enum.TryParse(direction, true, out formingDirection))
            {
                formData.FormDirection = formingDirection;
            }
        }

        private static bool AreCoplanar(Plane plane, Plane other)
        {
            return plane.Frame.DirZ.IsParallel(other.Frame.DirZ) && Math.Abs(other.SignedDistance(plane.Frame.Origin)) < Accuracy.LinearResolution;
        }
    }
}
