using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using Valdano.DradaRio.CoreComponents.MVVMLib;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Forms;

namespace Valdano.DradaRio.BoostDesign.Tools
{
    /// <summary>
    /// State of the export punch form profile tool: the entities and notes to export with their
    /// 2D data, the chosen reference point, and the forms to keep as form templates.
    /// </summary>
    public class TcExportPunchFormProfileToolViewModel : TcBaseViewModel
    {
        private readonly Dictionary<TcSheetMetalForm, string> mSavedTemplates = new Dictionary<TcSheetMetalForm, string>();

        public Dictionary<IDocObject, List<Ts2DGeometryExportData>> ExportGeometryData { get; set; }

        public List<INote> Notes { get; set; }

        public List<TcSheetMetalForm> SheetMetalForms { get; set; }

        public Point? ReferencePoint { get; set; }

        /// <summary>
        /// The curves of all entities to export.
        /// </summary>
        public IEnumerable<CurveSegment> Curves => ExportGeometryData.Values.SelectMany(v => v).Select(d => d.Curve).Where(c => c != null);

        /// <summary>
        /// Writes a form template for each form: a file "&lt;part&gt;_Form&lt;n&gt;.xml" in the forms
        /// folder holding the form's set parameters in the "Parameters" layout the punch form info
        /// provider reads (lengths in m).
        /// </summary>
        public void SaveFormTemplates(string formsPath, Part foldedPart)
        {
            Directory.CreateDirectory(formsPath);
            var baseName = string.IsNullOrEmpty(foldedPart?.Name) ? "Part" : foldedPart.Name;
            for (var i = 0; i < SheetMetalForms.Count; i++)
            {
                var form = SheetMetalForms[i];
                var path = Path.Combine(formsPath, string.Format(CultureInfo.InvariantCulture, "{0}_Form{1}.xml", baseName, i + 1));
                new XDocument(new XElement("Template", CreateParameters(form.FormParameters))).Save(path);
                mSavedTemplates[form] = path;
            }
        }

        /// <summary>
        /// Deletes the templates saved for the current forms.
        /// </summary>
        public void RemoveFormTemplates()
        {
            foreach (var form in SheetMetalForms)
            {
                string path;
                if (mSavedTemplates.TryGetValue(form, out path))
                {
                    File.Delete(path);
                    mSavedTemplates.Remove(form);
                }
            }
        }

        private static XElement CreateParameters(TsFormParameters parameters)
        {
            var lengths = new Dictionary<string, TsFormParameter>
            {
                { "Height", parameters.Height },
                { "TopRadius", parameters.TopRadius },
                { "BottomRadius", parameters.BottomRadius },
                { "InnerDiameter", parameters.InnerDiameter },
                { "Diameter", parameters.Diameter },
                { "ThreadSize", parameters.ThreadSize },
                { "Length", parameters.Length },
                { "Width", parameters.Width },
            };
            var element = new XElement("Parameters",
                lengths.Where(p => p.Value.IsSet).Select(p => CreateParameter(p.Key, p.Value.Value, "m")));
            if (parameters.TaperAngle.IsSet)
            {
                element.Add(CreateParameter("TaperAngle", parameters.TaperAngle.Value, null));
            }

            return element;
        }

        private static XElement CreateParameter(string name, double value, string unit)
        {
            var parameter = new XElement("Parameter",
                new XElement("Name", name),
                new XElement("Value", value.ToString(CultureInfo.InvariantCulture)));
            if (unit != null)
            {
                parameter.Add(new XElement("Unit", unit));
            }

            return parameter;
        }
    }
}
