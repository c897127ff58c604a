/*
 * Turns punch 3D form tool records from TcCutTechnologyProvider into parameter sets and form-type
 * strings. Each public lookup creates its own provider, fetches a tool by profile name or tool id,
 * and passes it to GetFormToolParametersByForm or GetFormToolType. Parameter XML is a "Parameters"
 * element whose children carry Name, Value and an optional Unit. ParseFormParameters reads these
 * and rewrites lengths and angles as invariant-culture numbers. GetFormParameters adds direction,
 * alternative text and geometry, and the template path when that file exists under the product
 * folder. Beyond the extension constants, no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.BoostDesign.CADPartBuilder;
using Valdano.DradaRio.Common.Infrastructure.ProductEnvironment.PathProvider;
using Valdano.DradaRio.Common.InfrastructureInterface;
using Valdano.DradaRio.Common.InfrastructureInterface.ProductEnvironment;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.CoreComponents.Interface.Geometry;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;

namespace Valdano.DradaRio.BoostDesign
{
    public class TcPunch3DFormInfoProvider : TiPunch3DFormInfoProvider, TiAppRegistry
    {
        /// <summary>
        /// Extensions matched against the lowercased extension of a template or 2D representation
        /// in GetFormToolType; .mmt gives its own type, and the other five give
        /// "2DTemplateProfile".
        /// </summary>
        private const string FILETYPE_WZG = ".wzg";
        private const string FILETYPE_GEO = ".geo";
        private const string FILETYPE_VLG = ".vlg";
        private const string FILETYPE_GMV = ".gmv";
        private const string FILETYPE_MMT = ".mmt";
        private const string FILETYPE_SCSCRIPT = ".scscript";

        /// <summary>
        /// Needs XML with both a "Type" and a "Parameters" element; only the first of each is read.
        /// The Type text picks the outline, and the parsed parameters are copied into a new
        /// TcFormParameters.
        /// </summary>
        public static TcFormParameters GetFormToolParameters(string parameters)
        {
            XmlDocument theDocument = new XmlDocument();
            theDocument.LoadXml(parameters);

            XmlNode type = theDocument.GetElementsByTagName("Type")[0];
            // Handle 3D punch
            Dictionary<string, string> parameterList = ParseFormParameters(theDocument.GetElementsByTagName("Parameters")[0]);
            // The outline is stored as its enum name, so a Type of "Double Rectangle" ends up as
            // "DoubleRectangular" under the key FormOutline.
            var formProfileOutline = GetFormProfileOutline(type.InnerText).ToString();
            // Dictionary.Add throws if the XML already has a parameter named FormOutline.
            if(parameterList != null)
                parameterList.Add("FormOutline", formProfileOutline);
            
            TcFormParameters formToolParameters = new TcFormParameters();

            foreach (KeyValuePair<string, string> parameter in parameterList)
            {
                formToolParameters.SetValue(parameter.Key, parameter.Value);
            }

            return formToolParameters;
        }

        /// <summary>
        /// Case-insensitive substring test in a fixed order (circle, rectangle, square, oblong),
        /// with Trapezoid when none match. The first hit wins, so "Square oblong" gives Square and
        /// "Hexagon" gives Trapezoid.
        /// </summary>
        public static TeFormingProfile GetFormProfileOutline(string formType)
        {
            var formOutline = TeFormingProfile.Trapezoid;
            if (formType.ToUpperInvariant().Contains("CIRCLE"))
                formOutline = TeFormingProfile.Round;
            else if (formType.ToUpper().Contains("RECTANGLE"))
            {
                formOutline = TeFormingProfile.Rectangular;
                // "DOUBLE RECTANGLE" also contains "RECTANGLE", so it can only be refined inside
                // the rectangle branch. A test after that branch would never be reached.
                if (formType.ToUpper().Contains("DOUBLE RECTANGLE"))
                    formOutline = TeFormingProfile.DoubleRectangular;
            }
            else if (formType.ToUpper().Contains("SQUARE"))
                formOutline = TeFormingProfile.Square;
            else if (formType.ToUpper().Contains("OBLONG"))
                formOutline = TeFormingProfile.Oblong;
            return formOutline;
        }
        #region Implementation of TiPunch3DFormInfoProvider

        /// <summary>
        /// gets all the punch tools from the db
        /// </summary>
        /// <returns>list of punch tools</returns>
        public IEnumerable<TiPunch3DForm> GetPunchTools()
        {
            // A new provider is built on every call; this class keeps no provider or cached tool
            // list.
            var tcTechnologyProvider = new TcCutTechnologyProvider();
            return tcTechnologyProvider.GetPunch3DFormTools();
        }

        /// <summary>
        /// gets all the punch tools from the database
        /// </summary>
        /// <returns>list of punch tools</returns>
        public IEnumerable<TiPunchTool> GetAllPunchTools()
        {
            var tcTechnologyProvider = new TcCutTechnologyProvider();
            return tcTechnologyProvider.GetAllPunch3DFormTools();
        }

        /// <summary>
        /// Selects the punch that is matching the form parameters of the selected geometry from the form list.
        /// </summary>
        /// <param name="punchTools">List of tools available in the database</param>
        /// <param name="geometry">Active form geometry in the CAD part</param>
        /// <param name="partThickness">Thickness of the CAD part</param>
        /// <returns></returns>
        public TiPunch3DForm GetMatchingPunchTools(IEnumerable<TiPunch3DForm> punchTools, TiGeometry geometry, double partThickness)
        {
            // Only TcSheetMetalForm geometry can be matched. Null or any other geometry returns
            // null without looking at the tool list.
            TiPunch3DForm selectedTool = null;
            var tcFormGeometry = geometry as TcSheetMetalForm;
            if (tcFormGeometry != null)
            {
                selectedTool = TcFormFeatureBuilderHelper.SelectMatchingTool(punchTools, tcFormGeometry.FormParameters, partThickness, tcFormGeometry);
            }
            return selectedTool;
        }

        /// <summary>
        /// gets the form parameters for the given profile
        /// </summary>
        /// <param name="profile">profile of the form</param>
        /// <returns>the parameters for the form</returns>
        public TiPropertyParameters GetFormParameters(string profile)
        {
            var tool = new TcCutTechnologyProvider().GetPunch3DFormTool(profile);
            // An unknown profile yields an empty parameter set rather than null.
            if (tool == null)
            {
                var formParameter = new TcFormParameters();
                return formParameter;
            }

            return GetFormToolParametersByForm(tool);
        }

        /// <summary>
        /// Unlike GetFormParameters, this copies only the XML parameter entries, into a
        /// TcFormShapeParameters. Tool name, id, direction and file path are not added. The result
        /// is empty when the tool is missing or has no parameter XML.
        /// </summary>
        public TiPropertyParameters GetFormShapeParameters(string profile)
        {
            var formShapeParameters = new TcFormShapeParameters();
            var tool = new TcCutTechnologyProvider().GetPunch3DFormTool(profile);
            if (tool != null)
            {
                var document = new XmlDocument();
                // Any() on a string is true for any non-empty text, so it repeats the
                // null-or-empty test before LoadXml.
                if (tool.Parameters != null && tool.Parameters.Any())
                {
                    document.LoadXml(tool.Parameters);
                    foreach (var parameter in ParseFormParameters(document.GetElementsByTagName("Parameters")[0]))
                    {
                        formShapeParameters.SetValue(parameter.Key, parameter.Value);
                    }
                }
            }
            return formShapeParameters;
        }

        /// <summary>
        /// gets the form type of the given profile
        /// </summary>
        /// <param name="toolID">Id of the form</param>
        /// <returns>the form type</returns>
        public string GetFormTypeByToolID(string toolID)
        {
            // "None" is returned when no tool has this id.
            string returnedString = "None";
            var tool = new TcCutTechnologyProvider().GetPunch3DFormToolUsingToolId(toolID);
            if (tool != null)
            {
                returnedString = GetFormToolType(tool, string.Empty);
            }
            return returnedString;
        }

        /// <summary>
        /// gets the form type of the given profile
        /// </summary>
        /// <param name="profile">profile of the form</param>
        /// <returns>the form type</returns>
        public string GetFormType(string profile)
        {
            var tool = new TcCutTechnologyProvider().GetPunch3DFormTool(profile);
            string returnedString = "None";
            if (tool != null)
            {
                returnedString = GetFormToolType(tool, profile);
            }
            // For TemplateProfile's we need a more specified details in AlternativeText like TemplatePath and so on..
            // where as for 2DTemplateProfile, AlternativeText will just be Profile
            else if (profile == "2DTemplateProfile")
            {
                returnedString = profile;
            }
            return returnedString;
        }

        /// <summary>
        /// gets the form type of the given profile
        /// </summary>
        /// <param name="profile">profile of the form</param>
        /// <returns>the form type</returns>
        public TePunch3DFormType GetFormingType(string profile)
        {
            var tool = new TcCutTechnologyProvider().GetPunch3DFormTool(profile);
            TePunch3DFormType returnedType = TePunch3DFormType.UNDEFINED;
            // Only a parametric tool reports its Punch3DFormType: it needs parameter XML and no
            // template. A template tool gives UNDEFINED even when both are set, which matches the
            // first branch of GetFormToolType.
            if (tool != null && !string.IsNullOrEmpty(tool.Parameters) && string.IsNullOrEmpty(tool.Template))
            {
                returnedType = tool.Punch3DFormType;
            }
            return returnedType;
        }

        /// <summary>
        /// Returns list of the sheet metal form types.
        /// </summary>
        /// <returns>list of the sheet metal form types</returns>
        public IEnumerable<string> GetFormTypes()
        {
            TcCutTechnologyProvider tcTechnologyProvider = new TcCutTechnologyProvider();
            List<string> returnList = new List<string>();

            // Keeps active tools with at least one of parameter XML, a template or a 2D
            // representation, and returns their display names without duplicates, in first-seen
            // order. The Contains check inside the lazy Where sees names already added, so two
            // active tools both named "Louver" give one entry.
            foreach (string formName in tcTechnologyProvider.GetPunch3DFormTools().ToList()
                                      .Where(punch3DForm => punch3DForm.IsActive
                                                    && (!string.IsNullOrEmpty(punch3DForm.Parameters)
                                                        || !string.IsNullOrEmpty(punch3DForm.Template)
                                                        || !string.IsNullOrEmpty(punch3DForm.Representation2D)))
                                      .Select(punch3DForm => punch3DForm.DisplayName)
                                      .Where(name => !returnList.Contains(name)))
            {
                returnList.Add(formName);
            }
            return returnList;
        }

        /// <summary>
        /// No startup state exists to release or prepare; every lookup creates its own provider.
        /// </summary>
        public void CleanupStartupComponent()
        {
            // Do nothing
        }

        public void InitializeStartupComponent()
        {
            // Do nothing
        }

        /// <summary>
        /// Same as GetFormParameters but looks the tool up by id; an unknown id gives an empty
        /// parameter set.
        /// </summary>
        public TiPropertyParameters GetFormToolParametersUsingID(string toolID)
        {
            var tool = new TcCutTechnologyProvider().GetPunch3DFormToolUsingToolId(toolID);
            if (tool == null)
            {
                var formParameter = new TcFormParameters();
                return formParameter;
            }

            return GetFormToolParametersByForm(tool);

        }

        /// <summary>
        /// Sets Description only when non-empty, always sets ToolName, and sets ToolId from the
        /// punch tool's IdentNumber when a punch tool is attached. GetFormParameters then adds
        /// direction, texts, XML parameters and file path. A null form returns an empty set.
        /// </summary>
        public TiPropertyParameters GetFormToolParametersByForm(TiPunch3DForm form)
        {
            var formParameter = new TcFormParameters();
            if (form != null)
            {
                if (!string.IsNullOrEmpty(form.DisplayDescription))
                {
                    formParameter.SetValue("Description", form.DisplayDescription);
                }
                formParameter.SetValue("ToolName", form.DisplayName);

                // More parameters with prefix Attribute
                if (form.PunchTool != null)
                {
                    formParameter.SetValue("ToolId", form.PunchTool.IdentNumber.ToString());
                }

                GetFormParameters(form, formParameter);
            }
            return formParameter;

        }

        /// <summary>
        /// Every child of the node must have Name and Value children. A repeated Name makes
        /// Dictionary.Add throw. Numeric values with a known unit are converted; all other values
        /// are kept as raw text.
        /// </summary>
        private static Dictionary<string, string> ParseFormParameters(XmlNode parametersNode)
        {
            Dictionary<string, string> formParameters = new Dictionary<string, string>();
            foreach (XmlNode node in parametersNode.ChildNodes.Cast<XmlNode>())
            {
                string name = node.SelectSingleNode("Name").InnerText;
                string innerText = node.SelectSingleNode("Value").InnerText;

                double value;
                // The numeric test uses the current culture, but the value is then read with the
                // invariant culture, so Value is expected with '.' as the decimal separator.
                if (double.TryParse(innerText, out value)) // This could still contain a unit
                {
                    double theValue = Convert.ToDouble(innerText, CultureInfo.InvariantCulture);
                    XmlNode units = node.SelectSingleNode("Unit");

                    if (units != null)
                    {
                        string unitsText = units.InnerText;
                        // Length units are matched exactly and case-sensitively: "mm", "m" or
                        // "inch". Any other unit falls through to the angle check.
                        if (!string.IsNullOrEmpty(unitsText) && (unitsText == "mm" || unitsText == "m" || unitsText == "inch"))
                        {
                            TcLength tcLength;
                            // The number is turned back into text in the current culture with the
                            // unit appended, for example "10mm", for TcLength.TryParseLength. On
                            // success TcLength.Value is stored in invariant culture; on failure
                            // the original text is kept.
                            if (TcLength.TryParseLength(theValue.ToString(CultureInfo.CurrentCulture) + unitsText, out tcLength))
                            {
                                formParameters.Add(name, tcLength.Value.ToString(CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                formParameters.Add(name, innerText);
                            }
                        }
                        else
                        {
                            // Angles are accepted as "degree", "°" or "radian" and always stored
                            // in degrees. For example, 1.5 radian is stored as about 85.94.
                            if (!string.IsNullOrEmpty(unitsText) && (unitsText == "degree" || unitsText == "°" || unitsText == "radian"))
                            {
                                TcAngle tcAngle;
                                if (TcAngle.TryParseAngle(theValue.ToString(CultureInfo.CurrentCulture) + unitsText, out tcAngle))
                                {
                                    formParameters.Add(name, tcAngle.ValueDegrees.ToString(CultureInfo.InvariantCulture));
                                }
                                else
                                {
                                    formParameters.Add(name, innerText);
                                }
                            }
                            else
                            {
                                // A numeric value with an unknown or empty unit is kept as
                                // written.
                                formParameters.Add(name, innerText);
                            }
                        }
                    }
                    else
                    {
                        // No Unit element: the numeric text is stored unchanged.
                        formParameters.Add(name, innerText);
                    }
                }
                else
                {
                    // Non-numeric values such as names or flags are stored unchanged.
                    formParameters.Add(name, innerText);
                }
            }

            return formParameters;
        }

        private void GetFormParameters(TiPunch3DForm punch3DForm, TcFormParameters formParameters)
        {
            var fileName = string.Empty;
            var formParameterString = string.Empty;
            if (punch3DForm != null)
            {
                // FormDirection is stored as the integer value of the FormingDirection enum, not
                // its name.
                Int32 direction = (int) punch3DForm.FormingDirection;
                formParameters.SetValue("FormDirection", direction.ToString());
                formParameterString = punch3DForm.Parameters;
                fileName = punch3DForm.Template;
                if (!string.IsNullOrEmpty(punch3DForm.Text))
                {
                    formParameters.SetValue("AlternativeText", punch3DForm.Text);
                }

                if (!string.IsNullOrEmpty(punch3DForm.Representation2D))
                {
                    formParameters.SetValue("AlternativeGeometry", punch3DForm.Representation2D);
                }

            }
            // Parameter XML is parsed only when present; template-only tools skip this step.
            if (!string.IsNullOrEmpty(formParameterString))
            {
                XmlDocument theDocument = new XmlDocument();
                theDocument.LoadXml(formParameterString);

                foreach (KeyValuePair<string, string> parameter in ParseFormParameters(theDocument.GetElementsByTagName("Parameters")[0]))
                {
                    formParameters.SetValue(parameter.Key, parameter.Value);
                }
            }
            // The path helper is built from the registered product folder even when there is no
            // template. The registry must therefore hold a TiProductFolder before this method
            // runs.
            TcPunch3DFormPath punch3dPath = new TcPunch3DFormPath(TcComponentRegistry.Instance.GetRegisteredComponent<TiProductFolder>());
            if (!string.IsNullOrEmpty(fileName))
            {
                string fullPath = punch3dPath.GetFullPath(fileName);
                // A template that cannot be found on disk leaves FilePath unset instead of raising
                // an error.
                if (System.IO.File.Exists(fullPath))
                {
                    formParameters.SetValue("FilePath", fullPath);
                }
            }

        }

        /// <summary>
        /// check for the type of the tool
        /// </summary>
        /// <param name="punch3DForm">selected punch tool</param>
        /// <returns>the type of the tool</returns>
        private string GetFormToolType(TiPunch3DForm punch3DForm, string profile)
        {
            // A parametric tool (parameter XML, no template) returns its Punch3DFormType name.
            // Otherwise the extension of the template, or of the 2D representation when there is
            // no template, decides. For example "louver.GEO" gives "2DTemplateProfile", "x.mmt"
            // gives "2DProcessingTemplate" and "part.scdoc" gives "TemplateProfile". A null tool
            // gives "None" unless the profile is "2DTemplateProfile".
            string formType = "None";
            if (punch3DForm != null)
            {

                // A tool with both parameter XML and a template is treated as a template tool.
                if (!string.IsNullOrEmpty(punch3DForm.Parameters) && string.IsNullOrEmpty(punch3DForm.Template))
                {
                    formType = punch3DForm.Punch3DFormType.ToString();
                }
                else
                {
                    string templatePath = punch3DForm.Template;
                    if (string.IsNullOrEmpty(templatePath))
                    {
                        templatePath = punch3DForm.Representation2D;
                    }

                    // Path.GetExtension returns null only for a null path, and an empty string
                    // when there is no extension. Both cases end as "TemplateProfile".
                    var extension = Path.GetExtension(templatePath);

                    if (extension != null)
                    {
                        if (extension.ToLower() == FILETYPE_GEO
                        || extension.ToLower() == FILETYPE_WZG
                        || extension.ToLower() == FILETYPE_VLG
                        || extension.ToLower() == FILETYPE_GMV
                        || extension.ToLower() == FILETYPE_SCSCRIPT)
                        {
                            formType = "2DTemplateProfile";
                        }
                        else if (extension.ToLower() == FILETYPE_MMT)
                        {
                            formType = "2DProcessingTemplate";
                        }
                        else
                        {
                            formType = "TemplateProfile";
                        }
                    }
                    else
                    {
                        formType = "TemplateProfile";
                    }
                }

            }
            else if (profile == "2DTemplateProfile")
            {
                formType = "2DTemplateProfile";
            }
            return formType;
        }
        #endregion
    }
}
